using System.Collections.Generic;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    /// <summary>
    /// Results of a match: the charts of both people (Matchmakingres1) and the compatibility
    /// reading (matchCompatible). Both read the pair that matchMakingBD stored in "bdMM".
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchMakingcarousel : CarouselPage
    {
        bool appear;
        public MatchMakingcarousel(List<torsatro> others, torsatro first)
        {
            InitializeComponent();
            clsGen.CurrentPage = "MatchMakingcarousel";
            Title = clsLanguage.getLanguageString("Match Making");
        }

        protected override void OnAppearing()
        {
            // The charts of the pair are fetched once, before the chart page appears and reads
            // "MatchMakinResult"; a failed request leaves no stale result of an earlier pair.
            if (!appear)
            {
                string result = clsApi.PostApijson("match/getMatchpp?lang=" + clsGen.getselectLangIndex().ToString() + "&shortname=" + ((int)clsAppSettings.plShortname).ToString() + "&showuranepplu=" + clsAppSettings.ShowUraNepPlu.ToString() + "&blnretnum=true",
                    Application.Current.Properties["bdMM"].ToString(), "http://astro.example/");
                if (clsApi.chkErrstatus(result)[0] == "1")
                    Application.Current.Properties["MatchMakinResult"] = result;
                else
                    Application.Current.Properties.Remove("MatchMakinResult");
                appear = true;
            }
            base.OnAppearing();
        }
    }
}
