/*
 * Shows the Sade Sati phases of the current chart in a grid, a status line with the Moon sign and
 * whether a phase covers today, and a bulleted list of upaay. setData posts the chart, splits the
 * reply into periods and remedies, and resolves the Moon's sign from clsAstroCalc.lagnachart. It
 * then rebuilds the grid through addRow, with a heading row first and one row per period. Any
 * failure is swallowed and leaves appear false, so OnAppearing retries on the next visit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Predictions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgSadeSati : ContentPage
    {
        public bool appear;
        public pgSadeSati()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(pgSadeSati);
            lblheading.Text = clsLanguage.getLanguageString("Sadesati");
            lblUpaayheading.Text = clsLanguage.getLanguageString("Upaay");
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                setData();
            }
        }
        /// <summary>
        /// Lists the Sade Sati phases of the chart (Saturn in the sign before, of and after the
        /// natal Moon) with their dates, says whether one is running today, and shows the upaay.
        /// </summary>
        public void setData()
        {
            // The indicator starts before the try and stops after the catch, so it is turned off
            // whether the fetch succeeds or throws.
            clsGen.startindicator();
            try
            {
                torsatro bd = clsGen.getCurrnettorsatro();
                string result = clsApi.PostApijson("Pred/getSadeSati?lang=" + clsGen.getselectLangIndex().ToString(), JsonConvert.SerializeObject(bd), "http://astro.example/");
                // A JSON object of JSON strings: "Periods" = rows {"Phase", "Rashi" (0-based sign
                // of Saturn), "StartDate", "EndDate"}, "Upaay" = string array.
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(result);
                List<Dictionary<string, string>> periods = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(dic["Periods"]);
                string[] upaay = JsonConvert.DeserializeObject<string[]>(dic["Upaay"]);
                string[] rashinames = clsAstroCalc.getRashiNames();
                // The Moon is the lagnachart row whose "Planets" value is "2". If no such row
                // exists, FirstOrDefault returns null, the indexer throws and the catch ends the
                // method. The sign number is used directly as an index into rashinames.
                int moonrashi = Convert.ToInt32(clsAstroCalc.lagnachart.FirstOrDefault(x => x["Planets"] == "2")["Rashi"]);
                DateTime now = DateTime.Now;
                // The running phase is the first period whose start and end dates bracket the
                // current time. The dates are parsed with Convert.ToDateTime, which uses the
                // current culture.
                Dictionary<string, string> running = periods.FirstOrDefault(x => clsGen.dateFallsBetween(now, Convert.ToDateTime(x["StartDate"]), Convert.ToDateTime(x["EndDate"])));
                lblStatus.Text = clsLanguage.getLanguageString("Moon Sign") + ": " + rashinames[moonrashi] + "\n" +
                    (running == null ? clsLanguage.getLanguageString("Sadesati is not running") : clsLanguage.getLanguageString("Sadesati is running") + " (" + clsLanguage.getLanguageString(running["Phase"]) + ")");

                // Both the children and the row definitions are cleared, so a repeated setData
                // does not stack new rows under the old ones.
                gridSadesati.Children.Clear();
                gridSadesati.RowDefinitions.Clear();
                string[] headings = { "Phase", "Rashi", "From", "To" };
                // The heading row goes in first and becomes row 0, so period rows start at row 1.
                addRow(headings.Select(x => clsLanguage.getLanguageString(x)).ToArray(), true);
                foreach (Dictionary<string, string> period in periods)
                {
                    // Each period row holds the translated phase, the sign name of Saturn, and the
                    // two dates formatted as dd-MMM-yyyy.
                    addRow(new string[] { clsLanguage.getLanguageString(period["Phase"]), rashinames[Convert.ToInt32(period["Rashi"])], Convert.ToDateTime(period["StartDate"]).ToString("dd-MMM-yyyy"), Convert.ToDateTime(period["EndDate"]).ToString("dd-MMM-yyyy") }, false);
                }
                // The upaay are joined into bullets; for example, ["A","B"] becomes "⬤ A\n⬤ B".
                lblUpaay.Text = "⬤ " + string.Join("\n⬤ ", upaay);
                appear = true;
            }
            catch (Exception)
            {
            }
            clsGen.stopindicator();
        }
        /// <summary>
        /// Appends one grid row and places cells[i] in column i of it. Heading cells get
        /// clsGen.headingColor, and every cell is centred.
        /// </summary>
        void addRow(string[] cells, bool heading)
        {
            gridSadesati.RowDefinitions.Add(new RowDefinition());
            for (int i = 0; i < cells.Length; i++)
            {
                Label lbl = new Label() { Text = cells[i], HorizontalTextAlignment = TextAlignment.Center };
                if (heading)
                {
                    lbl.TextColor = clsGen.headingColor;
                }
                // Count - 1 is the index of the row just added; for example, after the heading
                // row, the first period row is added when Count becomes 2, so it goes to row 1.
                Grid.SetRow(lbl, gridSadesati.RowDefinitions.Count - 1);
                Grid.SetColumn(lbl, i);
                gridSadesati.Children.Add(lbl);
            }
        }
    }
}
