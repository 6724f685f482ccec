using System;
using System.Globalization;
using System.Linq;
using torsaTro.AstroClasses;

namespace AstroClass
{
    /// <summary>
    /// Vimshottari dasha of a birth chart, four levels deep. Periods are held by dasha index
    /// 0..8 (Ketu, Venus, Sun, Moon, Mars, Rahu, Jupiter, Saturn, Mercury); each array row is
    /// { dasha index, end date } and a period starts where the row before it ends. Dates are ISO
    /// text ("yyyy-MM-ddTHH:mm:ss") so Convert.ToDateTime reads them in any culture.
    /// </summary>
    public class Dasavimyogini
    {
        /// <summary>
        /// Planet number of each dasha index.
        /// </summary>
        public static int[] PlanetSeq = clsAstroCalc.VimPlanets;
        /// <summary>
        /// Short English names of the dasha planets by dasha index.
        /// </summary>
        public static string[] DashaSPlanet = { "Ke", "Ve", "Su", "Mo", "Ma", "Ra", "Ju", "Sa", "Me" };

        /// <summary>
        /// Names of the dasha planets by dasha index in the app language.
        /// </summary>
        public string[] DashaPlanets;
        /// <summary>
        /// [10,2]: row 0 is the dasha running at birth (ending after its balance), rows 1..9 the
        /// following ones; row 9 closes the 120 years.
        /// </summary>
        public string[,] kd_Maha;
        /// <summary>
        /// [maha 0..8, antar 0..8, 2]. The antar dashas of row 0 are counted from the theoretical
        /// start of the birth dasha, so the first ones may end before birth.
        /// </summary>
        public string[,,] kd_ANTAR;
        public string[,,,] kd_Pratya;
        public string[,,,,] kd_Sooksh;

        double[] pp;
        double[] ppF2;
        int[,] varga;
        DateTime birthDate;
        double moonLongitude;

        public Dasavimyogini(double[] pp, double[] ppF2, int[,] varga, string date, string month, string year, double moonLng)
        {
            this.pp = pp;
            this.ppF2 = ppF2;
            this.varga = varga;
            birthDate = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(date));
            moonLongitude = moonLng;
            DashaPlanets = PlanetSeq.Select(x => clsAstroCalc.getPlanetNamesFull()[x]).ToArray();
        }

        /// <summary>
        /// Computes the four levels. The birth dasha is the lord of the nakshatra of the Moon (of
        /// the ascendant, pp[1], with fromLagna); its balance is the part of the nakshatra still
        /// to run. A year is 365.25 days, or 360 with savanYear.
        /// </summary>
        public void KD_Vimshottari(bool savanYear, bool fromLagna)
        {
            double yearDays = savanYear ? 360.0 : 365.25;
            double lng = clsAstroCalc.norm(fromLagna ? pp[1] : moonLongitude);
            int nak = clsAstroCalc.GetNakNum(lng) - 1;
            int first = nak % 9;
            double elapsed = (lng - nak * clsAstroCalc.NakLength) / clsAstroCalc.NakLength;
            DateTime start = birthDate.AddDays(-elapsed * clsAstroCalc.VimYears[first] * yearDays);

            kd_Maha = new string[10, 2];
            kd_ANTAR = new string[9, 9, 2];
            kd_Pratya = new string[9, 9, 9, 2];
            kd_Sooksh = new string[9, 9, 9, 9, 2];

            DateTime mdStart = start;
            for (int m = 0; m < 10; m++)
            {
                int md = (first + m) % 9;
                double mdDays = clsAstroCalc.VimYears[md] * yearDays;
                kd_Maha[m, 0] = md.ToString();
                kd_Maha[m, 1] = toText(mdStart.AddDays(mdDays));
                if (m < 9)
                {
                    DateTime adStart = mdStart;
                    for (int a = 0; a < 9; a++)
                    {
                        int ad = (md + a) % 9;
                        double adDays = mdDays * clsAstroCalc.VimYears[ad] / 120.0;
                        kd_ANTAR[m, a, 0] = ad.ToString();
                        kd_ANTAR[m, a, 1] = toText(adStart.AddDays(adDays));
                        DateTime pdStart = adStart;
                        for (int p = 0; p < 9; p++)
                        {
                            int pd = (ad + p) % 9;
                            double pdDays = adDays * clsAstroCalc.VimYears[pd] / 120.0;
                            kd_Pratya[m, a, p, 0] = pd.ToString();
                            kd_Pratya[m, a, p, 1] = toText(pdStart.AddDays(pdDays));
                            DateTime sdStart = pdStart;
                            for (int s = 0; s < 9; s++)
                            {
                                int sd = (pd + s) % 9;
                                double sdDays = pdDays * clsAstroCalc.VimYears[sd] / 120.0;
                                sdStart = sdStart.AddDays(sdDays);
                                kd_Sooksh[m, a, p, s, 0] = sd.ToString();
                                kd_Sooksh[m, a, p, s, 1] = toText(sdStart);
                            }
                            pdStart = pdStart.AddDays(pdDays);
                        }
                        adStart = adStart.AddDays(adDays);
                    }
                }
                mdStart = mdStart.AddDays(mdDays);
            }
        }
        static string toText(DateTime dt)
        {
            return dt.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
