/*
 * Shows a carousel of horoscope sub-pages, keeps a picker in step with the visible child, and
 * shares either a rendered chart image or a text summary. On its first appearance the page fills
 * the picker with localized titles and selects `selectedpage`. Picker changes move the carousel,
 * and carousel changes write the index back to the picker. The edit button pushes a `PopupBD`. On
 * later appearances, a popup that closed with "Open", "Save" or "Place" is pushed again.
 * `shareText` posts the current birth data to three endpoints, mixes in locally computed planet
 * positions, and wraps the result in an optional header and footer read from preferences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using torsaTro.Gen_Classes;
using torsaTro.Pages.DashaPages;
using torsaTro.Render;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace torsaTro.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class horoscopePage : CarouselPage {
        clsLanguage lang = new clsLanguage();
        /// <summary>
        /// Popup shared by the edit button, `chkPopResult` and `OnAppearing`. It is null until the
        /// edit button is first clicked, and the same instance is pushed again when re-shown.
        /// </summary>
        Popups.PopupBD popupBd;
        /// <summary>
        /// Set after the first `OnAppearing` fills the picker, so later appearances skip adding
        /// duplicate items and check the popup result instead.
        /// </summary>
        bool appear=false;
        /// <summary>
        /// Becomes true when the popup closes with "Ok", which stops `OnAppearing` from pushing it
        /// again. The edit button resets it to false.
        /// </summary>
        bool blnOpen=false;
        /// <summary>
        /// Index of the child to show. It is applied to the picker on first appearance and updated
        /// on every valid picker change.
        /// </summary>
        public int selectedpage;

        public horoscopePage() {
            InitializeComponent();
            clsGen.CurrentPage = "horoscopePage";
        }
        void toolShareText_Clicked(object sender, EventArgs e) {
            shareText();
        }

        
        void imgHome_Tapped(object sender, EventArgs e) {
            Navigation.PopAsync();
        }


        void Picker_SelectedIndexChanged(object sender, EventArgs e) {
            // `SelectedIndex` is -1 when nothing is selected, so this guard avoids indexing
            // `Children` with -1. Picker item order must match child order, because the index is
            // used directly on `Children`.
            if (pkrPage.SelectedIndex >= 0) {
                CurrentPage = this.Children[pkrPage.SelectedIndex];
                selectedpage = pkrPage.SelectedIndex;
            }
        }
        void carosulepage_CurrentPageChanged(object sender, EventArgs e) {
            // Index of the visible child within this carousel's children (-1 if not found),
            // written back so the picker label follows swipes.
            var picker = carosulepage.Children.IndexOf(carosulepage.CurrentPage);
            pkrPage.SelectedIndex = picker;
        }
        protected override void OnAppearing() {
            if (!appear) {
               // The fourteen titles are added in the same order as the carousel children, since
               // both handlers map picker index to child index one to one.
               pkrPage.Items.Add(clsLanguage.getLanguageString("Lagna Chart") + " " + clsLanguage.getLanguageString("&") + " " + clsLanguage.getLanguageString("Planet Positions"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Panchang"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Avakhada & Ghat Chakra"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Vedic Aspects"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Western Wheel"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Retrogration"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Planetry")+" - "+ clsLanguage.getLanguageString("Aspects"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("House")+" - "+ clsLanguage.getLanguageString("Aspects"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Maitri"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Dasha")+" "+ clsLanguage.getLanguageString("Study"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Vimshottari") + " " + clsLanguage.getLanguageString("Antar") + " " + clsLanguage.getLanguageString("Dasha"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Sudarshan Chakra"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Yogini") + " " + clsLanguage.getLanguageString("Dasha"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Kota Chakra"));
                // Set only after the items exist. Moving from -1 to `selectedpage` raises
                // `SelectedIndexChanged`, which shows the matching child.
                pkrPage.SelectedIndex = selectedpage;
               appear =true;
            } else {
                // Reached on every appearance after the first, for example when the page becomes
                // visible again after a popup closes. Nothing happens if the popup was closed with
                // "Ok" or never created.
                if (!blnOpen && popupBd != null) {
                    // `Result` is read only after `IsCompleted` is true, so these checks never
                    // block. Each of the three results pushes the same popup again; any other
                    // result leaves it closed.
                    if (popupBd.PopupClosedTask != null && popupBd.PopupClosedTask.IsCompleted == true && popupBd.PopupClosedTask.Result == "Open") {
                        chkPopResult();
                    }
                    else  if (popupBd.PopupClosedTask != null && popupBd.PopupClosedTask.IsCompleted == true && popupBd.PopupClosedTask.Result == "Save") {
                        chkPopResult();
                    }else  if (popupBd.PopupClosedTask != null && popupBd.PopupClosedTask.IsCompleted == true && popupBd.PopupClosedTask.Result == "Place") {
                        chkPopResult();
                    }
                    

                }
            }
        }

        /// <summary>
        /// First clears each child's load flag (`yoginiDasha` uses `blnAppear`) so every child
        /// reloads when it next appears. It then loads the visible child immediately by calling its
        /// `setData`. Visible children whose type is not matched in the chain below only get their
        /// flag reset.
        /// </summary>
        public void setPage() {
            // Allow the page to off set the loading data untill apearing.
            pageLagnaDetails.appear=false;
            pagePanchang.appear=false;
            pagAspects.appear=false;
            pageMaitri.appear=false;
            pageDasha.appear=false;
            pageAntar.appear=false;
            pageDrishayGrah.appear=false;
            retrogration.appear=false;
            pageAvkahda.appear=false;
            pageWesternWheel.appear=false;
            pghouseaspects.appear=false;
            pgSudarshan.appear=false;
            yoginiDasha.blnAppear=false;
            kotChakra.appear=false;
            if (CurrentPage is kund) {
                pageLagnaDetails.setData();
            }else if (CurrentPage is PanchangDetails) {
                pagePanchang.setData();
            }else if (CurrentPage is pgAvkahda) {
                pageAvkahda.setData();
            }else if (CurrentPage is Aspects) {
                pagAspects.setData();
            }else if (CurrentPage is Maitri) {
                pageMaitri.setData();
            } else if (CurrentPage is pgDasha) {
                pageDasha.setData();
            } else if (CurrentPage is pgAntarDasha) {
                pageAntar.setData();
            } else if (CurrentPage is pgSudarshanChakra) {
                pgSudarshan.setData();
            } else if (CurrentPage is pgDrashayGrah) {
                pageDrishayGrah.setData();
            } else if (CurrentPage is pgRetroGration) {
                retrogration.setData();
            }
        }

        void carosulepage_Disappearing(object sender,EventArgs e) {
        }
        /// <summary>
        /// Shares the visible chart as an image. It finds the `RenderStack` by a fixed layout path
        /// for each page type: first child of the page's Grid, unwrapped from a `ScrollView` where
        /// present. Other page types do nothing, and any cast or draw exception is swallowed.
        /// </summary>
        async void ToolbarItem_Clicked(object sender, EventArgs e) {
            
            try {
                RenderStack stack;
                if (CurrentPage is pgBasicDetails) {
                    // For `pgBasicDetails` the render stack is the Grid's first child itself.
                    // `Aspects` and `kund` wrap it in a `ScrollView`.
                    stack = (RenderStack)((Grid)CurrentPage.Content).Children[0];
                    Draw(stack);
                } else if (CurrentPage is Aspects) {
                    stack = (RenderStack)((ScrollView)((Grid)CurrentPage.Content).Children[0]).Content;
                    Draw(stack);
                } else if (CurrentPage is Maitri) {
                    var sview=(ScrollView)((Grid)CurrentPage.Content).Children[0];
                    var grid = (RenderStack)sview.Content;
                    // Widens the stack by 200 and lets its inner scroll views scroll both ways
                    // while it is drawn. Children are removed and re-added to force a new layout,
                    // and the 500 ms delay gives that layout time to finish before capture.
                    grid.WidthRequest = grid.Width + 200;
                    var views = grid.Children.ToList();
                    views.ForEach(x => { if (x is ScrollView) { ((ScrollView)x).Orientation = ScrollOrientation.Both; } });
                    grid.Children.Clear();
                    views.ForEach(x => grid.Children.Add(x));
                    await Task.Delay(500);
                    Draw(grid);
                    // Subtracting 200 from the enlarged request returns it to the width measured
                    // before capture, for example 360 to 560 and back to 360, not to any earlier
                    // `WidthRequest`. The scroll views are then set back to horizontal and
                    // re-added.
                    grid.WidthRequest = grid.WidthRequest-200;
                    views.ForEach(x => { if (x is ScrollView) { ((ScrollView)x).Orientation = ScrollOrientation.Horizontal; } });
                    grid.Children.Clear();
                    views.ForEach(x => grid.Children.Add(x));


                } else if (CurrentPage is kund) {
                    stack = (RenderStack)((ScrollView)((Grid)CurrentPage.Content).Children[0]).Content;
                    Draw(stack);
                }


            } catch (Exception) {
            }
        }

        /// <summary>
        /// Does nothing if the stack has no `OnDrawing` handler. Otherwise it passes a callback
        /// that receives the rendered image bytes and hands them to the platform `IShareImage`
        /// service. The stream factory creates a fresh `MemoryStream` each time it is called.
        /// </summary>
        void Draw(RenderStack stack) {
            stack.OnDrawing?.Invoke(bytes => {
                DependencyService.Get<Interfaces.IShareImage>().share(ImageSource.FromStream(() => new MemoryStream(bytes)));
            });
        }

        

        async void btnEditTorsaTro_Clicked(object sender, EventArgs e) {
            // Captures the picker position so the popup knows which horoscope child was showing.
            var index = pkrPage.SelectedIndex;
            blnOpen = false;
            // A new popup is created and shown only when none exists or the existing one is no
            // longer on the popup stack. This avoids pushing a second copy while one is open.
            if (popupBd == null || !Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any(x => x == popupBd)) {
                popupBd = new Popups.PopupBD(0);
                chkPopResult();
            } 
            // Assigned after the push has been started by `chkPopResult`, on either the new popup
            // or the one still open.
            popupBd.horoscopeIndex = index;
        }
        /// <summary>
        /// Pushes `popupBd` and waits for its closed task. Only the "Ok" result sets `blnOpen`;
        /// other results are handled later by `OnAppearing`. Being `async void`, its exceptions
        /// never reach the caller.
        /// </summary>
        async void chkPopResult() {
            await PopupNavigation.Instance.PushAsync(popupBd);
            var result = await popupBd.PopupClosedTask;
            if (popupBd.PopupClosedTask.Result == "Ok") {
                blnOpen = true;
            }
        }

        void previous_Clicked(object sender, EventArgs e) {
            // At index 0, or at -1 with nothing selected, nothing changes.
            if (pkrPage.SelectedIndex > 0) {
                pkrPage.SelectedIndex = pkrPage.SelectedIndex - 1;
            }
        }

        void next_Clicked(object sender, EventArgs e) {
            // With 14 items, index 13 stays where it is. From -1 this moves to 0.
            if (pkrPage.Items.Count - 1 != pkrPage.SelectedIndex) {
                pkrPage.SelectedIndex = pkrPage.SelectedIndex + 1;
            }
        }
        protected  override bool OnBackButtonPressed() {
            // An open popup is closed with animation and the back press is consumed, so the page
            // stays. Otherwise default back navigation runs.
            if (Rg.Plugins.Popup.Services.PopupNavigation.PopupStack.Count > 0) {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                return true;
            } else {
                return base.OnBackButtonPressed();
            }
        }

        void toolbarShareText_Clicked(object sender, EventArgs e) {
        }

        /// <summary>
        /// Builds one text message in this order: header, birth line, panchang, day and night hora,
        /// planet positions, avakhada, footer. It then shares the message. Without a network
        /// connection it only shows an alert.
        /// </summary>
        public async void shareText() {
            
            if (!(clsGen.NetConnected)) {
                await DisplayAlert("Kundli Chakra 2021", "Internet Required" ,"OK");
                return;
             }

            var HTML="";
            var Footer="";
            // The preference holds a JSON dictionary. "header" and "footer" are boolean strings,
            // and the line keys are `hLine1`–`hLine3` and `fLine1`–`fLine3`. A missing key throws.
            // Header lines are joined with no separator and end with a newline; the footer starts
            // with one.
            if (Preferences.ContainsKey("HeaderFooter")) {
            var data =  JsonConvert.DeserializeObject<Dictionary<string,string>>(Preferences.Get("HeaderFooter",""));
            if (Convert.ToBoolean(data["header"])) {
            HTML+=data["hLine1"];
            HTML+=data["hLine2"];
            HTML+=data["hLine3"]+"\n";
            }
            
            if (Convert.ToBoolean(data["footer"])) {
            Footer+="\n"+data["fLine1"];
            Footer+=data["fLine2"];
            Footer+=data["fLine3"];
            }
            }
            // Static birth data of the current chart. It is serialized as the request body for all
            // three posts, and its date and place fields form the message's birth line.
            var bd = AstroClasses.clsAstroCalc.currentBirthdta;



            

            // Reused for the birth line and the "At" heading. The place text is appended directly
            // after it with no separator.
            var dtofb = clsLanguage.getDateofBirthString(bd.Date, bd.Month, bd.Year,
                                         bd.Hour, bd.Minutes, bd.Seconds, false);
           
            //Panchang Details
            var parameter = JsonConvert.SerializeObject(bd);
            // The selected language index is sent as a query parameter, and the returned string is
            // parsed as JSON below.
            var result = clsApi.PostApijson("panchang/getPanchangDetails?lang=" + clsGen.getselectLangIndex().ToString(), parameter, "http://astro.example/");

            
            // When the first element of the status array is "0", the method ends without building
            // or sharing anything.
            if (clsApi.chkErrstatus(result)[0] != "0") {
                var planetname = AstroClasses.clsAstroCalc.getPlanetNames(true);
            
            JObject jsO;
            try {
                 // Malformed JSON ends the method silently, so nothing is shared.
                 jsO = JsonConvert.DeserializeObject(result) as JObject;
            } catch(JsonReaderException jre) {
                return;
            }
            JObject jsonObject = JObject.Parse(jsO.ToString());

            var Panchang = HTML;

                Panchang += "🌞🌞🌞🌞🌞🌞🌞🌞\n"+
                            dtofb+bd.Place + ", "+ bd.City + ", " + bd.Country + "\n";

                // Each token value is looked up by the exact key written here and passed through
                // `getLanguageString` before being added. The padding spaces after labels are
                // fixed and do not depend on label length.
                Panchang += "------------ *"+ clsLanguage.getLanguageString("Panchang")+"* -----------\n" +
                            clsLanguage.getLanguageString ("Vikram Samvat")+":        "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Vikram_Samvat")))+ "\n"+
                            clsLanguage.getLanguageString ("Saka Samvat")+":       "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Saka_Samvat")))+ "\n"+
                            clsLanguage.getLanguageString ("Month")+":                 "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Month")))+"\n"+
                            clsLanguage.getLanguageString ("Paksha")+":                 "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Paksha"))) +"\n";

                Panchang += "\n🌺 At " + dtofb+ " \n";
                Panchang +=  clsLanguage.getLanguageString ("Sun")+":                  " + (clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Sun_At_Birth"))) + "\n" +
                             clsLanguage.getLanguageString ("Moon")+":                 "+ (clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Moon_At_Birth"))) +"\n"+
                             clsLanguage.getLanguageString ("Tithi")+":                "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Tithi_At_Birth"))) +"\n" +
                             clsLanguage.getLanguageString ("Nakshatra")+":               "+ (clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Nak_At_Birth"))) +"\n" +
                             clsLanguage.getLanguageString ("Yoga")+":                 "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Yoga_At_Birth"))) +"\n" +
                             clsLanguage.getLanguageString ("Karan")+":               "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Karan_At_Birth"))) +"\n";

                // Unlike the other values, the sunrise time is added without translation.
                Panchang += "\n🌞 At Sunrise "+(string)jsonObject.SelectToken("Sunrise_Time")+"\n";
                Panchang +=  clsLanguage.getLanguageString ("Sun")+":                   "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Sun_At_Sunrise"))) +"\n" +
                             clsLanguage.getLanguageString ("Moon")+":                  "+ (clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Moon_At_Sunrise"))) +"\n" +
                             clsLanguage.getLanguageString ("Tithi")+":                 "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Tithi_At_Sunrise"))) +"\n"+
                             clsLanguage.getLanguageString ("Nakshatra")+":               "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Nak_At_Sunrise"))) +"\n" +
                             clsLanguage.getLanguageString ("Yoga")+":                  "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Yoga_At_Sunrise"))) +"\n"+
                             clsLanguage.getLanguageString ("Karan")+":                "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Karan_At_Sunrise"))) +"\n";

                

                Panchang += "\n⏱ "+clsLanguage.getLanguageString ("Ending Time")+"  \n";
                // Token names are matched character for character against the response keys. A
                // name that does not match yields null and an empty value in the text.
                Panchang +=  clsLanguage.getLanguageString ("Tithi")+":                "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Titi_Endign_Time")))  +"\n"+
                             clsLanguage.getLanguageString ("Nakshatra")+":               "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Nak_Ending_Time")))+"\n"+
                             clsLanguage.getLanguageString ("Yoga")+":                 "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Yoga_Ending_Time")))+"\n"+
                             clsLanguage.getLanguageString ("Karan")+":                "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Karan_Ending_Time")))+"\n";

            Panchang += "\n\n";

            result = clsApi.PostApijson("panchang/hora?lang="+clsGen.getselectLangIndex().ToString(), parameter, "http://astro.example/");
            // Read as a two-dimensional string array. Rows 1–12 are day hora and 13–24 night hora,
            // so at least 25 rows are needed; row 0 is never read. Column 0 is a planet index and
            // column 1 the text shown beside it.
            var hora = JsonConvert.DeserializeObject<string[,]>(result);

            Panchang += "🌄 *" + clsLanguage.getLanguageString("Day Hora") + "* 🌄\n";
            for (var i = 1; i <= 12; i++) {
                // Column 0 is parsed as an index into `planetname`. For example, "0" selects
                // `planetname[0]` before translation.
                Panchang +=  clsLanguage.getLanguageString(planetname[Convert.ToInt32(hora[i, 0])]) + "             " + hora[i, 1] + "\n";
            }
            Panchang += "\n\n";

            Panchang += "🌙 *" + clsLanguage.getLanguageString("Night Hora") + "* 🌙\n";
                for (var i = 13; i <= 24; i++) {
                    Panchang +=  clsLanguage.getLanguageString(planetname[Convert.ToInt32(hora[i, 0])]) + "             " + hora[i, 1] + "\n";
                }

            AstroClasses.clsAstroCalc c = new AstroClasses.clsAstroCalc();
            // Each entry is a dictionary whose Planet, Rashi, Nakshatra, NakshatraLord and SubLord
            // values are numeric strings, used as indices into the name arrays loaded here.
            var pp = c.getpp(AstroClasses.clsAstroCalc.pp, true);
            var nakname = AstroClasses.clsAstroCalc.getNakNamesR();
            var RashiName = AstroClasses.clsAstroCalc.getRashiNames(true);
            Panchang += "\n\n";

            Panchang += "🌎 *" + clsLanguage.getLanguageString("Planet Positions") + "* 🌎\n";
                for (var i = 0; i < pp.Count; i++) {
                   

                    var pl = pp[i];
                
                    // The last three characters of Degree are dropped, so the value must have at
                    // least three characters. For example, "12:34:56" (8 characters) becomes
                    // "12:34".
                    Panchang += clsLanguage.getLanguageString (planetname[Convert.ToInt16(pl["Planet"])])+ ":    " + pl["Degree"].Substring(0, pl["Degree"].Length - 3) 
                                +"    "+ clsLanguage.getLanguageString (RashiName[Convert.ToInt32(pl["Rashi"])]);

                    Panchang += "    " + clsLanguage.getLanguageString (nakname[Convert.ToInt32(pl["Nakshatra"])]) + "    " + 
                    clsLanguage.getLanguageString (planetname[Convert.ToInt32(pl["NakshatraLord"])]) + "    " + clsLanguage.getLanguageString (planetname[Convert.ToInt32(pl["SubLord"])]) + "\n";
                    
                }

            //avkahda
            parameter = JsonConvert.SerializeObject(bd);
            // Same birth data, serialized again, posted to the avakhada endpoint. A parse failure
            // again ends the method without sharing.
            result = clsApi.PostApijson("AvakhdaChakra/getAvakhda?lang="+clsGen.getselectLangIndex().ToString(), parameter, "http://astro.example/");

            try {
                jsO = JsonConvert.DeserializeObject(result) as JObject;
            } catch(JsonReaderException jre) {
                return;
            }
             jsonObject = JObject.Parse(jsO.ToString());

            Panchang += "\n\n";

                // The "Janam Nakshatra" label is filled from the `Janam_Nak_Charan` token.
                Panchang +=  "🌻 *"+ clsLanguage.getLanguageString("Avkahda") +"* 🌻\n" +
                            clsLanguage.getLanguageString ("Varna")+":                       "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Varna")))+"\n"+
                             clsLanguage.getLanguageString ("Vashya")+":                     "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Vashya")))+"\n"+
                             clsLanguage.getLanguageString ("Tara")+":                        "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Tara"))) +"\n"+
                             clsLanguage.getLanguageString ("Yoni")+":                       "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Yoni"))) +"\n"+
                             clsLanguage.getLanguageString ("Graha Maitri")+":            "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Graha_Maitri")))+"\n"+
                             clsLanguage.getLanguageString ("Graha Gana")+":             "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Graha_Gana")))+"\n"+
                             clsLanguage.getLanguageString ("Bhakoot")+":                "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Bhakoot")))+"\n"+
                             clsLanguage.getLanguageString ("Nadi")+":                      "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Nadi"))) +"\n"+
                             clsLanguage.getLanguageString ("Yunja")+":                     "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Yunja"))) +"\n"+
                             clsLanguage.getLanguageString ("Hansak")+":                    "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Hansak")))+"\n"+
                             clsLanguage.getLanguageString ("Janam Alphabet")+":      "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Janam_Alphabet"))) +"\n"+
                             clsLanguage.getLanguageString ("Namakshar Varga")+":    "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Namakshar_Varga")))+"\n"+
                             clsLanguage.getLanguageString ("Janam Rashi paya")+":    "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Janam_Rashi_paya"))) +"\n"+
                             clsLanguage.getLanguageString ("Janam Nak Paya")+":      "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Janam_Nak_Paya"))) +"\n"+
                             clsLanguage.getLanguageString ("Janam Rashi Lord")+":   "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Janam_Rashi_Lord")))+"\n"+
                             clsLanguage.getLanguageString ("Janam Nakshatra")+":    "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Janam_Nak_Charan")))+"\n"+
                             clsLanguage.getLanguageString ("Janam Nak Lord")+":       "+(clsLanguage.getLanguageString ((string)jsonObject.SelectToken("Janam_Nak_Lord"))) +"\n";

                

                

                // The footer is added last, after all sections, so it closes the message.
                Panchang += Footer;

            ShareTest t = new ShareTest();
            // Hands the finished text to `ShareTest`; nothing here waits for the share to
            // complete.
            t.ShareText(Panchang);
            }



        }
    }
}
