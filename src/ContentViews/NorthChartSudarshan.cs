using System.Collections.Generic;
using torsaTro.Gen_Classes;
using Xamarin.Forms;

namespace torsaTro.ContentViews
{
    /// <summary>
    /// The North Indian chart as used inside the Sudarshan chakra and the transit predictions:
    /// the same chart as NorthChart1, with its heading open to the page for restyling.
    /// </summary>
    public class NorthChartSudarshan : NorthChart1
    {
        public Label lblHeading
        {
            get { return HeadingLabel; }
        }

        public NorthChartSudarshan(List<Dictionary<string, string>> lst, int ascRashi, string heading, bool blnShowCheckbox, double heightReq, double widthReq, Tooltype type, bool blnHideOptions = false, bool blnFixedHouses = false)
            : base(lst, ascRashi, heading, blnShowCheckbox, heightReq, widthReq, type, blnHideOptions, blnFixedHouses)
        {
        }
    }
}
