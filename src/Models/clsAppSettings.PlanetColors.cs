using Xamarin.Forms;

namespace torsaTro.Models
{
    public partial class clsAppSettings
    {
        // Planet colours by planet index + 1 (pl1 Asc ... pl13 Pluto); the constructor sets them again.
        public static Color pl1 = Color.Maroon;
        public static Color pl2 = Color.Orange;
        public static Color pl3 = Color.Blue;
        public static Color pl4 = Color.Red;
        public static Color pl5 = Color.DarkGreen;
        public static Color pl6 = Color.DarkGoldenrod;
        public static Color pl7 = Color.FromHex("#c4069b");
        public static Color pl8 = Color.MediumPurple;
        public static Color pl9 = Color.DarkBlue;
        public static Color pl10 = Color.Brown;
        public static Color pl11 = Color.Black;
        public static Color pl12 = Color.Black;
        public static Color pl13 = Color.Black;
        /// <summary>
        /// The same thirteen colours, filled from the saved settings' arrcolor (HomePage).
        /// </summary>
        public static Color[] arrColor = new Color[] { pl1, pl2, pl3, pl4, pl5, pl6, pl7, pl8, pl9, pl10, pl11, pl12, pl13 };
    }
}
