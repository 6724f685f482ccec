// Stand-in for the app's backend servers: name tables, the birth data read from the app's
// bodies, the computed chart and the row shapes the app parses (lagnachartdetailed, getpp).
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace torsaTro.Server
{
    static class Names
    {
        public static readonly string[] Planet = { "Ascendant", "Sun", "Moon", "Mars", "Mercury", "Jupiter", "Venus", "Saturn", "Rahu", "Ketu", "Uranus", "Neptune", "Pluto" };
        public static readonly string[] PlanetShort = { "Asc", "Su", "Mo", "Ma", "Me", "Ju", "Ve", "Sa", "Ra", "Ke", "Ur", "Ne", "Pl" };
        public static readonly string[] Sign = { "Aries", "Taurus", "Gemini", "Cancer", "Leo", "Virgo", "Libra", "Scorpio", "Sagittarius", "Capricorn", "Aquarius", "Pisces" };
        public static readonly int[] SignLord = { 3, 6, 4, 2, 1, 4, 6, 3, 5, 7, 7, 5 };
        public static readonly string[] Nak =
        {
            "Ashwini", "Bharani", "Krittika", "Rohini", "Mrigashira", "Ardra", "Punarvasu", "Pushya", "Ashlesha",
            "Magha", "Purva Phalguni", "Uttara Phalguni", "Hasta", "Chitra", "Swati", "Vishakha", "Anuradha", "Jyeshtha",
            "Mula", "Purva Ashadha", "Uttara Ashadha", "Shravana", "Dhanishta", "Shatabhisha", "Purva Bhadrapada", "Uttara Bhadrapada", "Revati",
        };
        /// <summary>Vimshottari order (Ketu, Venus, Sun, Moon, Mars, Rahu, Jupiter, Saturn,
        /// Mercury) as planet indexes, and the years of each.</summary>
        public static readonly int[] DashaSeq = { 9, 6, 1, 2, 3, 8, 5, 7, 4 };
        public static readonly int[] DashaYears = { 7, 20, 6, 10, 7, 18, 16, 19, 17 };
        public static readonly string[] Tithi =
        {
            "Pratipada", "Dwitiya", "Tritiya", "Chaturthi", "Panchami", "Shashthi", "Saptami", "Ashtami", "Navami", "Dashami",
            "Ekadashi", "Dwadashi", "Trayodashi", "Chaturdashi", "Purnima",
        };
        public static readonly string[] Yoga =
        {
            "Vishkambha", "Priti", "Ayushman", "Saubhagya", "Shobhana", "Atiganda", "Sukarma", "Dhriti", "Shula", "Ganda",
            "Vriddhi", "Dhruva", "Vyaghata", "Harshana", "Vajra", "Siddhi", "Vyatipata", "Variyana", "Parigha", "Shiva",
            "Siddha", "Sadhya", "Shubha", "Shukla", "Brahma", "Indra", "Vaidhriti",
        };
        public static readonly string[] KaranaMoving = { "Bava", "Balava", "Kaulava", "Taitila", "Garaja", "Vanija", "Vishti" };
        public static readonly string[] Weekday = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
        public static readonly int[] WeekdayLord = { 1, 2, 3, 4, 5, 6, 7 };
        public static readonly string[] LunarMonth = { "Chaitra", "Vaishakha", "Jyeshtha", "Ashadha", "Shravana", "Bhadrapada", "Ashwin", "Kartika", "Margashirsha", "Pausha", "Magha", "Phalguna" };
        public static readonly int[] Exalted = { -1, 0, 1, 9, 5, 3, 11, 6, 1, 7, -1, -1, -1 };
        public static readonly string[] Syllable =
        {
            "Chu","Che","Cho","La", "Li","Lu","Le","Lo", "A","I","U","E", "O","Va","Vi","Vu", "Ve","Vo","Ka","Ki",
            "Ku","Gha","Na","Chha", "Ke","Ko","Ha","Hi", "Hu","He","Ho","Da", "Di","Du","De","Do", "Ma","Mi","Mu","Me",
            "Mo","Ta","Ti","Tu", "Te","To","Pa","Pi", "Pu","Sha","Na","Tha", "Pe","Po","Ra","Ri", "Ru","Re","Ro","Ta",
            "Ti","Tu","Te","To", "Na","Ni","Nu","Ne", "No","Ya","Yi","Yu", "Ye","Yo","Bha","Bhi", "Bhu","Dha","Pha","Dha",
            "Bhe","Bho","Ja","Ji", "Ju","Je","Jo","Gha", "Ga","Gi","Gu","Ge", "Go","Sa","Si","Su", "Se","So","Da","Di",
            "Du","Tha","Jha","Na", "De","Do","Cha","Chi",
        };
        public static readonly string[] Ordinal = { "", "1st", "2nd", "3rd", "4th", "5th", "6th", "7th", "8th", "9th", "10th", "11th", "12th" };

        public static string Dms(double deg)
        {
            deg = Math.Max(0, deg);
            int d = (int)deg; double mf = (deg - d) * 60; int m = (int)mf; int s = (int)Math.Round((mf - m) * 60);
            if (s == 60) { s = 0; m++; }
            if (m == 60) { m = 0; d++; }
            return d.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");
        }

        public static string TithiName(int tithi) => tithi == 30 ? "Amavasya" : Tithi[(tithi - 1) % 15];

        public static string Karana(int half) // 1..60
        {
            if (half == 1) return "Kimstughna";
            if (half >= 58) return new[] { "Shakuni", "Chatushpada", "Naga" }[half - 58];
            return KaranaMoving[(half - 2) % 7];
        }
    }

    /// <summary>Birth (or transit) data read from an app body: torsatro, bdshort, or the M/F
    /// halves of clsTorsatroMM. Latitude "28.40N" and longitude "77.13E" are degrees.minutes;
    /// TimeZone "5.30" is hours.minutes.</summary>
    sealed class BirthInput
    {
        public string Name = "", Gender = "", Place = "", City = "", Country = "";
        public DateTime Local;
        public double Lat = 28 + 40 / 60.0, Lon = 77 + 13 / 60.0, Zone = 5.5, War;
        public int Ayan = 256;
        public bool TrueNode;
        public bool HasDate;

        public double Jd => Ephemeris.JdLocal(Local, Zone, War);

        /// <summary>prefix "" for birth fields, "Transit" for transit fields, "M"/"F" for
        /// clsTorsatroMM.</summary>
        public static BirthInput From(JObject o, string prefix = "")
        {
            o ??= new JObject();
            var b = new BirthInput();
            bool transit = prefix == "Transit";
            string F(string key) => o.S(prefix + key);
            b.Name = (transit ? o.S("Name") : F("Name")) ?? "";
            b.Gender = o.S(prefix == "M" || prefix == "F" ? prefix + "gender" : "gender") ?? (prefix == "M" ? "Male" : prefix == "F" ? "Female" : "");
            b.Place = (transit ? o.S("TransitPlace") : F("Place")) ?? "";
            b.City = F("City") ?? "";
            b.Country = F("Country") ?? "";
            int y = Int(F("Year")), mo = Int(F("Month")), d = Int(F("Date"));
            int h = Int(F("Hour")), mi = Int(F("Minutes")), s = Int(F("Seconds"));
            var now = Store.Now();
            if (y >= 1 && y <= 9998 && mo >= 1 && mo <= 12 && d >= 1 && d <= DateTime.DaysInMonth(y, mo))
            {
                b.Local = new DateTime(y, mo, d).AddHours(Clamp(h, 0, 23)).AddMinutes(Clamp(mi, 0, 59)).AddSeconds(Clamp(s, 0, 59));
                b.HasDate = true;
            }
            else b.Local = now;
            string lat = F("Lattitude") ?? F("Latitude"), lon = F("Longitude"), tz = F("TimeZone");
            if (!string.IsNullOrWhiteSpace(lat)) b.Lat = Coord(lat, 'S');
            if (!string.IsNullOrWhiteSpace(lon)) b.Lon = Coord(lon, 'W');
            if (!string.IsNullOrWhiteSpace(tz)) b.Zone = ZoneHours(tz);
            string ws = transit ? o.S("tWartimeSign") : F("WartimeSign");
            double wh = Int(transit ? o.S("tWarTimeHour") : F("WarTimeHour")), wm = Int(transit ? o.S("tWarTimeMin") : F("WarTimeMin"));
            b.War = (wh + wm / 60.0) * (ws == "-" ? -1 : 1);
            string ay = o.S(prefix == "M" || prefix == "F" ? prefix + "ayanmasa" : "ayanmasa");
            b.Ayan = AyanCode(ay);
            b.TrueNode = o.B(prefix == "M" || prefix == "F" ? prefix + "truerahuketu" : "truerahuketu");
            return b;
        }

        /// <summary>The transit data of a torsatro body; missing transit time or place falls back
        /// to now and to the birth place.</summary>
        public static BirthInput Transit(JObject o)
        {
            var birth = From(o);
            var t = From(o, "Transit");
            if (string.IsNullOrWhiteSpace(o.S("TransitLattitude"))) { t.Lat = birth.Lat; t.Lon = birth.Lon; }
            if (string.IsNullOrWhiteSpace(o.S("TransitTimeZone"))) t.Zone = birth.Zone;
            t.Ayan = birth.Ayan; t.TrueNode = birth.TrueNode; t.Name = birth.Name;
            return t;
        }

        public static int Int(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return 0;
            return int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v
                 : double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var dv) ? (int)dv : 0;
        }

        static int Clamp(int v, int lo, int hi) => Math.Max(lo, Math.Min(hi, v));

        /// <summary>"28.40N" = 28°40' north; "77.13E"; "-28.40" also accepted.</summary>
        public static double Coord(string s, char negative)
        {
            s = s.Trim().ToUpperInvariant();
            double sign = 1;
            if (s.EndsWith(negative.ToString()) || s.StartsWith("-")) sign = -1;
            s = s.Trim('N', 'S', 'E', 'W', '-', '+', ' ');
            return sign * DegMin(s);
        }

        /// <summary>"5.30" = 5h30m; "-5.00"; "5.5" (one decimal digit) = 5.5 hours.</summary>
        public static double ZoneHours(string s)
        {
            s = s.Trim();
            double sign = s.StartsWith("-") ? -1 : 1;
            return sign * DegMin(s.TrimStart('-', '+'));
        }

        static double DegMin(string s)
        {
            s = s.Replace(':', '.');
            int dot = s.IndexOf('.');
            if (dot < 0) return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var w) ? w : 0;
            string whole = s.Substring(0, dot), frac = s.Substring(dot + 1);
            double deg = double.TryParse(whole, NumberStyles.Float, CultureInfo.InvariantCulture, out var dd) ? dd : 0;
            if (frac.Length == 2 && int.TryParse(frac, out var mins) && mins < 60) return deg + mins / 60.0;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var all) ? all : deg;
        }

        static int AyanCode(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return 256;
            if (int.TryParse(s, out var v) && v >= 256 && v <= 263) return v;
            s = s.ToLowerInvariant();
            if (s.Contains("raman")) return 257;
            if (s.Contains("kp2")) return 259;
            if (s.Contains("kp")) return 258;
            if (s.Contains("sayan")) return 260;
            if (s.Contains("sanatan")) return 261;
            if (s.Contains("manu")) return 262;
            if (s.Contains("sps")) return 263;
            return 256;
        }

        public string DateText => Local.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
    }

    /// <summary>A computed chart: sidereal longitudes by planet index (0 = ascendant), daily
    /// motion, house cusps.</summary>
    sealed class Chart
    {
        public BirthInput In;
        public double Jd, Ayan;
        public double[] Lon = new double[13];
        public double[] Speed = new double[13];
        public double[] Cusp = new double[13]; // [1..12]

        public static Chart Of(BirthInput b) => At(b, b.Jd);

        public static Chart At(BirthInput b, double jd)
        {
            var c = new Chart { In = b, Jd = jd, Ayan = Ephemeris.Ayanamsa(jd, b.Ayan) };
            var t0 = Ephemeris.Tropical(jd, b.TrueNode);
            var t1 = Ephemeris.Tropical(jd + 1, b.TrueNode);
            for (int i = 1; i < 13; i++)
            {
                c.Lon[i] = Ephemeris.Norm(t0[i] - c.Ayan);
                c.Speed[i] = Ephemeris.Diff(t1[i], t0[i]);
            }
            double asc = Ephemeris.Ascendant(jd, b.Lat, b.Lon), mc = Ephemeris.Midheaven(jd, b.Lon);
            c.Lon[0] = Ephemeris.Norm(asc - c.Ayan);
            c.Speed[0] = 360;
            // Porphyry: each quadrant between the angles split in three.
            double[] ang = { asc, Ephemeris.Norm(mc + 180), Ephemeris.Norm(asc + 180), mc };
            for (int q = 0; q < 4; q++)
            {
                double a = ang[q], span = Ephemeris.Norm(ang[(q + 1) % 4] - a);
                for (int k = 0; k < 3; k++) c.Cusp[q * 3 + k + 1] = Ephemeris.Norm(a + span * k / 3 - c.Ayan);
            }
            return c;
        }

        public int Sign(int p) => (int)(Lon[p] / 30) % 12;
        public int AscSign => Sign(0);
        public int House(int p) => (Sign(p) - AscSign + 12) % 12 + 1;
        public bool Retro(int p) => p >= 3 && p != 8 && p != 9 && Speed[p] < 0;
        public int NakOf(int p) => Astro.Nak(Lon[p]);

        /// <summary>The app's pp: [0] = ayanamsa, [i] = planet i-1 for i = 1..13.</summary>
        public double[] PP()
        {
            var pp = new double[14];
            pp[0] = Math.Round(Ayan, 6);
            for (int i = 0; i < 13; i++) pp[i + 1] = Math.Round(Lon[i], 6);
            return pp;
        }

        /// <summary>The app's ppF2: [0] = ayanamsa, [1..12] = sidereal cusps of houses 1-12.</summary>
        public double[] PPF2()
        {
            var f = new double[13];
            f[0] = Math.Round(Ayan, 6);
            for (int i = 1; i <= 12; i++) f[i] = Math.Round(Cusp[i], 6);
            return f;
        }

        /// <summary>lagnachartdetailed: one row per body 0..12 (Asc, Sun ... Pluto).</summary>
        public List<Dictionary<string, string>> LagnaChart()
        {
            var rows = new List<Dictionary<string, string>>();
            for (int p = 0; p < 13; p++)
            {
                var row = Astro.PointRow(Lon[p]);
                row["Planets"] = p.ToString();
                row["House"] = House(p).ToString();
                row["Retrograde"] = Retro(p) ? "R" : "";
                rows.Add(row);
            }
            return rows;
        }
    }
}
