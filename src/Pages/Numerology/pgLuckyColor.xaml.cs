/*
 * Shows lucky-color numerology predictions when the page first appears. It needs a connection,
 * reads the "Prediction" JSON string from the application properties, and calls
 * clsNumerology.getnumPRedictionres first if that key is missing. It then appends every entry
 * whose id contains "luckycolors" to lbltext, one per line.
 */
#pragma warning disable 618
using System;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using torsaTro.Gen_Classes;

namespace torsaTro.Pages.Numerology
{
    public partial class pgLuckyColor : ContentPage
    {
        /// <summary>
        /// Guards the load so that returning to the page does not append the same lines again.
        /// </summary>
        bool appear = false;

        public pgLuckyColor()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            if (appear == false)
            {
                if (clsGen.NetConnected == false)
                {
                    DisplayAlert("Kundli Chakra 2021", "Internet Required to Continue", "Ok");
                    // The flag stays false here, so the next appearance retries.
                    return;
                }

                // A missing "Prediction" key is the signal to fetch the predictions before reading
                // them again, as the other numerology pages do.
                string response;
                try
                {
                    response = Xamarin.Forms.Application.Current.Properties["Prediction"].ToString();
                }
                catch (Exception)
                {
                    clsNumerology.getnumPRedictionres();
                    response = Xamarin.Forms.Application.Current.Properties["Prediction"].ToString();
                }
                try
                {
                    var Input = (Models.bdshort)Xamarin.Forms.Application.Current.Properties["NumerologyInput"];
                    var NumP = JsonConvert.DeserializeObject<List<Models.clsnumprediction>>(response);
                    var csb_items = NumP.Where(x => x.id.Contains("luckycolors")).ToList();
                    foreach (var item in csb_items)
                    {
                        lbltext.Text += item.prediction + "\n";
                    }

                }
                catch (Exception) { }
                // This is reached even when parsing threw, so a failed load is not retried on this
                // page instance.
                appear = true;
            }
        }
    }
}
