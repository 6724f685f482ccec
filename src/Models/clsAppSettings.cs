/*
 * Holds app-wide display settings as static fields shared across the app, plus per-instance colour
 * values set in the constructor. The static values are read and written directly on the class, and
 * creating an instance never resets them.
 */
using Xamarin.Forms;


using Newtonsoft.Json;
using RestSharp;
namespace torsaTro.Models
{
    public partial class clsAppSettings
    {
        /// <summary>
        /// Thirteen hex colour strings, in the same order and with the same colours as pl1 through
        /// pl13.
        /// </summary>
        public string[] arrcolor; 

        public static   bool showunicodetext= false;
        /// <summary>
        /// Static, so the value is global to the app rather than per instance. Each of these starts
        /// with the default shown until something assigns it.
        /// </summary>
        [JsonProperty]
        public static language  DefaultLanguage = language.English;
        [JsonProperty]
        public static chartstyle  ChartStyle = chartstyle.Northern;
        [JsonProperty]
        public static Ayanamsa Ayanamsha = Ayanamsa.ayanNCLahari;
        [JsonProperty]
        public static bool ShowRahuKetu = false;
        [JsonProperty]
        public static bool ShowAllPlanets = false;
        [JsonProperty]
        public static bool rahuketu;
        [JsonProperty]
        public static ShortName plShortname= ShortName.Short;
        [JsonProperty]
        public static bool ShowUraNepPlu = false;
        /// <summary>
        /// The constructor fills only instance colour members. For example, arrcolor[0] is Maroon's
        /// hex, and pl1 is Maroon.
        /// </summary>
        public clsAppSettings()
        {
            arrcolor = new string[] { Color.Maroon.ToHex(), Color.Orange.ToHex(),
                Color.Blue.ToHex(), Color.Red.ToHex(),Color.DarkGreen.ToHex(),
                Color.DarkGoldenrod.ToHex(),Color.FromHex("#c4069b").ToHex(),Color.MediumPurple.ToHex(),
                Color.DarkBlue.ToHex(),Color.Brown.ToHex(),Color.Black.ToHex(),Color.Black.ToHex(),
                Color.Black.ToHex()};
            arrcolor = new string[] { Color.Maroon.ToHex(), Color.Orange.ToHex(),
                Color.Blue.ToHex(), Color.Red.ToHex(),Color.DarkGreen.ToHex(),
                Color.DarkGoldenrod.ToHex(),Color.FromHex("#c4069b").ToHex(),Color.MediumPurple.ToHex(),
                Color.DarkBlue.ToHex(),Color.Brown.ToHex(),Color.Black.ToHex(),Color.Black.ToHex(),
                Color.Black.ToHex()};
            // pl1 to pl13 are the Color values matching arrcolor by position, so pl1 matches
            // arrcolor[0] and pl13 matches arrcolor[12]. pl11 to pl13 are all black.
            pl1 = Color.Maroon;
            pl2 = Color.Orange;
            pl3 = Color.Blue;
            pl4 = Color.Red;
            pl5 = Color.DarkGreen;
            pl6 = Color.DarkGoldenrod;
            pl7 = Color.FromHex("#c4069b");
            pl8 = Color.MediumPurple;
            pl9 = Color.DarkBlue;
            pl10 = Color.Brown;
            pl11 = Color.Black;
            pl12 = Color.Black;
            pl13 = Color.Black;
        }
    }   
}
