/*
 * Fetches birth and transit chart data from a remote API and draws both sets on this page, birth
 * in red and transit in blue. LoadSBC stores the parsed arrays and lists in page fields, then
 * calls loadPP on the main thread. When called without fetching, it redraws from the lists cached
 * by an earlier fetch. UpdatePallletByPlanets recolours and shows or hides paired planet labels.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using Rg.Plugins.Popup.Services;

namespace torsaTro.ContentViews
{
    public partial class viewSBC : ContentPage
    {
        /// <summary>
        /// lstBirth and lstTransit keep the last parsed lists so that a call with GetValues false
        /// can redraw them without a new request.
        /// </summary>
        torsaTro.Models.torsatro bd;
        List<Dictionary<string, string>> lstBirth;
        List<Dictionary<string, string>> lstTransit;



        /// <summary>
        /// GetValues true posts the birth data to the API; false reuses lists that only an earlier
        /// true call sets.
        /// </summary>
        public async void LoadSBC(bool GetValues)
        {
            ClearAllstkpnls();
            lineOnved.Clear();
            try
            {
                // The checkbox states are read on the UI thread before Task.Run, and the
                // background lambda uses these captured values.
                bool BIrthPlVisi = chkBirth.IsChecked;
                bool TransotPlVisi = chkTransit.IsChecked;
                if (GetValues)
                {
                    startindicator();

                    await Task.Run(() => {

                        bd = clsAstroCalc.currentBirthdta;
                        // Each value in the response dictionary is itself a JSON string and is
                        // deserialized on its own below; a missing key throws before anything is
                        // drawn.
                        Dictionary<string, string> dd = JsonConvert.DeserializeObject<Dictionary<string, string>>(clsApi.PostApijson("Horo/getSBC",
                          JsonConvert.SerializeObject(bd), "http://astro.example/"));

                        ppBirth1 = JsonConvert.DeserializeObject<double[]>(dd["rawBirth"]);
                        ppBirth2 = JsonConvert.DeserializeObject<double[]>(dd["rawbirth2"]);
                        ppTransit1 = JsonConvert.DeserializeObject<double[]>(dd["rawTransit"]);
                        ppTransit2 = JsonConvert.DeserializeObject<double[]>(dd["rawTranist2"]);


                        lstBirth = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(dd["ppbirth"]);
                        lstChartBirth = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(dd["lagnabirth"]);
                        lstTransit = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(dd["ppTransit"]);
                        lstChartTransit = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(dd["lagnaTransit"]);

                        // BeginInvokeOnMainThread only queues the drawing, so the await can finish
                        // and the indicator can stop before loadPP runs.
                        Dispatcher.BeginInvokeOnMainThread(() =>
                        {

                            loadPP(lstBirth, "Birth", BIrthPlVisi, Color.Red);
                            loadPP(lstTransit, "Transit", TransotPlVisi, Color.Blue);
                        });
                    });
                }
                else
                {
                    startindicator();

                    await Task.Run(() => {
                        Dispatcher.BeginInvokeOnMainThread(() =>
                        {

                            loadPP(lstBirth, "Birth", BIrthPlVisi, Color.Red);
                            loadPP(lstTransit, "Transit", TransotPlVisi, Color.Blue);
                        });
                    });
                }

            }
            catch
            {

            }
            finally
            {
                // Runs whether or not the request or parsing failed, so the indicator is not left
                // running.
                stopindicator();
            }
        }




        /// <summary>
        /// Loops over indices 0 to 12. For example, prefix "Birth" with i 3 pairs tbpltBirth3 with
        /// tbpltTransit3. An index is skipped when its prefix label is absent.
        /// </summary>
        private void UpdatePallletByPlanets(string prefix, bool blnuseColors, bool vis)
        {
            for (int i = 0; i < 13; i++)
            {
                Label tb1 = (Label)this.FindByName("tbplt" + prefix + i);
                if (tb1 != null)
                {
                    string otherprefix = prefix == "Birth" ? "Transit" : "Birth";
                    Label tb2 = (Label)this.FindByName("tbplt" + otherprefix + i);
                    // With colours on, only the counterpart label takes the planet's colour; tb1
                    // keeps its current colour.
                    if (blnuseColors)
                    {
                        tb2.TextColor = clsGen.getPlanetColor(i.ToString());
                    }
                    else
                    {
                        tb1.TextColor = prefix == "Birth" ? Color.Red : Color.Blue;
                        tb2.TextColor = prefix == "Birth" ? Color.Blue : Color.Red;
                    }
                    // Only the prefix label's visibility is set here.
                    tb1.IsVisible = vis;
                }
            }
        }
    }
}
