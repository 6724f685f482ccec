/*
 * On first appearance, reads a JSON array stored under "ppResult" in the application properties
 * and fills the page's grid with one row of labels per element. Each row shows Pad, NakshatraLord,
 * SubLord and SubSubLord in columns 1 to 4. A flag keeps later appearances from adding the rows
 * again; if the data is missing or not valid JSON, nothing is added and the flag stays unset.
 */
using Newtonsoft.Json.Linq;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ppres2 : ContentPage
    {
        /// <summary>
        /// Set only after every row is added, so an early return leaves it false.
        /// </summary>
        bool appearing;
        public ppres2()
        {
            InitializeComponent();

            Gen_Classes.clsGen.CurrentPage = "ppres2";
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {

            if (!appearing)
            {
                // ppResult must be stored before this page appears; until then nothing is shown.
                object storedResult;
                if (!Application.Current.Properties.TryGetValue("ppResult", out storedResult))
                    return;
                var prasnaResult = storedResult.ToString();
                JArray jsonResult = null;

                try
                {
                    jsonResult = JArray.Parse(prasnaResult);
                }
                catch (Newtonsoft.Json.JsonReaderException)
                {
                    // Malformed JSON leaves the grid empty and the flag unset, so the next
                    // appearance parses again.
                    return;
                }
                // Rows start at i + 1, leaving row 0 untouched; three elements fill rows 1 to 3.
                for (int i = 0; i < jsonResult.Count; i++)
                {

                    dynamic item = JObject.Parse(jsonResult[i].ToString());
                    if (item == null)
                        return;
                    setLabel((string)item.SelectToken("Pad"), i + 1, 1);
                    setLabel((string)item.SelectToken("NakshatraLord"), i + 1, 2);
                    setLabel((string)item.SelectToken("SubLord"), i + 1, 3);
                    setLabel((string)item.SelectToken("SubSubLord"), i + 1, 4);
                }
                appearing = true;
            }
        }
        /// <summary>
        /// Each call adds a new label and never removes one, so repeated runs would stack
        /// duplicates in the same cell.
        /// </summary>
        void setLabel(string str, int row, int col)
        {
            Label label = new Label();
            label.Text = str;
            Grid.SetRow(label, row);
            Grid.SetColumn(label, col);
            grid.Children.Add(label);
        }
    }
}
