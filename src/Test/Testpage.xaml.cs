/*
 * Builds a fixed sample birth record, posts it to the remote "Horo/getbasicval" endpoint and
 * stores the returned chart rows in the shared clsAstroCalc.lagnachart. The constructor then adds
 * a westernChart view built from that shared list to the page's grid. The fetch has to finish
 * before the view is created, because the view reads clsAstroCalc.lagnachart when it is
 * constructed.
 */
using torsaTro.AstroClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Test
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Testpage : ContentPage
	{
		public Testpage()
		{
			InitializeComponent();
            // The sample record comes from an inline JSON literal. Its keys map onto torsatro
            // properties by name.
            var bd = JsonConvert.DeserializeObject<torsaTro.Models.torsatro>("{\"appName\":\"Kundli Chakra Lite\",\"MyAPIKey\":\"YOUR_API_KEY\",\"Token\":\"YOUR_TOKEN\",\"Userid\":\"usr000000\",\"clientid\":null,\"apisecretkey\":null,\"Password\":null,\"torsatroId\":null,\"Name\":\"Sample User\",\"Date\":\"02\",\"Month\":\"07\",\"Year\":\"2021\",\"gender\":\"Female\",\"Hour\":\"18\",\"Minutes\":\"01\",\"Seconds\":\"05\",\"Rashi\":null,\"Ascendent\":null,\"Place\":\"Delhi\",\"Lattitude\":\"28.40N\",\"Longitude\":\"77.13E\",\"Zone\":\"82.30E\",\"TimeZone\":\"5.30\",\"City\":\"Delhi\",\"Country\":\"India\",\"WartimeSign\":\"+\",\"WarTimeHour\":\"0\",\"WarTimeMin\":\"0\",\"ayanmasa\":256,\"truerahuketu\":false,\"FatherName\":null,\"MotherName\":null,\"GrandFather\":null,\"GrandMother\":null,\"Cast\":null,\"Gotra\":null,\"Email\":null,\"Phone\":null,\"Notes\":null,\"NotesSize\":null,\"NotesFont\":null,\"PhotoUrl\":null,\"TransitDate\":null,\"TransitMonth\":null,\"TransitYear\":null,\"TransitHour\":null,\"TransitMinutes\":null,\"TransitSeconds\":null,\"TransitPlace\":null,\"TransitLattitude\":null,\"TransitLongitude\":null,\"TransitZone\":null,\"TransitTimeZone\":null,\"TransitCity\":null,\"TransitCountry\":null,\"catid\":null,\"fileId\":null,\"fileName\":null,\"lastUpdatedt\":\"0001-01-01T00:00:00\",\"status\":0}");
            // getStartupVals is async but awaits nothing, so its whole body runs synchronously
            // inside this call, and lagnachart is already updated when the next line reads it.
            getStartupVals(bd);
            grid.Children.Add(new ContentViews.westernChart(clsAstroCalc.lagnachart));
        }

       async void getStartupVals(torsaTro.Models.torsatro bd)
        {
            // The record goes out as a JSON body, and the raw JSON text of the response comes back
            // as a string.
            var jsondata = clsApi.PostApijson("Horo/getbasicval", JsonConvert.SerializeObject(bd), "http://astro.example/");
            try
            {
                // The response is a flat JSON object whose values are strings. The
                // "lagnachartdetailed" value is itself JSON text, so it is deserialized a second
                // time into a list of string dictionaries, one per chart row.
                var meta = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsondata);
                clsAstroCalc.lagnachart = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(meta["lagnachartdetailed"]);
         
            }
            catch (Exception) { }
    }
}
}
