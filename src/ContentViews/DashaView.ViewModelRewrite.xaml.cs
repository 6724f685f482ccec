/*
 * Shows a nine-row dasha table for one level at a time (MD, AD, PD or SD) and lets the user move
 * through time and between levels. LoadAndDisplayDasha lays out the grid for the level picked by
 * the view model's IsMahaDasha flag (true, false or null) and writes each row's value and start
 * and end dates. ApplyDashadt then rewrites the labels of the named level as value/total text,
 * marks the row whose period contains today, and attaches fresh single-tap and double-tap
 * gestures. Each event handler changes the view model's date, level or indices and then calls
 * these two methods in that order. The view model field and the label-to-gesture map are the state
 * shared across calls, and all grid parts are found by name ("lblMD1" to "lblSD9", "stakAD3" and
 * so on), so the XAML must define those names.
 */
using torsaTro.Engine;
using torsaTro.Resources;
using torsaTro.ViewModels;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Supremes;
using Supremes.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashaView : ContentView
    {
        /// <summary>
        /// The single view model that every handler reads and writes. Each date list needs at least
        /// ten entries, because row r reads entries r-1 and r.
        /// </summary>
        KundaliSastraViewModel kundaliSastraViewModel = new KundaliSastraViewModel();
        /// <summary>
        /// Header text as defined in XAML. LoadAndDisplayDasha restores it on every call, because
        /// the no-birth-time branch overwrites it with "Nothing Available".
        /// </summary>
        string mdHeaderText;
        /// <summary>
        /// The tap gesture pair that ApplyDashadt last attached to each label. It is kept so the
        /// next call can remove that pair before adding a new one.
        /// </summary>
        Dictionary<Label, TapGestureRecognizer[]> dashaTapGestures = new Dictionary<Label, TapGestureRecognizer[]>();
        public DashaView()
        {
            InitializeComponent();
            // Read only after InitializeComponent, because the named label exists only once the
            // XAML is loaded.
            mdHeaderText = ((Label)mainGrid.FindByName("lblHMD")).Text;
        }
        /// <summary>
        /// Shifts BirthDate back ten years and redraws. The level string follows IsMahaDasha: true
        /// gives "MD", false gives "AD" and null gives "PD", so this handler never passes "SD".
        /// </summary>
        private void btnPrevious_Clicked(object sender, EventArgs e)
        {
            kundaliSastraViewModel.BirthDate= kundaliSastraViewModel.BirthDate.AddYears(-10);
            LoadAndDisplayDasha(kundaliSastraViewModel.BirthDate);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == true ? "MD" : kundaliSastraViewModel.IsMahaDasha == false ? "AD" : "PD");
        }
        private void btnNext_Click(object sender, EventArgs e)
        {
            // AddYears keeps the day where it can, and 29 February clamps to 28 February. For
            // example, 2000-02-29 plus ten years gives 2010-02-28.
            kundaliSastraViewModel.BirthDate= kundaliSastraViewModel.BirthDate.AddYears(10);
            LoadAndDisplayDasha(kundaliSastraViewModel.BirthDate);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == true ? "MD" : kundaliSastraViewModel.IsMahaDasha == false ? "AD" : "PD");
        }
        private void search_Clicked(object sender, EventArgs e)
        {
            // Jumps to the static DasaUtilities.MaalimaPakshamEndDate instead of stepping, then
            // redraws with the same level mapping as the step buttons.
            kundaliSastraViewModel.BirthDate = torsaTro.Utilities.DasaUtilities.MaalimaPakshamEndDate;
            LoadAndDisplayDasha(kundaliSastraViewModel.BirthDate);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == true ? "MD" : kundaliSastraViewModel.IsMahaDasha == false ? "AD" : "PD");
        }
        /// <summary>
        /// Stores strtDT as BirthDate, clears SelectedDasha, resets the header row to its default
        /// layout, and then shows exactly one level's stack in each of the nine rows. ApplyDashadt
        /// is called after this method by every caller and overwrites the same value labels with
        /// value/total text.
        /// </summary>
        public void LoadAndDisplayDasha(DateTime strtDT)
        {
            kundaliSastraViewModel.BirthDate = strtDT;
            kundaliSastraViewModel.SelectedDasha = new KeyValuePair<string, float>();

            Label lblHMD = (Label)mainGrid.FindByName("lblHMD");
            Label lblHAD = (Label)mainGrid.FindByName("lblHAD");
            Label lblHPD = (Label)mainGrid.FindByName("lblHPD");
            Label lblHSD = (Label)mainGrid.FindByName("lblHSD");

            // Every call restores the header fonts, visibility and column widths first. The
            // no-birth-time branch zeroes them, and without this reset a later call with a birth
            // time would keep the collapsed layout.
            lblHMD.FontSize = 14;
            lblHAD.FontSize = 14;
            lblHPD.FontSize = 14;
            lblHSD.FontSize = 14;

            ColumnDefinition colAD = (ColumnDefinition)mainGrid.FindByName("colAD");
            ColumnDefinition colPD = (ColumnDefinition)mainGrid.FindByName("colPD");
            ColumnDefinition colSD = (ColumnDefinition)mainGrid.FindByName("colSD");
            // Column index 4 is the "nothing available" column. It stays at width 0 unless the
            // no-birth-time branch opens it to 100.
            ColumnDefinition colNoneD = mainGrid.ColumnDefinitions[4];
            colNoneD.Width = 0;
            // The stack holding the start and end dates is reached as the parent of lblstartDt. It
            // is hidden when there is no birth time and shown in the MD branch.
            StackLayout stakstartEndDt = (StackLayout)lblstartDt.Parent;

            lblHSD.IsVisible = true;
            lblHAD.IsVisible = true;
            lblHPD.IsVisible = true;
            lblHMD.Text = mdHeaderText;
            colAD.Width = 65;
            colPD.Width = 65;
            colSD.Width = 65;
            // Rows are numbered 1 to 9 to match the XAML names. Row r shows value r-1 and runs
            // from date r-1 to date r, so row 1 spans date[0] to date[1] and row 9 spans date[8]
            // to date[9].
            for (int r = 1; r <= 9; r++)
            {
                // With no birth time, all four stacks of every row are hidden. The header and
                // width settings inside repeat on each pass with the same values.
                if (!kundaliSastraViewModel.isBrithtimeAvailable)
                {
                    StackLayout frmStakMDDasha = (StackLayout)mainGrid.FindByName("stakMD" + r);
                    frmStakMDDasha.IsVisible = false;

                    StackLayout frmStakADDasha = (StackLayout)mainGrid.FindByName("stakAD" + r);
                    frmStakADDasha.IsVisible = false;

                    StackLayout frmStakPDDasha = (StackLayout)mainGrid.FindByName("stakPD" + r);
                    frmStakPDDasha.IsVisible = false;

                    StackLayout frmStakSDDasha = (StackLayout)mainGrid.FindByName("stakSD" + r);
                    frmStakSDDasha.IsVisible = false;

                    stakstartEndDt.IsVisible = false;
                    colAD.Width = 0;
                    colPD.Width = 0;
                    colSD.Width = 0;
                    lblHPD.IsVisible = false;
                    lblHAD.IsVisible = false;
                    lblHSD.IsVisible = false;
                    lblHMD.Text = "Nothing Available";
                    colNoneD.Width = 100;
                }
                else
                {
                    // True selects the MD level. Only the MD stack of the row is made visible, and
                    // the other three are hidden, so switching levels never leaves two stacks
                    // showing in one row.
                    if (kundaliSastraViewModel.IsMahaDasha == true)
                    {
                        stakstartEndDt.IsVisible = true;
                        StackLayout frmStakMDDasha = (StackLayout)mainGrid.FindByName("stakMD" + r);
                        frmStakMDDasha.IsVisible = true;
                        Label lblMahdaDasa = (Label)mainGrid.FindByName("lblMD" + r);
                        Label lblMaStakDtSrt = (Label)mainGrid.FindByName("lblStart" + r);
                        Label lblMaStakDtEnd = (Label)mainGrid.FindByName("lblEnd" + r);

                        StackLayout frmStakADDasha = (StackLayout)mainGrid.FindByName("stakAD" + r);
                        frmStakADDasha.IsVisible = false;

                        StackLayout frmStakPDDasha = (StackLayout)mainGrid.FindByName("stakPD" + r);
                        frmStakPDDasha.IsVisible = false;

                        StackLayout frmStakSDDasha = (StackLayout)mainGrid.FindByName("stakSD" + r);
                        frmStakSDDasha.IsVisible = false;

                        // Values show two decimals (6.5 becomes "6.50") and dates use dd-MM-yyyy.
                        // The lblStart and lblEnd labels of a row are shared by all levels, so
                        // they always hold the dates of the level drawn last.
                        lblMahdaDasa.Text = kundaliSastraViewModel.alMahaDaaSaa[r - 1].ToString("0.00");
                        lblMahdaDasa.TextColor = Color.Blue;
                        lblMaStakDtSrt.Text = kundaliSastraViewModel.alMahaDaaSaaDaate[r - 1].ToString("dd-MM-yyyy");
                        lblMaStakDtEnd.Text = kundaliSastraViewModel.alMahaDaaSaaDaate[r].ToString("dd-MM-yyyy");
                    }
                    else if (kundaliSastraViewModel.IsMahaDasha == false)
                    {
                        // False selects the AD level, which reads alAntarDasa and alAntarDasaDate
                        // with the same r-1 and r pairing.
                        StackLayout frmStakMDDasha = (StackLayout)mainGrid.FindByName("stakMD" + r);
                        frmStakMDDasha.IsVisible = false;
                        StackLayout frmStakADDasha = (StackLayout)mainGrid.FindByName("stakAD" + r);
                        frmStakADDasha.IsVisible = true;
                        Label lblAntaraDasa = (Label)mainGrid.FindByName("lblAD" + r);
                        Label lblAntaraStkDtSrt = (Label)mainGrid.FindByName("lblStart" + r);
                        Label lblAntaraStkDtEnd = (Label)mainGrid.FindByName("lblEnd" + r);

                        StackLayout frmStakPDDasha = (StackLayout)mainGrid.FindByName("stakPD" + r);
                        frmStakPDDasha.IsVisible = false;

                        StackLayout frmStakSDDasha = (StackLayout)mainGrid.FindByName("stakSD" + r);
                        frmStakSDDasha.IsVisible = false;

                        lblAntaraDasa.Text = kundaliSastraViewModel.alAntarDasa[r - 1].ToString("0.00");
                        lblAntaraDasa.TextColor = Color.Blue;
                        lblAntaraStkDtSrt.Text = kundaliSastraViewModel.alAntarDasaDate[r - 1].ToString("dd-MM-yyyy");
                        lblAntaraStkDtEnd.Text = kundaliSastraViewModel.alAntarDasaDate[r].ToString("dd-MM-yyyy");
                    }
                    else if (kundaliSastraViewModel.IsMahaDasha == null || !kundaliSastraViewModel.IsMahaDasha.HasValue)
                    {
                        // Null selects the PD level, which reads the Prytantar value and date
                        // lists.
                        StackLayout frmStakMDDasha = (StackLayout)mainGrid.FindByName("stakMD" + r);
                        frmStakMDDasha.IsVisible = false;

                        StackLayout frmStakADDasha = (StackLayout)mainGrid.FindByName("stakAD" + r);
                        frmStakADDasha.IsVisible = false;

                        StackLayout frmStakPDDasha = (StackLayout)mainGrid.FindByName("stakPD" + r);
                        frmStakPDDasha.IsVisible = true;
                        Label lblPrytDasa = (Label)mainGrid.FindByName("lblPD" + r);
                        Label lblPrytaStkDtSrt = (Label)mainGrid.FindByName("lblStart" + r);
                        Label lblPrytaStkDtEnd = (Label)mainGrid.FindByName("lblEnd" + r);

                        StackLayout frmStakSDDasha = (StackLayout)mainGrid.FindByName("stakSD" + r);
                        frmStakSDDasha.IsVisible = false;

                        lblPrytDasa.Text = kundaliSastraViewModel.alPrytantarDasa[r - 1].ToString("0.00");
                        lblPrytDasa.TextColor = Color.Blue;
                        lblPrytaStkDtSrt.Text = kundaliSastraViewModel.alPrytantarDasaDate[r - 1].ToString("dd-MM-yyyy");
                        lblPrytaStkDtEnd.Text = kundaliSastraViewModel.alPrytantarDasaDate[r].ToString("dd-MM-yyyy");
                    }
                    else
                    {
                        StackLayout frmStakMDDasha = (StackLayout)mainGrid.FindByName("stakMD" + r);
                        frmStakMDDasha.IsVisible = false;

                        StackLayout frmStakADDasha = (StackLayout)mainGrid.FindByName("stakAD" + r);
                        frmStakADDasha.IsVisible = false;

                        StackLayout frmStakPDDasha = (StackLayout)mainGrid.FindByName("stakPD" + r);
                        frmStakPDDasha.IsVisible = false;

                        StackLayout frmStakSDDasha = (StackLayout)mainGrid.FindByName("stakSD" + r);
                        frmStakSDDasha.IsVisible = true;
                        Label lblSooshamDasa = (Label)mainGrid.FindByName("lblSD" + r);
                        Label lblSooshamStkDtSrt = (Label)mainGrid.FindByName("lblStart" + r);
                        Label lblSooshamStkDtEnd = (Label)mainGrid.FindByName("lblEnd" + r);
                        lblSooshamDasa.Text = kundaliSastraViewModel.alSooshamDasa[r - 1].ToString("0.00");
                        lblSooshamDasa.TextColor = Color.Blue;
                        lblSooshamStkDtSrt.Text = kundaliSastraViewModel.alSooshamDasaDate[r - 1].ToString("dd-MM-yyyy");
                        lblSooshamStkDtEnd.Text = kundaliSastraViewModel.alSooshamDasaDate[r].ToString("dd-MM-yyyy");
                    }
                }
            }
        }
        /// <summary>
        /// Rewrites the nine labels of level pType and rebinds their tap gestures. The loop checks
        /// the view model's current isBrithtimeAvailable, while the double-tap handlers test the
        /// parameter value captured when this method ran.
        /// </summary>
        public void ApplyDashadt(bool isBrithtimeAvailable, string pType)
        {
            // Restricts pType to the four level codes that appear in label names such as "lblAD3".
            string selectedDataText = pType == "MD" ? "MD" : pType == "AD" ? "AD" : pType == "PD" ? "PD" : pType == "SD" ? "SD" : "";
            // The double-tap closures capture this placeholder and replace it with the row label
            // they highlight.
            Label lblSelDt = new Label();
            // This one counter is shared by all nine labels through their closures. It separates a
            // single tap from a double tap. Highlighted rows add to it, and it is cleared after the loop.
            var doubleTapCount = 0;
            for (int n = 0; n < 9; n++)
            {
                // The loop variable of a for statement is one variable shared by all passes.
                // Copying it gives each closure its own row, and without the copy every handler
                // would see 9 after the loop.
                int i = n;
                // For example, pType "PD" with i = 2 finds "lblPD3".
                Label lblDt = (Label)mainGrid.FindByName("lbl" + selectedDataText + (i + 1));
                // Without a birth time, the labels are left as they are and keep whatever gestures
                // they already carry.
                if (kundaliSastraViewModel.isBrithtimeAvailable)
                {
                    // If pType is none of the four codes, endDt keeps DateTime's default of 1
                    // January of year 1.
                    DateTime endDt = new DateTime();
                    // Each level takes the row's end date from the next entry of its own date
                    // list, as the rows do.
                    if (pType == "MD")
                    {
                        // The entry goes through ToString and then DateTime.Parse, so both steps
                        // use the current culture's date format.
                        endDt = DateTime.Parse(kundaliSastraViewModel.alMahaDaaSaaDaate[i + 1].ToString());
                    }
                    else if (pType == "AD")
                    {
                        endDt = DateTime.Parse(kundaliSastraViewModel.alAntarDasaDate[i + 1].ToString());
                    }
                    else if (pType == "PD")
                    {
                        endDt = DateTime.Parse(kundaliSastraViewModel.alPrytantarDasaDate[i + 1].ToString());
                    }
                    else if (pType == "SD")
                    {
                        endDt = DateTime.Parse(kundaliSastraViewModel.alSooshamDasaDate[i + 1].ToString());
                    }

                    // This holds when today falls within the row's period. Such a row is drawn
                    // larger and red, its ClassId is replaced by the marker, and the shared tap
                    // counter goes up by one.
                    if (DateTime.Today >= journeyDateTimes[i] && DateTime.Today <= endDt)
                    {
                        lblDt.FontSize = 18;
                        lblDt.SetClassId("¶");
                        lblDt.TextColor = Color.Red;
                        doubleTapCount++;
                    }

                    // Each label gets a new recognizer pair on every call. The double tap needs
                    // two taps, and the single-tap handler below sorts out the overlap using the
                    // shared counter.
                    TapGestureRecognizer doubleTapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
                    TapGestureRecognizer singleTapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };

                    if (pType == "MD")
                    {
                        // The MD total after the slash adds the A and C parts for this row's item.
                        // A missing key yields null, which counts as 0. For example, value 7.25
                        // with an A part of 1.5 and no C part shows "7.25/1.50".
                        double? resvDsATotalYears = 0;
                        resvDsATotalYears += kundaliSastraViewModel.resvDsAPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[i]).Select(y => y.Value).FirstOrDefault() ?? 0;
                        resvDsATotalYears += kundaliSastraViewModel.resvDsCPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[i]).Select(y => y.Value).FirstOrDefault() ?? 0;
                        lblDt.Text = kundaliSastraViewModel.alMahaDaaSaa[i].ToString("0.00") + '/' + resvDsATotalYears.Value.ToString("0.00");
                        // A double tap on an MD row keeps the MD level, resets the three lower
                        // indices to 0, and reloads from that row's start date. It does not call
                        // ApplyDashadt, so the labels keep the gestures set here.
                        doubleTapGesture.Tapped += (s, e) =>
                        {
                            if (isBrithtimeAvailable)
                            {
                                doubleTapCount = 0;
                                kundaliSastraViewModel.Instance.IsMahaDasha = true;
                                kundaliSastraViewModel.Instance.AntharDasaIndex = 0;
                                kundaliSastraViewModel.Instance.PrytantarDaaSaaIndex = 0;
                                kundaliSastraViewModel.Instance.SooshamDaaSaaIndex = 0;
                                LoadAndDisplayDasha(DateTime.Parse(kundaliSastraViewModel.alMahaDaaSaaDaate[i].ToString()));
                                lblSelDt = (Label)mainGrid.FindByName("lblMD" + (i + 1));
                                // The highlight is applied after the reload, because
                                // LoadAndDisplayDasha sets the value labels back to blue.
                                lblSelDt.FontSize = 18;
                                lblSelDt.SetClassId("¶");
                                lblSelDt.TextColor = Color.Red;

                            }
                        };
                    }
                    else if (pType == "AD")
                    {
                        // The AD total takes the A and C parts keyed by the item of the selected
                        // antar row (AntharDasaIndex, the same for all nine rows) and the B part
                        // keyed by this row's item.
                        double? resvDsATotalYears = 0;
                        resvDsATotalYears += kundaliSastraViewModel.resvDsAPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[kundaliSastraViewModel.Instance.AntharDasaIndex]).Select(y => y.Value).FirstOrDefault() ?? 0;
                        resvDsATotalYears += kundaliSastraViewModel.resvDsBPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[i]).Select(y => y.Value).FirstOrDefault() ?? 0;
                        resvDsATotalYears += kundaliSastraViewModel.resvDsCPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[kundaliSastraViewModel.Instance.AntharDasaIndex]).Select(y => y.Value).FirstOrDefault() ?? 0;
                        lblDt.Text = kundaliSastraViewModel.alAntarDasa[i].ToString("0.00") + '/' + resvDsATotalYears.Value.ToString("0.00");

                        // A double tap on an AD row stores the row as AntharDasaIndex and reloads
                        // from that row's start date, keeping the AD level.
                        doubleTapGesture.Tapped += (s, e) =>
                        {
                            if (isBrithtimeAvailable)
                            {
                                doubleTapCount = 0;
                                kundaliSastraViewModel.Instance.IsMahaDasha = false;
                                kundaliSastraViewModel.Instance.AntharDasaIndex = i;
                                LoadAndDisplayDasha(DateTime.Parse(kundaliSastraViewModel.alAntarDasaDate[i].ToString()));

                                lblSelDt = (Label)mainGrid.FindByName("lblAD" + (i + 1));
                                lblSelDt.FontSize = 18;
                                lblSelDt.SetClassId("¶");
                                lblSelDt.TextColor = Color.Red;
                            }
                        };
                    }
                    else if (pType == "PD")
                    {
                        // The PD total takes the A part keyed by AntharDasaIndex, the B part keyed
                        // by PrytantarDaaSaaIndex and the C part keyed by this row's item.
                        double? resvDsATotalYears = 0;
                        resvDsATotalYears += kundaliSastraViewModel.resvDsAPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[kundaliSastraViewModel.Instance.AntharDasaIndex]).Select(y => y.Value).FirstOrDefault() ?? 0;
                        resvDsATotalYears += kundaliSastraViewModel.resvDsBPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[kundaliSastraViewModel.Instance.PrytantarDaaSaaIndex]).Select(y => y.Value).FirstOrDefault() ?? 0;
                        resvDsATotalYears += kundaliSastraViewModel.resvDsCPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[i]).Select(y => y.Value).FirstOrDefault() ?? 0;
                        lblDt.Text = kundaliSastraViewModel.alPrytantarDasa[i].ToString("0.00") + '/' + resvDsATotalYears.Value.ToString("0.00");

                        // A double tap on a PD row stores the row as PrytantarDaaSaaIndex and
                        // reloads from that row's start date, with the flag set to null.
                        doubleTapGesture.Tapped += (s, e) =>
                        {
                            if (isBrithtimeAvailable)
                            {
                                doubleTapCount = 0;
                                kundaliSastraViewModel.Instance.IsMahaDasha = null;
                                kundaliSastraViewModel.Instance.PrytantarDaaSaaIndex = i;
                                LoadAndDisplayDasha(DateTime.Parse(kundaliSastraViewModel.alPrytantarDasaDate[i].ToString()));

                                lblSelDt = (Label)mainGrid.FindByName("lblPD" + (i + 1));
                                lblSelDt.FontSize = 18;
                                lblSelDt.SetClassId("¶");
                                lblSelDt.TextColor = Color.Red;
                            }
                        };
                    }
                    else if (pType == "SD")
                    {                        
                        // The SD total is a single lookup keyed by SooshamDaaSaaIndex, so every SD
                        // row shows the same figure after its slash.
                        double? resvDsATotalYears = 0;
                        resvDsATotalYears = kundaliSastraViewModel.rsndPrAdantharVishamosattari.Where(x => x.Key == DashaEngine.VdhanaDasakItems[kundaliSastraViewModel.Instance.SooshamDaaSaaIndex]).Select(y => y.Value).FirstOrDefault() ?? 0;

                        lblDt.Text = kundaliSastraViewModel.alSooshamDasa[i].ToString("0.00") + '/' + resvDsATotalYears.Value.ToString("0.00");

                        // A double tap on an SD row stores the row as SooshamDaaSaaIndex and
                        // reloads from that row's start date, leaving the level flag unchanged.
                        doubleTapGesture.Tapped += (s, e) =>
                        {
                            if (isBrithtimeAvailable)
                            {
                                doubleTapCount = 0;
                                kundaliSastraViewModel.Instance.SooshamDaaSaaIndex = i;
                                LoadAndDisplayDasha(DateTime.Parse(kundaliSastraViewModel.alSooshamDasaDate[i].ToString()));

                                lblSelDt = (Label)mainGrid.FindByName("lblSD" + (i + 1));
                                lblSelDt.FontSize = 18;
                                lblSelDt.SetClassId("¶");
                                lblSelDt.TextColor = Color.Red;
                            }
                        };
                    }

                    // The first tap adds 1 and then another 1 if the count was below 2, so a lone
                    // tap sets the count to 2 and waits one second before showing the alert. A
                    // second tap during that wait sees 2 and returns early, and that early return
                    // also clears the count. The count is cleared after setup, so highlighted rows
                    // do not hold back the first tap. A double tap also sets the count to 0, and
                    // the waiting single tap then shows no alert.
                    singleTapGesture.Tapped += async (s, e) =>
                    {
                        doubleTapCount++;
                        if (doubleTapCount < 2)
                        {
                            doubleTapCount++;
                            await Task.Delay(1000);
                            if (doubleTapCount == 0)
                                return;
                            
                                // The value part is taken before the label is rewritten.
                                // "7.25/1.50" gives "7.25", and text without a slash is used
                                // whole.
                                string lblDtVal = lblDt.Text.Contains("/") ? lblDt.Text.Split('/')[0] : lblDt.Text;
                                // The label text is rebuilt with the indices current at tap time,
                                // which may differ from those at setup if other taps changed them
                                // meanwhile.
                                if (pType == "MD")
                                {
                                    double? resvDsATotalYears = 0;
                                    resvDsATotalYears += kundaliSastraViewModel.resvDsAPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[i]).Select(y => y.Value).FirstOrDefault() ?? 0;
                                    resvDsATotalYears += kundaliSastraViewModel.resvDsCPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[i]).Select(y => y.Value).FirstOrDefault() ?? 0;
                                    double totalyears = resvDsATotalYears.Value;
                                    lblDt.Text = kundaliSastraViewModel.alMahaDaaSaa[i].ToString("0.00") + '/' + totalyears.ToString("0.00");
                                }

                                if (pType == "AD")
                                {
                                    double? resvDsATotalYears = 0;
                                    resvDsATotalYears += kundaliSastraViewModel.resvDsAPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[kundaliSastraViewModel.Instance.AntharDasaIndex]).Select(y => y.Value).FirstOrDefault() ?? 0;
                                    resvDsATotalYears += kundaliSastraViewModel.resvDsBPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[i]).Select(y => y.Value).FirstOrDefault() ?? 0;
                                    resvDsATotalYears += kundaliSastraViewModel.resvDsCPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[kundaliSastraViewModel.Instance.AntharDasaIndex]).Select(y => y.Value).FirstOrDefault() ?? 0;
                                    double totalyears = resvDsATotalYears.Value;
                                    lblDt.Text = kundaliSastraViewModel.alAntarDasa[i].ToString("0.00") + '/' + totalyears.ToString("0.00");
                                }

                                if (pType == "PD")
                                {
                                    double? resvDsATotalYears = 0;
                                    resvDsATotalYears += kundaliSastraViewModel.resvDsAPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[kundaliSastraViewModel.Instance.AntharDasaIndex]).Select(y => y.Value).FirstOrDefault() ?? 0;
                                    resvDsATotalYears += kundaliSastraViewModel.resvDsBPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[kundaliSastraViewModel.Instance.PrytantarDaaSaaIndex]).Select(y => y.Value).FirstOrDefault() ?? 0;
                                    resvDsATotalYears += kundaliSastraViewModel.resvDsCPart.Where(x => x.Key == DashaEngine.VdhanaDasakItems[i]).Select(y => y.Value).FirstOrDefault() ?? 0;
                                    double totalyears = resvDsATotalYears.Value;
                                    lblDt.Text = kundaliSastraViewModel.alPrytantarDasa[i].ToString("0.00") + '/' + totalyears.ToString("0.00");
                                }

                                if (pType == "SD")
                                {
                                    double? resvDsATotalYears = 0;
                                    resvDsATotalYears = kundaliSastraViewModel.rsndPrAdantharVishamosattari.Where(x => x.Key == DashaEngine.VdhanaDasakItems[kundaliSastraViewModel.Instance.SooshamDaaSaaIndex]).Select(y => y.Value).FirstOrDefault() ?? 0;
                                    double totalyears = resvDsATotalYears.Value;
                                    lblDt.Text = kundaliSastraViewModel.alSooshamDasa[i].ToString("0.00") + '/' + totalyears.ToString("0.00");
                                }

                            // The alert states the row number, the item name and the start and end
                            // dates. The end date is where the row's period ends.
                            lblDtVal = lblDtVal + "->" + (i + 1) + " is " + DashaEngine.VdhanaDasakItems[i] + " running from " + journeyDateTimes[i].ToString("dd-MM-yyyy") + " to " + endDt.ToString("dd-MM-yyyy");

                            // The dialog is awaited, so the counter is cleared only after it
                            // closes.
                            var alert = await Application.Current.MainPage.DisplayAlert("Dasa", lblDtVal, "Yes", "No");
                        }
                        doubleTapCount = 0;
                    };
                    // Removing the previous pair keeps one pair per label. Without it, each call
                    // would add another pair and a single tap would run every handler added so
                    // far.
                    if (dashaTapGestures.TryGetValue(lblDt, out TapGestureRecognizer[] oldTapGestures))
                    {
                        foreach (TapGestureRecognizer oldTapGesture in oldTapGestures)
                            lblDt.GestureRecognizers.Remove(oldTapGesture);
                    }
                    // The new pair is recorded so the next call can find and remove it.
                    dashaTapGestures[lblDt] = new[] { singleTapGesture, doubleTapGesture };
                    lblDt.GestureRecognizers.Add(singleTapGesture);
                    lblDt.GestureRecognizers.Add(doubleTapGesture);
                }
            }
            doubleTapCount = 0;
        }
        /// <summary>
        /// The two check boxes exclude each other. While either one is checked, the SPS and KP
        /// radio buttons are disabled.
        /// </summary>
        private void chkboxsign_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (chkboxsign.IsChecked)
            {
                // Unchecking a checked chkboxSPS raises its own handler at once, which re-enables
                // the radio buttons and recalculates. The two lines after this one disable the
                // buttons again, so they must stay after the uncheck.
                chkboxSPS.IsChecked = false;
                rbtnSPS.IsEnabled = false;
                rbtnKP.IsEnabled = false;
            }
            else
            {
                rbtnSPS.IsEnabled = true;
                rbtnKP.IsEnabled = true;
            }

            // The inputs come from BirthDate with a fixed latitude of 43, longitude of 56 and time
            // zone of 0. Spsm is "SPS" when rbtnSPS is checked and "KP" otherwise, and Tz is not
            // among the values passed to CalculateD1.
            KundaliModel dashaCalculator2 = new KundaliModel
            {
                Year = kundaliSastraViewModel.BirthDate.Year,
                Month = kundaliSastraViewModel.BirthDate.Month,
                Day = kundaliSastraViewModel.BirthDate.Day,
                Hour = kundaliSastraViewModel.BirthDate.Hour,
                Minute = kundaliSastraViewModel.BirthDate.Minute,
                Sec = kundaliSastraViewModel.BirthDate.Second,
                Lat = 43d,
                Lon = 56d,
                Tz = 0d,
                Spsm = rbtnSPS.IsChecked == true ? "SPS" : "KP",
                IsSignDsa = chkboxsign.IsChecked,
                IsDrekanaAdv = chkboxSPS.IsChecked,
            };
            KundaliSastraViewModel.Kundali kundali = kundaliSastraViewModel.CalculateD1(dashaCalculator2.Year, dashaCalculator2.Month, dashaCalculator2.Day, dashaCalculator2.Hour,
               dashaCalculator2.Minute, dashaCalculator2.Sec, dashaCalculator2.Lat, dashaCalculator2.Lon, dashaCalculator2.Spsm,
               dashaCalculator2.IsSignDsa, dashaCalculator2.IsDrekanaAdv);

            // The level passed matches the column LoadAndDisplayDasha draws: MD, AD, or PD for
            // null.
            LoadAndDisplayDasha(kundaliSastraViewModel.BirthDate);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == true ? "MD" : kundaliSastraViewModel.IsMahaDasha == false ? "AD" : "PD");
        }
        /// <summary>
        /// Mirror of the sign handler: checking this box clears chkboxsign and disables the radio
        /// buttons, then recalculates and redraws.
        /// </summary>
        private void chkboxSPS_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (chkboxSPS.IsChecked)
            {
                // Clearing a checked chkboxsign runs that box's handler first, which re-enables
                // the buttons. The lines after it disable them again.
                chkboxsign.IsChecked = false;
                rbtnSPS.IsEnabled = false;
                rbtnKP.IsEnabled = false;
            }
            else
            {
                rbtnSPS.IsEnabled = true;
                rbtnKP.IsEnabled = true;
            }
            KundaliModel dashaCalculator2 = new KundaliModel
            {
                Year = kundaliSastraViewModel.BirthDate.Year,
                Month = kundaliSastraViewModel.BirthDate.Month,
                Day = kundaliSastraViewModel.BirthDate.Day,
                Hour = kundaliSastraViewModel.BirthDate.Hour,
                Minute = kundaliSastraViewModel.BirthDate.Minute,
                Sec = kundaliSastraViewModel.BirthDate.Second,
                Lat = 43d,
                Lon = 56d,
                Tz = 0d,
                Spsm = rbtnSPS.IsChecked == true ? "SPS" : "KP",
                IsSignDsa = chkboxsign.IsChecked,
                IsDrekanaAdv = chkboxSPS.IsChecked,
            };
            KundaliSastraViewModel.Kundali kundali = kundaliSastraViewModel.CalculateD1(dashaCalculator2.Year, dashaCalculator2.Month, dashaCalculator2.Day, dashaCalculator2.Hour,
               dashaCalculator2.Minute, dashaCalculator2.Sec, dashaCalculator2.Lat, dashaCalculator2.Lon, dashaCalculator2.Spsm,
               dashaCalculator2.IsSignDsa, dashaCalculator2.IsDrekanaAdv);
            LoadAndDisplayDasha(kundaliSastraViewModel.BirthDate);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == true ? "MD" : kundaliSastraViewModel.IsMahaDasha == false ? "AD" : "PD");
        }
        /// <summary>
        /// Recalculates with the current option set and redraws. Spsm is read from
        /// rbtnSPS.IsChecked, whichever radio button raised the event.
        /// </summary>
        private void rbtnSPS_Checked(object sender, CheckedChangedEventArgs e)
        {
            KundaliModel dashaCalculator2 = new KundaliModel
            {
                Year = kundaliSastraViewModel.BirthDate.Year,
                Month = kundaliSastraViewModel.BirthDate.Month,
                Day = kundaliSastraViewModel.BirthDate.Day,
                Hour = kundaliSastraViewModel.BirthDate.Hour,
                Minute = kundaliSastraViewModel.BirthDate.Minute,
                Sec = kundaliSastraViewModel.BirthDate.Second,
                Lat = 43d,
                Lon = 56d,
                Tz = 0d,
                Spsm = rbtnSPS.IsChecked == true ? "SPS" : "KP",
                IsSignDsa = chkboxsign.IsChecked,
                IsDrekanaAdv = chkboxSPS.IsChecked,
            };
            KundaliSastraViewModel.Kundali kundali = kundaliSastraViewModel.CalculateD1(dashaCalculator2.Year, dashaCalculator2.Month, dashaCalculator2.Day, dashaCalculator2.Hour,
               dashaCalculator2.Minute, dashaCalculator2.Sec, dashaCalculator2.Lat, dashaCalculator2.Lon, dashaCalculator2.Spsm,
               dashaCalculator2.IsSignDsa, dashaCalculator2.IsDrekanaAdv);
            LoadAndDisplayDasha(kundaliSastraViewModel.BirthDate);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == true ? "MD" : kundaliSastraViewModel.IsMahaDasha == false ? "AD" : "PD");
        }
        /// <summary>
        /// Builds the same inputs as the SPS handler, so the method string depends only on whether
        /// rbtnSPS is checked at this moment.
        /// </summary>
        private void rbtnKP_Checked(object sender, CheckedChangedEventArgs e)
        {
            KundaliModel dashaCalculator2 = new KundaliModel
            {
                Year = kundaliSastraViewModel.BirthDate.Year,
                Month = kundaliSastraViewModel.BirthDate.Month,
                Day = kundaliSastraViewModel.BirthDate.Day,
                Hour = kundaliSastraViewModel.BirthDate.Hour,
                Minute = kundaliSastraViewModel.BirthDate.Minute,
                Sec = kundaliSastraViewModel.BirthDate.Second,
                Lat = 43d,
                Lon = 56d,
                Tz = 0d,
                Spsm = rbtnSPS.IsChecked == true ? "SPS" : "KP",
                IsSignDsa = chkboxsign.IsChecked,
                IsDrekanaAdv = chkboxSPS.IsChecked,
            };
            KundaliSastraViewModel.Kundali kundali = kundaliSastraViewModel.CalculateD1(dashaCalculator2.Year, dashaCalculator2.Month, dashaCalculator2.Day, dashaCalculator2.Hour,
               dashaCalculator2.Minute, dashaCalculator2.Sec, dashaCalculator2.Lat, dashaCalculator2.Lon, dashaCalculator2.Spsm,
               dashaCalculator2.IsSignDsa, dashaCalculator2.IsDrekanaAdv);
            LoadAndDisplayDasha(kundaliSastraViewModel.BirthDate);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == true ? "MD" : kundaliSastraViewModel.IsMahaDasha == false ? "AD" : "PD");
        }
        /// <summary>
        /// Selects the MD level, resets all lower indices to 0 and redraws from the current
        /// BirthDate. The level string is "MD" when the view model's flag reads true and "PD"
        /// otherwise.
        /// </summary>
        private void md_Tapped(object sender, EventArgs e)
        {
            kundaliSastraViewModel.Instance.IsMahaDasha = true;
            kundaliSastraViewModel.Instance.AntharDasaIndex = 0;
            kundaliSastraViewModel.Instance.PrytantarDaaSaaIndex = 0;
            kundaliSastraViewModel.Instance.SooshamDaaSaaIndex = 0;
            LoadAndDisplayDasha(kundaliSastraViewModel.BirthDate);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == true ? "MD" : "PD");

        }
        /// <summary>
        /// Selects the AD level. It keeps AntharDasaIndex and resets the PD and SD indices, and
        /// both branches of the ternary pass "AD".
        /// </summary>
        private void ad_tapped(object sender, EventArgs e)
        {
            kundaliSastraViewModel.Instance.IsMahaDasha = false;
            kundaliSastraViewModel.Instance.PrytantarDaaSaaIndex = 0;
            kundaliSastraViewModel.Instance.SooshamDaaSaaIndex = 0;
            LoadAndDisplayDasha(kundaliSastraViewModel.BirthDate);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == false ? "AD" : "AD");

        }
        /// <summary>
        /// Selects the PD level with the flag set to null. It keeps the AD and PD indices and
        /// resets only the SD index, and it always passes "PD".
        /// </summary>
        private void Pd_tapped(object sender, EventArgs e)
        {
            kundaliSastraViewModel.Instance.IsMahaDasha = null;
            kundaliSastraViewModel.Instance.SooshamDaaSaaIndex = 0;
            LoadAndDisplayDasha(kundaliSastraViewModel.BirthDate);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == null ? "PD" : "PD");

        }
        /// <summary>
        /// Sets the flag to null and leaves every index as it is. ApplyDashadt receives "SD" in
        /// both branches.
        /// </summary>
        private void Sd_tapped(object sender, EventArgs e)
        {
            kundaliSastraViewModel.Instance.IsMahaDasha = null;

            LoadAndDisplayDasha(kundaliSastraViewModel.BirthDate);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == null ? "SD" : "SD");

        }
        /// <summary>
        /// Handles a tap on an MD value label. It finds the row with MdRowOf, resets all lower
        /// indices, and reloads from the row's start date plus seven minutes (for example,
        /// 01-01-2020 00:00 becomes 00:07). It then marks the row with a 20-point red font.
        /// </summary>
        private void MahaDasha_Tapped(object sender, EventArgs e)
        {
            var clickedLabelText = (Label)sender;
            kundaliSastraViewModel.Instance.IsMahaDasha = true;
            kundaliSastraViewModel.Instance.AntharDasaIndex = 0;
            kundaliSastraViewModel.Instance.PrytantarDaaSaaIndex = 0;
            kundaliSastraViewModel.Instance.SooshamDaaSaaIndex = 0;
            var selMDDt = DateTime.Parse(kundaliSastraViewModel.alMahaDaaSaaDaate[MdRowOf(clickedLabelText)].ToString()).AddMinutes(7);
            LoadAndDisplayDasha(selMDDt);

            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == true ? "MD" : "PD");
            // MdRowOf is called again here, after ApplyDashadt may have replaced the label's
            // ClassId with the marker. Its match by reference still finds the row.
            Label lblSelMd = (Label)mainGrid.FindByName("lblMD" + (MdRowOf(clickedLabelText) + 1));

            // The highlight is set after both redraw calls, because they reset the label's colour
            // and would override it.
            lblSelMd.FontSize = 20;
            lblSelMd.SetClassId("¶");
            lblSelMd.TextColor = Color.Red;
        }
        /// <summary>
        /// Handles a tap on an AD value label. ClassId must hold the zero-based row as digits, and
        /// int.Parse throws a FormatException otherwise. For example, "2" reads alAntarDasaDate[2]
        /// and highlights "lblAD3".
        /// </summary>
        private void AntarDasha_Tapped(object sender, EventArgs e)
        {
            var clickedLabelText = (Label)sender;
            kundaliSastraViewModel.Instance.IsMahaDasha = false;
            kundaliSastraViewModel.Instance.AntharDasaIndex = int.Parse(clickedLabelText.ClassId);
            kundaliSastraViewModel.Instance.PrytantarDaaSaaIndex = 0;
            kundaliSastraViewModel.Instance.SooshamDaaSaaIndex = 0;
            var selMDDt = DateTime.Parse(kundaliSastraViewModel.alAntarDasaDate[int.Parse(clickedLabelText.ClassId)].ToString()).AddMinutes(7);
            LoadAndDisplayDasha(selMDDt);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == false ? "AD" : "AD");
            Label lblSelAd = (Label)mainGrid.FindByName("lblAD" + (int.Parse(clickedLabelText.ClassId) + 1));
            lblSelAd.FontSize = 20;
            lblSelAd.SetClassId("¶");
            lblSelAd.TextColor = Color.Red;
        }
        /// <summary>
        /// Handles a tap on a PD value label. It keeps AntharDasaIndex, stores the tapped row from
        /// ClassId and resets the SD index before reloading from the row's start date plus seven
        /// minutes.
        /// </summary>
        private void PrytAntarDasha_Tapped(object sender, EventArgs e)
        {
            var clickedLabelText = (Label)sender;
            kundaliSastraViewModel.Instance.IsMahaDasha = null;
            kundaliSastraViewModel.Instance.PrytantarDaaSaaIndex = int.Parse(clickedLabelText.ClassId);
            kundaliSastraViewModel.Instance.SooshamDaaSaaIndex = 0;
            var selMDDt = DateTime.Parse(kundaliSastraViewModel.alPrytantarDasaDate[int.Parse(clickedLabelText.ClassId)].ToString()).AddMinutes(7);
            LoadAndDisplayDasha(selMDDt);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == null ? "PD" : "PD");
            Label lblSelPd = (Label)mainGrid.FindByName("lblPD" + (int.Parse(clickedLabelText.ClassId) + 1));
            lblSelPd.FontSize = 20;
            lblSelPd.SetClassId("¶");
            lblSelPd.TextColor = Color.Red;
        }
        /// <summary>
        /// Handles a tap on an SD value label. It keeps the higher indices, stores the tapped row
        /// as SooshamDaaSaaIndex, and reloads from that row's start date plus seven minutes.
        /// </summary>
        private void SookshamDasha_Tapped(object sender, EventArgs e)
        {
            var clickedLabelText = (Label)sender;
            kundaliSastraViewModel.Instance.IsMahaDasha = null;
            kundaliSastraViewModel.Instance.SooshamDaaSaaIndex = int.Parse(clickedLabelText.ClassId);
            var selMDDt = DateTime.Parse(kundaliSastraViewModel.alSooshamDasaDate[int.Parse(clickedLabelText.ClassId)].ToString()).AddMinutes(7);
            LoadAndDisplayDasha(selMDDt);
            ApplyDashadt(kundaliSastraViewModel.isBrithtimeAvailable, kundaliSastraViewModel.IsMahaDasha == null ? "SD" : "SD");
            Label lblSelSd = (Label)mainGrid.FindByName("lblSD" + (int.Parse(clickedLabelText.ClassId) + 1));
            lblSelSd.FontSize = 20;
            lblSelSd.SetClassId("¶");
            lblSelSd.TextColor = Color.Red;
        }
        /// <summary>
        /// Returns the zero-based row (0 to 8) by comparing the label by reference with lblMD1 to
        /// lblMD9. This works even after ClassId has become the marker, and ClassId is parsed only
        /// for a label that is none of the nine.
        /// </summary>
        private int MdRowOf(Label lbl)
        {
            for (int k = 0; k < 9; k++)
            {
                if (mainGrid.FindByName("lblMD" + (k + 1)) == lbl)
                    return k;
            }
            return int.Parse(lbl.ClassId);
        }
    }
}
