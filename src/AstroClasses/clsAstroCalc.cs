using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Xamarin.Forms;

namespace torsaTro.AstroClasses
{
    /// <summary>
    /// Central astrology class. The static fields hold the chart that is loaded at the moment
    /// (filled from Horo/getbasicval by the birth-data popups); the methods turn sidereal
    /// longitudes into chart rows, aspects and name tables.
    /// Planet index everywhere: 0 Asc, 1 Sun, 2 Moon, 3 Mars, 4 Mercury, 5 Jupiter, 6 Venus,
    /// 7 Saturn, 8 Rahu, 9 Ketu, 10 Uranus, 11 Neptune, 12 Pluto. Signs and nakshatras are 0-based.
    /// </summary>
    public class clsAstroCalc
    {
        #region chart state
        /// <summary>
        /// Raw sidereal longitudes ("ppraw"): pp[i] is planet i-1 for i = 1..13 (pp[1] Asc,
        /// pp[3] Moon); pp[0] is not a planet. Null while no chart is loaded.
        /// </summary>
        public static double[] pp;
        /// <summary>
        /// House cusps ("ppF2"): with 13 or more entries ppF2[h] is house h (1..12), like pp;
        /// with 12 entries ppF2[h-1] is house h.
        /// </summary>
        public static double[] ppF2;
        public static int[,] varga;
        public static List<Dictionary<string, string>> lagnachart;
        public static List<Dictionary<string, string>> lstPP;
        public static torsatro currentBirthdta;
        public static int Tithi;
        public static string TithiName;
        /// <summary>
        /// Charts of the SBC chart list; nothing fills it yet, so it starts empty.
        /// </summary>
        public static List<clsChartItem> dtItems = new List<clsChartItem>();
        public static HousePositionLong HousePositionLongData = new HousePositionLong();
        #endregion

        #region name tables
        public static string[] planetLongEng = { "Ascendant", "Sun", "Moon", "Mars", "Mercury", "Jupiter", "Venus", "Saturn", "Rahu", "Ketu", "Uranus", "Neptune", "Pluto" };
        public static string[] planetShortEng = { "Asc", "Sun", "Moo", "Mar", "Mer", "Jup", "Ven", "Sat", "Rah", "Ket", "Ura", "Nep", "Plu" };
        public static string[] planetLongHin = { "लग्न", "सूर्य", "चन्द्र", "मंगल", "बुध", "गुरु", "शुक्र", "शनि", "राहु", "केतु", "यूरेनस", "नेप्च्यून", "प्लूटो" };
        public static string[] planetShortHin = { "ल", "सू", "चं", "मं", "बु", "गु", "शु", "श", "रा", "के", "यू", "ने", "प्लू" };
        public static string[] unicodePlanets = { "AC", "☉", "☽", "♂", "☿", "♃", "♀", "♄", "☊", "☋", "♅", "♆", "♇" };
        public static string[] arrHouse = { "H1", "H2", "H3", "H4", "H5", "H6", "H7", "H8", "H9", "H10", "H11", "H12" };
        /// <summary>
        /// House numbers in words, index house-1; shown through clsLanguage.
        /// </summary>
        public static string[] unitsMap = { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve" };

        static string[] rashiEng = { "Aries", "Taurus", "Gemini", "Cancer", "Leo", "Virgo", "Libra", "Scorpio", "Sagittarius", "Capricorn", "Aquarius", "Pisces" };
        static string[] rashiShortEng = { "Ari", "Tau", "Gem", "Can", "Leo", "Vir", "Lib", "Sco", "Sag", "Cap", "Aqu", "Pis" };
        static string[] rashiHin = { "मेष", "वृषभ", "मिथुन", "कर्क", "सिंह", "कन्या", "तुला", "वृश्चिक", "धनु", "मकर", "कुंभ", "मीन" };
        static string[] nakEng = { "Ashwini", "Bharani", "Krittika", "Rohini", "Mrigashira", "Ardra", "Punarvasu", "Pushya", "Ashlesha", "Magha", "P.Phalguni", "U.Phalguni", "Hasta", "Chitra", "Swati", "Vishakha", "Anuradha", "Jyeshtha", "Mula", "P.Ashadha", "U.Ashadha", "Shravana", "Dhanishta", "Shatabhisha", "P.Bhadrapada", "U.Bhadrapada", "Revati" };
        static string[] nakFullEng = { "Ashwini", "Bharani", "Krittika", "Rohini", "Mrigashira", "Ardra", "Punarvasu", "Pushya", "Ashlesha", "Magha", "Purva Phalguni", "Uttara Phalguni", "Hasta", "Chitra", "Swati", "Vishakha", "Anuradha", "Jyeshtha", "Mula", "Purva Ashadha", "Uttara Ashadha", "Shravana", "Dhanishta", "Shatabhisha", "Purva Bhadrapada", "Uttara Bhadrapada", "Revati" };
        static string[] nakHin = { "अश्विनी", "भरणी", "कृत्तिका", "रोहिणी", "मृगशिरा", "आर्द्रा", "पुनर्वसु", "पुष्य", "आश्लेषा", "मघा", "पूर्वा फाल्गुनी", "उत्तरा फाल्गुनी", "हस्त", "चित्रा", "स्वाती", "विशाखा", "अनुराधा", "ज्येष्ठा", "मूल", "पूर्वाषाढ़ा", "उत्तराषाढ़ा", "श्रवण", "धनिष्ठा", "शतभिषा", "पूर्वा भाद्रपद", "उत्तरा भाद्रपद", "रेवती" };
        #endregion

        #region astronomical tables
        public const double NakLength = 360.0 / 27.0;
        /// <summary>
        /// Vimshottari order by dasha index: Ketu, Venus, Sun, Moon, Mars, Rahu, Jupiter, Saturn,
        /// Mercury, as planet numbers, with the years of each period.
        /// </summary>
        public static readonly int[] VimPlanets = { 9, 6, 1, 2, 3, 8, 5, 7, 4 };
        public static readonly int[] VimYears = { 7, 20, 6, 10, 7, 18, 16, 19, 17 };
        /// <summary>
        /// Sign lords by sign 0..11 (Aries Mars ... Pisces Jupiter).
        /// </summary>
        public static readonly int[] SignLords = { 3, 6, 4, 2, 1, 4, 6, 3, 5, 7, 7, 5 };
        /// <summary>
        /// Mean daily motion in degrees by planet number (Rahu/Ketu move backwards).
        /// </summary>
        public static readonly double[] MeanMotion = { 360.9856, 0.9856, 13.1764, 0.5240, 0.9856, 0.0831, 0.9856, 0.0335, -0.0529, -0.0529, 0.0117, 0.0060, 0.0040 };
        #endregion

        #region name methods
        static string[] langNames(string[] eng, string[] hin)
        {
            // Hindi has its own table; every other language goes through the translation table,
            // which gives the English key back when it has no entry.
            if (clsAppSettings.DefaultLanguage == language.Hindi)
                return (string[])hin.Clone();
            return eng.Select(x => clsLanguage.getLanguageString(x)).ToArray();
        }
        /// <summary>
        /// Planet names by planet number (13). shortName gives the chart-cell labels: three letters,
        /// or two when the setting is VeryShort.
        /// </summary>
        public static string[] getPlanetNames(bool shortName = false)
        {
            string[] names = new string[13];
            for (int i = 0; i < 13; i++)
            {
                string name = clsGen.getPlnetLangwise(i, shortName);
                if (clsAppSettings.DefaultLanguage != language.Hindi)
                {
                    if (shortName && clsAppSettings.plShortname == ShortName.VeryShort)
                        name = name.Substring(0, 2);
                    name = clsLanguage.getLanguageString(name);
                }
                names[i] = name;
            }
            return names;
        }
        /// <summary>
        /// Full planet names by planet number (13), whatever the short-name setting.
        /// </summary>
        public static string[] getPlanetNamesFull()
        {
            return langNames(planetLongEng, planetLongHin);
        }
        public static string[] getRashiNames(bool shortName = false)
        {
            return langNames(shortName ? rashiShortEng : rashiEng, rashiHin);
        }
        public static string[] getNakNames()
        {
            return langNames(nakEng, nakHin);
        }
        /// <summary>
        /// Nakshatra names as untranslated English keys (callers translate them).
        /// </summary>
        public static string[] getNakNamesR()
        {
            return (string[])nakEng.Clone();
        }
        public static string[] getNakNamesFull()
        {
            return langNames(nakFullEng, nakHin);
        }
        /// <summary>
        /// The 28 mansions of the Sarvatobhadra chakra, Abhijit between U.Ashadha and Shravana
        /// (language keys).
        /// </summary>
        public static string[] getSBCNak()
        {
            var lst = nakEng.ToList();
            lst.Insert(21, "Abhijit");
            return lst.ToArray();
        }
        #endregion

        #region positions
        public static double norm(double lng)
        {
            lng = lng % 360.0;
            return lng < 0 ? lng + 360.0 : lng;
        }
        /// <summary>
        /// Nakshatra number 1..27 of a longitude.
        /// </summary>
        public static int GetNakNum(double longitude)
        {
            return Math.Min(26, (int)(norm(longitude) / NakLength)) + 1;
        }
        /// <summary>
        /// Nakshatra number of the Sarvatobhadra chakra. With abhijit the count is 1..28: Abhijit
        /// (22) spans 276°40' to 280°53'20", from the last pada of U.Ashadha into Shravana.
        /// Without it this is the plain 1..27 number.
        /// </summary>
        public static int GetNakNumSBC(double longitude, bool abhijit)
        {
            double lng = norm(longitude);
            int nak = GetNakNum(lng);
            if (!abhijit)
                return nak;
            double abhStart = 276.0 + 40.0 / 60.0;
            double abhEnd = 280.0 + 53.0 / 60.0 + 20.0 / 3600.0;
            if (lng < abhStart)
                return nak;
            if (lng < abhEnd)
                return 22;
            return nak + 1;
        }
        /// <summary>
        /// Pada 1..4 of a longitude within its nakshatra.
        /// </summary>
        public static int GetPad(double longitude)
        {
            return Math.Min(3, (int)((norm(longitude) % NakLength) / (NakLength / 4))) + 1;
        }
        /// <summary>
        /// "DD:MM:SS" of a longitude within its sign.
        /// </summary>
        public static string getDMS(double longitude)
        {
            double d = norm(longitude) % 30.0;
            int totalsec = (int)Math.Floor(d * 3600.0 + 0.5);
            if (totalsec >= 30 * 3600) totalsec = 30 * 3600 - 1;
            return (totalsec / 3600).ToString("00") + ":" + ((totalsec / 60) % 60).ToString("00") + ":" + (totalsec % 60).ToString("00");
        }
        /// <summary>
        /// Lords of a longitude in the KP scheme: [0] sign lord, [1] nakshatra lord, [2] sub lord,
        /// [3] sub-sub lord. Each nakshatra is split into nine subs in Vimshottari proportion,
        /// starting from its own lord; each sub is split again the same way.
        /// </summary>
        public static int[] getLords(double longitude)
        {
            double lng = norm(longitude);
            int nak = GetNakNum(lng) - 1;
            int nakLord = nak % 9;
            double pos = lng - nak * NakLength;
            int sub = nakLord;
            double span = NakLength;
            int[] lords = new int[2];
            // Two passes: the sub within the nakshatra, then the sub-sub within that sub.
            for (int level = 0; level < 2; level++)
            {
                int start = sub;
                double part = 0;
                for (int k = 0; k < 9; k++)
                {
                    sub = (start + k) % 9;
                    part = span * VimYears[sub] / 120.0;
                    if (pos < part || k == 8)
                        break;
                    pos -= part;
                }
                lords[level] = sub;
                span = part;
            }
            return new[] { SignLords[(int)(lng / 30.0) % 12], VimPlanets[nakLord], VimPlanets[lords[0]], VimPlanets[lords[1]] };
        }
        Dictionary<string, string> getPositionRow(double longitude, bool subsub)
        {
            int[] lords = getLords(longitude);
            var row = new Dictionary<string, string>
            {
                { "Degree", getDMS(longitude) },
                { "Rashi", ((int)(norm(longitude) / 30.0) % 12).ToString() },
                { "Nakshatra", (GetNakNum(longitude) - 1).ToString() },
                { "Pad", GetPad(longitude).ToString() },
                { "SignLord", lords[0].ToString() },
                { "NakshatraLord", lords[1].ToString() },
                { "SubLord", lords[2].ToString() }
            };
            if (subsub)
                row.Add("SubSubLord", lords[3].ToString());
            return row;
        }
        /// <summary>
        /// Planet-position rows for planets 0..12 from pp[1..13]: Planet (number), Degree within
        /// the sign, Rashi, Nakshatra (0-based), Pad, and SignLord/NakshatraLord/SubLord planet
        /// numbers; subsub adds SubSubLord.
        /// </summary>
        public List<Dictionary<string, string>> getpp(double[] pp, bool subsub)
        {
            var lst = new List<Dictionary<string, string>>();
            for (int i = 1; i <= 13 && i < pp.Length; i++)
            {
                var row = getPositionRow(pp[i], subsub);
                row.Add("Planet", (i - 1).ToString());
                lst.Add(row);
            }
            return lst;
        }
        static double[] getCusps(double[] ppF2)
        {
            int first = ppF2.Length > 12 ? 1 : 0;
            return Enumerable.Range(first, 12).Select(i => ppF2[i]).ToArray();
        }
        /// <summary>
        /// The same rows for the 12 house cusps (bhav madhya), house 1 first, with key House.
        /// </summary>
        public List<Dictionary<string, string>> getBhavMiddle(double[] ppF2, bool subsub)
        {
            var cusps = getCusps(ppF2);
            var lst = new List<Dictionary<string, string>>();
            for (int h = 0; h < 12; h++)
            {
                var row = getPositionRow(cusps[h], subsub);
                row.Add("House", (h + 1).ToString());
                lst.Add(row);
            }
            return lst;
        }
        #endregion

        #region aspects
        static readonly int[] aspectAngles = { 0, 60, 90, 120, 180 };
        static readonly string[] aspectNames = { "Con", "Sxt", "Sqr", "Tri", "Opp" };
        static readonly double[] aspectOrbs = { 8, 6, 7, 8, 8 };
        /// <summary>
        /// The aspect between two longitudes as "name orb°\n&lt;angle&gt;", or "" when none is within
        /// its orb. The second line is the aspect angle, the code for getaspectColor.
        /// </summary>
        static string aspectCell(double l1, double l2)
        {
            double sep = Math.Abs(norm(l1 - l2));
            if (sep > 180) sep = 360 - sep;
            for (int a = 0; a < aspectAngles.Length; a++)
            {
                double orb = Math.Abs(sep - aspectAngles[a]);
                if (orb <= aspectOrbs[a])
                    return clsLanguage.getLanguageString(aspectNames[a]) + " " + ((int)Math.Round(orb)).ToString() + "°\n" + aspectAngles[a].ToString();
            }
            return "";
        }
        /// <summary>
        /// Aspects between planets 0..12 (pp[1..13]); symmetric, the diagonal is empty.
        /// </summary>
        public string[,] GetAspect(double[] pp)
        {
            string[,] res = new string[13, 13];
            for (int i = 0; i < 13; i++)
                for (int j = 0; j < 13; j++)
                    res[i, j] = (i == j) ? "" : aspectCell(pp[i + 1], pp[j + 1]);
            return res;
        }
        /// <summary>
        /// Aspects of planets 0..12 to the 12 house cusps, indexed [house, planet].
        /// </summary>
        public string[,] GetHouseAspect(double[] pp, double[] ppF2)
        {
            var cusps = getCusps(ppF2);
            string[,] res = new string[12, 13];
            for (int h = 0; h < 12; h++)
                for (int p = 0; p < 13; p++)
                    res[h, p] = aspectCell(cusps[h], pp[p + 1]);
            return res;
        }
        /// <summary>
        /// Cell colour by aspect angle: conjunction yellow, sextile and trine (easy) green/blue,
        /// square and opposition (hard) red shades.
        /// </summary>
        public static Color getaspectColor(int aspectCode)
        {
            switch (aspectCode)
            {
                case 0: return Color.LightYellow;
                case 60: return Color.LightGreen;
                case 90: return Color.LightPink;
                case 120: return Color.LightBlue;
                case 180: return Color.LightSalmon;
                default: return Color.White;
            }
        }
        #endregion

        #region Sarvatobhadra chakra
        /// <summary>
        /// Vedha type of a planet from two positions one day apart: 0 all three vedhas (Asc, Sun,
        /// Moon, Rahu, Ketu), 1 front (mean motion), 2 right (retrograde), 3 left (fast, above its
        /// mean daily motion).
        /// </summary>
        public static int getVType(double pos1, double pos2, double[] pp, int plNo)
        {
            if (plNo <= 2 || plNo == 8 || plNo == 9)
                return 0;
            double motion = norm(pos2 - pos1);
            if (motion > 180) motion -= 360;
            if (motion < 0)
                return 2;
            if (motion > MeanMotion[plNo])
                return 3;
            return 1;
        }
        /// <summary>
        /// Cell (row, col) of SBC mansion 1..28 on the ring of the 9x9 chakra: Krittika..Ashlesha
        /// on row 0, Magha..Vishakha on column 8, Anuradha..Shravana on row 8 (right to left),
        /// Dhanishta..Bharani on column 0 (bottom to top).
        /// </summary>
        static int[] sbcCell(int nak)
        {
            int k = (nak - 3 + 28) % 28;
            if (k < 7) return new[] { 0, k + 1 };
            if (k < 14) return new[] { k - 6, 8 };
            if (k < 21) return new[] { 8, 7 - (k - 14) };
            return new[] { 7 - (k - 21), 0 };
        }
        static int sbcNak(int row, int col)
        {
            for (int n = 1; n <= 28; n++)
            {
                var c = sbcCell(n);
                if (c[0] == row && c[1] == col) return n;
            }
            return 0;
        }
        /// <summary>
        /// Mansions hit by the vedha of a planet in mansion nak: front is the mansion straight
        /// across the chakra, left and right the ends of the two diagonals (right runs back
        /// through the mansion order, left forward). abhijit: nak and the result use the 28
        /// numbering, otherwise 1..27; allVedha gives all three whatever the type.
        /// </summary>
        public static int[] getVedNak(int nak, int vedtype, int plNo, bool abhijit, bool allVedha)
        {
            int n = abhijit ? nak : (nak >= 22 ? nak + 1 : nak);
            var c = sbcCell(n);
            int r = c[0], col = c[1];
            int[] front, forward, back;
            if (r == 0) { front = new[] { 8, col }; forward = new[] { 8 - col, 8 }; back = new[] { col, 0 }; }
            else if (col == 8) { front = new[] { r, 0 }; forward = new[] { 8, r }; back = new[] { 0, 8 - r }; }
            else if (r == 8) { front = new[] { 0, col }; forward = new[] { 8 - col, 0 }; back = new[] { col, 8 }; }
            else { front = new[] { r, 8 }; forward = new[] { 0, r }; back = new[] { 8, 8 - r }; }
            var cells = new List<int[]>();
            if (allVedha || vedtype == 0 || vedtype == 1) cells.Add(front);
            if (allVedha || vedtype == 0 || vedtype == 2) cells.Add(back);
            if (allVedha || vedtype == 0 || vedtype == 3) cells.Add(forward);
            var res = cells.Select(x => sbcNak(x[0], x[1])).ToList();
            if (!abhijit)
                res = res.Select(x => x > 22 ? x - 1 : (x == 22 ? 21 : x)).Distinct().ToList();
            return res.ToArray();
        }
        /// <summary>
        /// House 1..12 of a chart row: its House key, else counted from the ascendant's sign;
        /// rotate turns the chart so that house rotate+1 becomes the first.
        /// </summary>
        public static int getHouseNo(Dictionary<string, string> row, List<Dictionary<string, string>> chart, int rotate)
        {
            int house;
            if (row.ContainsKey("House"))
                house = Convert.ToInt32(row["House"]);
            else
            {
                var asc = chart.FirstOrDefault(x => getPlanetNo(x) == 0);
                house = ((Convert.ToInt32(row["Rashi"]) - Convert.ToInt32(asc["Rashi"]) + 12) % 12) + 1;
            }
            return ((house - 1 - rotate) % 12 + 12) % 12 + 1;
        }
        /// <summary>
        /// Planet number of a chart row (lagna-chart rows key it "Planets", position rows "Planet").
        /// </summary>
        public static int getPlanetNo(Dictionary<string, string> row)
        {
            return Convert.ToInt32(row.ContainsKey("Planets") ? row["Planets"] : row["Planet"]);
        }
        /// <summary>
        /// Houses counted from a planet that it aspects (Vedic drishti): all the 7th; Mars also
        /// 4th and 8th, Jupiter, Rahu and Ketu 5th and 9th, Saturn 3rd and 10th. The Ascendant
        /// aspects nothing.
        /// </summary>
        public static int[] getDrishtiCounts(int plNo)
        {
            switch (plNo)
            {
                case 0: return new int[] { };
                case 3: return new[] { 4, 7, 8 };
                case 5:
                case 8:
                case 9: return new[] { 5, 7, 9 };
                case 7: return new[] { 3, 7, 10 };
                default: return new[] { 7 };
            }
        }
        /// <summary>
        /// Houses 1..12 aspected by planet plNo in the chart.
        /// </summary>
        public static int[] getDrishtiHouse(string plNo, List<Dictionary<string, string>> chart, int rotate)
        {
            int pl = Convert.ToInt32(plNo);
            var row = chart.FirstOrDefault(x => getPlanetNo(x) == pl);
            if (row == null)
                return new int[] { };
            int house = getHouseNo(row, chart, rotate);
            return getDrishtiCounts(pl).Select(c => (house + c - 2) % 12 + 1).ToArray();
        }
        /// <summary>
        /// Planets standing in the given houses.
        /// </summary>
        public static int[] findDrishtiToPlanet(int[] houses, List<Dictionary<string, string>> chart, int rotate)
        {
            return chart.Where(x => houses.Contains(getHouseNo(x, chart, rotate))).Select(x => getPlanetNo(x)).ToArray();
        }
        /// <summary>
        /// SBC placement of chart rows (Rashi + Degree): Nakshatra 1..28 with Abhijit, Pad 1..4 and
        /// Planet (1-based).
        /// </summary>
        public static List<Dictionary<string, string>> getChartDetailsPosition(List<Dictionary<string, string>> lst)
        {
            var res = new List<Dictionary<string, string>>();
            foreach (var row in lst)
            {
                var deg = row["Degree"].Split(':').Select(x => Convert.ToDouble(x, CultureInfo.InvariantCulture)).ToArray();
                double lng = Convert.ToInt32(row["Rashi"]) * 30 + deg[0] + (deg.Length > 1 ? deg[1] / 60 : 0) + (deg.Length > 2 ? deg[2] / 3600 : 0);
                res.Add(new Dictionary<string, string>
                {
                    { "Nakshatra", GetNakNumSBC(lng, true).ToString() },
                    { "Pad", GetPad(lng).ToString() },
                    { "Planet", (getPlanetNo(row) + 1).ToString() }
                });
            }
            return res;
        }
        /// <summary>
        /// Rows of a chart list between the rows named start and end (key "name"; the whole list
        /// when they are absent), filtered by where, sorted on sorton (numerically when
        /// numericSort) in order "Asc"/"Desc", and cut to take rows.
        /// </summary>
        public static List<Dictionary<string, string>> filterDictionary(List<Dictionary<string, string>> lst, Expression<Func<Dictionary<string, string>, bool>> where, string start, string end, string order, string sorton, bool numericSort, string take)
        {
            int first = lst.FindIndex(x => x.ContainsKey("name") && x["name"] == start);
            int last = lst.FindIndex(x => x.ContainsKey("name") && x["name"] == end);
            var rows = lst.Skip(Math.Max(first, 0)).Take((last >= first && last >= 0 ? last : lst.Count - 1) - Math.Max(first, 0) + 1);
            rows = rows.Where(where.Compile());
            Func<Dictionary<string, string>, object> key = x => numericSort ? (object)Convert.ToDouble(x[sorton], CultureInfo.InvariantCulture) : x[sorton];
            rows = order == "Desc" ? rows.OrderByDescending(key) : rows.OrderBy(key);
            return rows.Take(Convert.ToInt32(take)).ToList();
        }
        /// <summary>
        /// "sign,degree" of the ascendant from the first row's chartvalue (a longitude); with
        /// house spans the sign is the index of the span holding the value.
        /// </summary>
        public static string getASCSignAndValue(List<Dictionary<string, string>> dict, List<HousePosition> houses, string forYear)
        {
            double lng = norm(Convert.ToDouble(dict[0]["chartvalue"], CultureInfo.InvariantCulture));
            int sign = (int)(lng / 30.0);
            double start = sign * 30.0;
            int idx = houses.FindIndex(x => lng >= x.StartHouse && lng < x.EndHouse);
            if (idx >= 0)
            {
                sign = idx;
                start = houses[idx].StartHouse;
            }
            return sign.ToString() + "," + (lng - start).ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Longitudes from the "[a,b,...]" text of clsNakshatra.ConvertSBCtoCordinates.
        /// </summary>
        public static double[] assignPP(string str)
        {
            return JsonConvert.DeserializeObject<double[]>(str);
        }
        /// <summary>
        /// The positions one day later by mean daily motion (the second set getVType compares).
        /// </summary>
        public static double[] getPlanetCorrection(double[] pp)
        {
            return pp.Select((x, i) => norm(x + MeanMotion[Math.Min(i, 12)])).ToArray();
        }
        #endregion
    }
    /// <summary>
    /// One chart of the SBC chart list: its name, its rows (keys "name", "chartvalue") and its
    /// result text.
    /// </summary>
    public class clsChartItem
    {
        public string chartName { get; set; }
        public List<Dictionary<string, string>> ChartData { get; set; }
        public string result { get; set; }
    }
}
