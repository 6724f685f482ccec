// Stand-in for the app's backend servers: chart routes (basic values, transit page, SBC,
// maitri, aspects, planet tables, daily lagna), panchang, hora, avakhada and muhurta, all
// computed from the posted birth data with the shared ephemeris.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace torsaTro.Server
{
    static class Astro
    {
        /// <summary>
        /// One nakshatra spans 13°20' (13.3333°), and one pada spans a quarter of that, 3°20'.
        /// </summary>
        public const double NakLen = 360.0 / 27;

        public static void Register(StandInServer srv)
        {
            srv.Add("Horo/getbasicval", r => Reply.Json(BasicValues(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("horo/getBasicValues", r => Reply.Json(BasicValues(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("Horo/getTransitPage", r => Reply.Json(TransitPage(r.Obj)));
            srv.Add("Horo/getSBC", r => Reply.Json(Sbc(r.Obj)));
            srv.Add("Horo/getMaitri", r => Reply.Json(Maitri(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("Horo/getAspects", r => Reply.Json(Aspects(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("horo/getPP", r => Reply.Json(PlanetTable(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("Horo/getpp", r => Reply.Json(PlanetTable(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("Horo/getppPage", r => Reply.Json(Chart.Of(BirthInput.From(r.Obj)).LagnaChart()));
            srv.Add("Horo/getchart", r => Reply.Json(Chart.Of(BirthInput.From(r.Obj)).LagnaChart()));
            srv.Add("Horo/getDailyLagnaRashi", r => Reply.Json(DailyLagna(r)));
            srv.Add("panchang/getPanchangDetails", r => Reply.Json(Panchang(BirthInput.From(r.Obj))));
            srv.Add("panchang/hora", r => Reply.Json(Hora(BirthInput.From(r.Obj))));
            srv.Add("AvakhdaChakra/getAvakhda", r => Reply.Json(Avakhada(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("Muhurta/amratsiddhi", r => Reply.Json(Muhurta(BirthInput.From(r.Obj), AmritYog, VishYog)));
            srv.Add("Muhurta/hinduparv", r => Reply.Json(HinduParv(BirthInput.From(r.Obj))));
            // pgSarvarthSiddhiYog reads one flat list of periods.
            srv.Add("Muhurta/sarvarthsiddhi", r => Reply.Json(Muhurta(BirthInput.From(r.Obj), SarvarthYog, null)[0]));
        }

        // ---------------------------------------------------------------- shared pieces

        public static int Nak(double lon) => (int)(Ephemeris.Norm(lon) / NakLen) % 27;
        /// <summary>
        /// Example: lon 25 lies 11.667° into nakshatra 1, and 11.667 / 3.333 = 3.5 gives pad 4. The
        /// trailing % 4 keeps a rounding result of 4 inside 1..4.
        /// </summary>
        public static int Pad(double lon) => (int)((Ephemeris.Norm(lon) % NakLen) / (NakLen / 4)) % 4 + 1;

        /// <summary>KP lords: level 1 = nakshatra lord, 2 = sub lord, 3 = sub-sub lord.</summary>
        public static int Lord(double lon, int level)
        {
            // Normalising first keeps off inside 0..NakLen.
            lon = Ephemeris.Norm(lon);
            int nak = Nak(lon);
            int idx = nak % 9;
            double off = lon - nak * NakLen, len = NakLen;
            // Each level splits the current span into nine parts in Vimshottari proportion
            // (DashaYears / 120), starting from the current lord. At off = 0 every level returns
            // the nakshatra lord again.
            for (int l = 1; l < level; l++)
            {
                for (int k = 0; k < 9; k++)
                {
                    int j = (idx + k) % 9;
                    double span = len * Names.DashaYears[j] / 120.0;
                    // k == 8 takes whatever rounding leaves past the eighth part, so a lord is
                    // always chosen.
                    if (off < span || k == 8) { idx = j; len = span; break; }
                    off -= span;
                }
            }
            return Names.DashaSeq[idx];
        }

        /// <summary>The per-point keys of lagnachartdetailed and getpp rows (indexes as text).</summary>
        public static Dictionary<string, string> PointRow(double lon)
        {
            // Rashi is 0-based here, while BasicValues rows are 1-based. SignLord and RL carry the
            // same value.
            int sign = (int)(Ephemeris.Norm(lon) / 30) % 12;
            return new Dictionary<string, string>
            {
                ["Rashi"] = sign.ToString(),
                ["Degree"] = Names.Dms(Ephemeris.Norm(lon) - sign * 30),
                ["Nakshatra"] = Nak(lon).ToString(),
                ["Pad"] = Pad(lon).ToString(),
                ["SignLord"] = Names.SignLord[sign].ToString(),
                ["RL"] = Names.SignLord[sign].ToString(),
                ["NakshatraLord"] = Lord(lon, 1).ToString(),
                ["SubLord"] = Lord(lon, 2).ToString(),
                ["SubSubLord"] = Lord(lon, 3).ToString(),
                ["Longitude"] = Ephemeris.Norm(lon).ToString("0.0000", CultureInfo.InvariantCulture),
            };
        }

        public static int TithiAt(double jd)
        {
            // The tropical Moon minus Sun elongation equals the sidereal one because the ayanamsa
            // cancels. Tithi runs 1..30 at 12° each, so an elongation of 100° gives 9.
            var t = Ephemeris.Tropical(jd, false);
            return (int)(Ephemeris.Norm(t[2] - t[1]) / 12) + 1;
        }

        static int KaranaAt(double jd)
        {
            // Karana is counted in 6° steps, giving 1..60.
            var t = Ephemeris.Tropical(jd, false);
            return (int)(Ephemeris.Norm(t[2] - t[1]) / 6) + 1;
        }

        static int YogaAt(double jd, int ayan)
        {
            var t = Ephemeris.Tropical(jd, false);
            // Both sidereal longitudes are summed, so the ayanamsa is subtracted twice. The result
            // is 0..26.
            double a = Ephemeris.Ayanamsa(jd, ayan);
            return (int)(Ephemeris.Norm(t[1] + t[2] - 2 * a) / NakLen) % 27;
        }

        static int MoonNakAt(double jd, int ayan) => Nak(Ephemeris.Tropical(jd, false)[2] - Ephemeris.Ayanamsa(jd, ayan));

        /// <summary>First Julian day after jd where f changes value (30-minute steps, then
        /// bisection to a second).</summary>
        public static double NextChange(double jd, Func<double, int> f, double maxDays = 3)
        {
            // The coarse step is 1/48 day (30 minutes). Twenty halvings bring the bracket below
            // 0.002 s. A value that changes and returns within one step is not seen.
            int v0 = f(jd);
            double a = jd, b = jd;
            for (double step = 1 / 48.0; b - jd < maxDays;)
            {
                b = a + step;
                if (f(b) != v0) break;
                a = b;
            }
            // If f never changes within maxDays, the result is the last probe, at about jd +
            // maxDays.
            for (int i = 0; i < 20; i++)
            {
                double m = (a + b) / 2;
                if (f(m) == v0) a = m; else b = m;
            }
            // b always lies on the changed side of the bracket.
            return b;
        }

        /// <summary>Day of the week counted from sunrise (a time before sunrise belongs to the
        /// previous day), 0 = Sunday.</summary>
        public static int VedicWeekday(BirthInput b)
        {
            // Sunrise is taken for the local calendar date. A birth before it counts as the
            // previous weekday.
            Ephemeris.SunRiseSet(b.Local.Date, b.Lat, b.Lon, b.Zone, out var rise, out _);
            var day = b.Local < rise ? b.Local.Date.AddDays(-1) : b.Local.Date;
            return (int)day.DayOfWeek;
        }

        /// <summary>
        /// Invariant culture keeps the separators fixed whatever the machine's locale.
        /// </summary>
        public static string Fmt(DateTime d) => d.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>Divisional sign (0..11) of a longitude for varga n.</summary>
        public static int Varga(double lon, int n)
        {
            lon = Ephemeris.Norm(lon);
            int sign = (int)(lon / 30); double deg = lon - sign * 30;
            // Sign indexes are 0-based, so index 0 is the first, odd sign.
            bool odd = sign % 2 == 0;
            switch (n)
            {
                case 1: return sign;
                // Only sign 3 or sign 4 is returned.
                case 2: return (deg < 15) == odd ? 4 : 3;
                // Example: 25° gives (int)(25 / 10) = 2, so the result is sign + 8.
                case 3: return (sign + 4 * (int)(deg / 10)) % 12;
                case 4: return (sign + 3 * (int)(deg / 7.5)) % 12;
                // Even signs count from the seventh sign (sign + 6). D10 likewise counts from sign
                // + 8.
                case 7: return ((odd ? sign : sign + 6) + (int)(deg / (30.0 / 7))) % 12;
                case 10: return ((odd ? sign : sign + 8) + (int)(deg / 3)) % 12;
                case 12: return (sign + (int)(deg / 2.5)) % 12;
                case 30:
                    if (odd) return deg < 5 ? 0 : deg < 10 ? 10 : deg < 18 ? 8 : deg < 25 ? 2 : 6;
                    return deg < 5 ? 1 : deg < 12 ? 5 : deg < 20 ? 11 : deg < 25 ? 9 : 7;
                // D9, D16, D20, D24, D27, D40, D45 and D60 use equal parts counted from 0°.
                // Example for D9: lon 45 gives 45 * 9 / 30 = 13.5, and 13 % 12 = 1.
                default: return (int)(lon * n / 30) % 12;
            }
        }

        /// <summary>
        /// The order sets the columns of VargaTable, so changing it changes the reply layout.
        /// </summary>
        public static readonly int[] VargaList = { 1, 2, 3, 4, 7, 9, 10, 12, 16, 20, 24, 27, 30, 40, 45, 60 };

        /// <summary>varga: int[13, 16], row = planet 0..12, column = D1, D2, D3, D4, D7, D9, D10,
        /// D12, D16, D20, D24, D27, D30, D40, D45, D60, value = sign 0..11.</summary>
        public static int[,] VargaTable(Chart c)
        {
            var v = new int[13, VargaList.Length];
            for (int p = 0; p < 13; p++)
                for (int k = 0; k < VargaList.Length; k++) v[p, k] = Varga(c.Lon[p], VargaList[k]);
            return v;
        }

        /// <summary>Vimshottari periods: level 1 maha dashas from birth for 120 years; each entry
        /// is (planet path, start, end).</summary>
        public static List<(int[] path, DateTime start, DateTime end)> Vimshottari(Chart c, int levels)
        {
            // Lon[2] is used here without Norm, so it must already lie in 0..360.
            double moon = c.Lon[2];
            int nak = Nak(moon), idx = nak % 9;
            double frac = (moon - nak * NakLen) / NakLen;
            var birth = c.In.Local;
            // The first maha dasha starts before birth by the part already elapsed. Example: frac
            // 0.25 of a 20-year dasha puts its start 5 years before birth. Years are converted at
            // 365.25 days.
            var start = birth.AddDays(-frac * Names.DashaYears[idx] * 365.25);
            var list = new List<(int[], DateTime, DateTime)>();
            void Sub(int[] path, int first, DateTime s, double years, int level)
            {
                for (int k = 0; k < 9; k++)
                {
                    // Each sub-sequence starts with its parent's lord, and the path grows by one
                    // lord per level. levels = 1 gives the nine maha periods.
                    int j = (first + k) % 9;
                    double yrs = years * Names.DashaYears[j] / 120.0;
                    var e = s.AddDays(yrs * 365.25);
                    var p = path.Append(Names.DashaSeq[j]).ToArray();
                    if (level == levels) list.Add((p, s, e));
                    else Sub(p, j, s, yrs, level + 1);
                    // Each period ends exactly where the next starts.
                    s = e;
                }
            }
            Sub(new int[0], idx, start, 120, 1);
            return list;
        }

        // ---------------------------------------------------------------- routes

        /// <summary>Horo/getbasicval (PopupBD, popQuickKundli, Testpage) and horo/getBasicValues
        /// (start-up alerts): a JSON object of strings, several of them JSON text.</summary>
        public static Dictionary<string, string> BasicValues(Chart c)
        {
            double jd = c.Jd;
            int tithi = TithiAt(jd);
            var basic = new List<Dictionary<string, string>>();
            for (int p = 0; p < 13; p++)   // one-based rows from the Ascendant: the app's planet index + 1
                basic.Add(new Dictionary<string, string>
                {
                    ["Planet"] = (p + 1).ToString(), ["Rashi"] = (c.Sign(p) + 1).ToString(),
                    ["Planet_Name"] = Names.Planet[p], ["Rashi_Name"] = Names.Sign[c.Sign(p)],
                });
            // Sunrise and sunset are computed for the local birth date.
            Ephemeris.SunRiseSet(c.In.Local.Date, c.In.Lat, c.In.Lon, c.In.Zone, out var rise, out var set);
            var maha = Vimshottari(c, 1).Select(d => new Dictionary<string, string>
            {
                ["Planet"] = d.path[0].ToString(), ["Start"] = d.start.ToString("yyyy-MM-dd"), ["End"] = d.end.ToString("yyyy-MM-dd"),
            }).ToList();
            // Nested structures are serialised to JSON text, so the reply holds only strings.
            return new Dictionary<string, string>
            {
                ["ppraw"] = Reply.Ser(c.PP()),
                ["ppF2"] = Reply.Ser(c.PPF2()),
                ["varga"] = Reply.Ser(VargaTable(c)),
                ["lagnachartdetailed"] = Reply.Ser(c.LagnaChart()),
                ["Tithi"] = tithi.ToString(),
                ["TithiName"] = Names.TithiName(tithi),
                ["Paksha"] = tithi <= 15 ? "Shukla" : "Krishna",
                ["Yoga"] = Names.Yoga[YogaAt(jd, c.In.Ayan)],
                ["Karana"] = Names.Karana(KaranaAt(jd)),
                ["MoonNakshatra"] = Names.Nak[c.NakOf(2)],
                ["Weekday"] = Names.Weekday[VedicWeekday(c.In)],
                ["Sunrise"] = rise.ToString("HH:mm:ss"),
                ["Sunset"] = set.ToString("HH:mm:ss"),
                ["Ayanamsa"] = Names.Dms(c.Ayan),
                ["BasicChart"] = Reply.Ser(basic),
                ["VimshottariMaha"] = Reply.Ser(maha),
            };
        }

        /// <summary>TransitPage: transit chart rows (row 0 = transit ascendant), the birth chart
        /// and the raw transit longitudes (pp layout).</summary>
        static Dictionary<string, string> TransitPage(JObject body)
        {
            var birth = Chart.Of(BirthInput.From(body));
            var transit = Chart.Of(BirthInput.Transit(body));
            return new Dictionary<string, string>
            {
                ["TransitLagnaChart"] = Reply.Ser(transit.LagnaChart()),
                ["lagnachartdetailed"] = Reply.Ser(birth.LagnaChart()),
                ["TransitPlanetPostitions"] = Reply.Ser(transit.PP()),
                ["ppraw"] = Reply.Ser(birth.PP()),
            };
        }

        /// <summary>Sarvatobhadra mansion 1..28 (Abhijit = 22) and its quarter.</summary>
        static (int nak, int pad) SbcNak(double lon)
        {
            // Abhijit spans 276°40' to 280°53'20", about 4.222°, and its quarters are about 1.056°
            // each. Example: lon 278 gives pad 2.
            lon = Ephemeris.Norm(lon);
            const double abhStart = 276 + 40 / 60.0, abhEnd = 280 + 53 / 60.0 + 20 / 3600.0;
            if (lon >= abhStart && lon < abhEnd) return (22, (int)((lon - abhStart) / ((abhEnd - abhStart) / 4)) + 1);
            // Mansions from 22 onward move up by one to leave room for Abhijit, giving 1..28.
            int n = Nak(lon) + 1;
            return (n >= 22 ? n + 1 : n, Pad(lon));
        }

        static Dictionary<string, string> Sbc(JObject body)
        {
            var b = BirthInput.From(body);
            var t = BirthInput.Transit(body);
            // cb2 and ct2 are the same inputs one day later.
            var cb = Chart.Of(b); var cb2 = Chart.At(b, b.Jd + 1);
            var ct = Chart.Of(t); var ct2 = Chart.At(t, t.Jd + 1);
            List<Dictionary<string, string>> Rows(Chart c)
            {
                var l = new List<Dictionary<string, string>>();
                for (int p = 0; p < 13; p++)
                {
                    var (n, pad) = SbcNak(c.Lon[p]);
                    l.Add(new Dictionary<string, string> { ["Nakshatra"] = n.ToString(), ["Pad"] = pad.ToString(), ["Planet"] = (p + 1).ToString() });
                }
                return l;
            }
            // Longitudes are rounded to 6 decimals.
            double[] Raw(Chart c) => c.Lon.Select(x => Math.Round(x, 6)).ToArray();
            return new Dictionary<string, string>
            {
                ["rawBirth"] = Reply.Ser(Raw(cb)), ["rawbirth2"] = Reply.Ser(Raw(cb2)),
                ["rawTransit"] = Reply.Ser(Raw(ct)), ["rawTranist2"] = Reply.Ser(Raw(ct2)),
                ["ppbirth"] = Reply.Ser(Rows(cb)), ["ppTransit"] = Reply.Ser(Rows(ct)),
                ["lagnabirth"] = Reply.Ser(cb.LagnaChart()), ["lagnaTransit"] = Reply.Ser(ct.LagnaChart()),
            };
        }

        // Natural friendship, planets 1..9: 1 friend, 0 neutral, -1 enemy.
        static readonly int[,] Natural =
        {
            //  Su Mo Ma Me Ju Ve Sa Ra Ke
            {  0, 1, 1, 0, 1,-1,-1,-1,-1 }, // Sun
            {  1, 0, 0, 1, 0, 0, 0,-1,-1 }, // Moon
            {  1, 1, 0,-1, 1, 0, 0,-1, 1 }, // Mars
            {  1,-1, 0, 0, 0, 1, 0, 1, 0 }, // Mercury
            {  1, 1, 1,-1, 0,-1, 0, 0, 0 }, // Jupiter
            { -1,-1, 0, 1, 0, 0, 1, 1, 1 }, // Venus
            { -1,-1,-1, 1, 0, 1, 0, 1, 1 }, // Saturn
            { -1,-1,-1, 1, 0, 1, 1, 0, 0 }, // Rahu
            { -1,-1, 1, 0, 0, 1, 1, 0, 0 }, // Ketu
        };

        /// <summary>
        /// Indexes run 1..9, and a planet towards itself counts as a friend. The table is not
        /// symmetric (Moon towards Mercury is 1, Mercury towards Moon is -1), so argument order
        /// matters.
        /// </summary>
        public static int NaturalRelation(int p1, int p2) => p1 == p2 ? 1 : Natural[p1 - 1, p2 - 1];

        /// <summary>Maitri: three 10x10 tables (natural, temporary, compound); row/column 0 hold
        /// the planet names, [r][c] = relation of planet r towards planet c (1..9).</summary>
        static List<string[,]> Maitri(Chart c)
        {
            var nat = new string[10, 10]; var tat = new string[10, 10]; var pan = new string[10, 10];
            foreach (var t in new[] { nat, tat, pan })
                for (int i = 1; i <= 9; i++) { t[0, i] = Names.PlanetShort[i]; t[i, 0] = Names.PlanetShort[i]; }
            nat[0, 0] = "Naisargik"; tat[0, 0] = "Tatkalik"; pan[0, 0] = "Panchda";
            for (int r = 1; r <= 9; r++)
                for (int k = 1; k <= 9; k++)
                {
                    if (r == k) { nat[r, k] = tat[r, k] = pan[r, k] = "-"; continue; }
                    int n = Natural[r - 1, k - 1];
                    // The distance counts inclusively, so the same sign gives 1. Example: r in
                    // sign 0 and k in sign 3 gives dist 4, a temporary friend.
                    int dist = (c.Sign(k) - c.Sign(r) + 12) % 12 + 1;
                    int tk = dist == 2 || dist == 3 || dist == 4 || dist == 10 || dist == 11 || dist == 12 ? 1 : -1;
                    nat[r, k] = n > 0 ? "Mitra" : n < 0 ? "Shatru" : "Sam";
                    tat[r, k] = tk > 0 ? "Mitra" : "Shatru";
                    // The sum runs from -2 to 2.
                    int sum = n + tk;
                    pan[r, k] = sum == 2 ? "Ati-Mitra" : sum == 1 ? "Mitra" : sum == 0 ? "Sam" : sum == -1 ? "Shatru" : "Ati-Shatru";
                }
            return new List<string[,]> { nat, tat, pan };
        }

        static readonly (double angle, string name, int code)[] AspectKinds =
            { (0, "Conj", 1), (180, "Oppo", 2), (90, "Squr", 3), (60, "Sext", 4), (120, "Trin", 5) };

        /// <summary>Aspect code 1..5 between two longitudes within the orb, else 0.</summary>
        public static int AspectCode(double a, double b, double orb, out string name)
        {
            // The first kind within the orb wins. Aspect angles are at least 30° apart, so with an
            // orb under 15° at most one can match.
            double d = Math.Abs(Ephemeris.Diff(a, b));
            foreach (var k in AspectKinds)
                if (Math.Abs(d - k.angle) <= orb) { name = k.name; return k.code; }
            name = "";
            return 0;
        }

        /// <summary>Horo/getAspects: string[13,13], cell = "name\ncode" or "".</summary>
        static string[,] Aspects(Chart c)
        {
            var res = new string[13, 13];
            for (int i = 0; i < 13; i++)
                for (int j = 0; j < 13; j++)
                {
                    string name = "";
                    // The diagonal is always empty. The orb is 6°.
                    int code = i == j ? 0 : AspectCode(c.Lon[i], c.Lon[j], 6, out name);
                    res[i, j] = code == 0 ? "" : name + "\n" + code;
                }
            return res;
        }

        /// <summary>horo/getPP (ppres1/ppres2): one row per body with names for display.</summary>
        static List<Dictionary<string, string>> PlanetTable(Chart c)
        {
            var rows = new List<Dictionary<string, string>>();
            for (int p = 0; p < 13; p++)
            {
                // The text indexes from PointRow are parsed back to look up names.
                var pr = PointRow(c.Lon[p]);
                rows.Add(new Dictionary<string, string>
                {
                    ["Planet"] = Names.Planet[p],
                    ["Rashi"] = Names.Sign[int.Parse(pr["Rashi"])],
                    ["Degree"] = pr["Degree"] + (c.Retro(p) ? " R" : ""),
                    ["SignLord"] = Names.Planet[int.Parse(pr["SignLord"])],
                    ["Nakshatra"] = Names.Nak[int.Parse(pr["Nakshatra"])],
                    ["Pad"] = pr["Pad"],
                    ["NakshatraLord"] = Names.Planet[int.Parse(pr["NakshatraLord"])],
                    ["SubLord"] = Names.Planet[int.Parse(pr["SubLord"])],
                    ["SubSubLord"] = Names.Planet[int.Parse(pr["SubSubLord"])],
                });
            }
            return rows;
        }

        /// <summary>Horo/getDailyLagnaRashi?date=["d1","m1","y1","d2","m2","y2"]: per day, the
        /// clock time at which each of the 12 signs starts to rise, in rising order; within one
        /// month the first sign of every day is the same, so the columns line up.</summary>
        static List<Dictionary<string, object>> DailyLagna(Req r)
        {
            var b = BirthInput.From(r.Obj);
            string[] arr;
            // Unparseable date JSON falls back to the body form.
            try { arr = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(r.Q("date", "[]")); } catch { arr = new string[0]; }
            DateTime from = b.Local.Date, to;
            if (arr != null && arr.Length >= 6)
            {
                // The query array is d, m, y, while SafeDate takes y, m, d.
                from = SafeDate(arr[2], arr[1], arr[0], from);
                // The default end is one month after the start, minus a day. Example: a start on
                // the 15th ends on the 14th of the next month.
                to = SafeDate(arr[5], arr[4], arr[3], from.AddMonths(1).AddDays(-1));
            }
            else
            {
                // Body form: Date/Month/Year = start, Hour/Minutes/Seconds = end day/month/year.
                var o = r.Obj;
                to = SafeDate(o.S("Seconds"), o.S("Minutes"), o.S("Hour"), from.AddMonths(1).AddDays(-1));
            }
            // The span is clamped to from..from + 400 days, so at most 401 days, with 12 rows
            // each.
            if (to < from) to = from;
            if ((to - from).TotalDays > 400) to = from.AddDays(400);
            var res = new List<Dictionary<string, object>>();
            int startSign = -1, month = -1;
            for (var day = from; day <= to; day = day.AddDays(1))
            {
                if (day.Month != month)
                {
                    month = day.Month;
                    // At each new month the first sign is the one after the sign rising at 06:00
                    // local on the first day scanned. Example: sign 2 rising then gives startSign
                    // 3.
                    double jd6 = Ephemeris.JdLocal(day.AddHours(6), b.Zone);
                    startSign = (int)(Ephemeris.Norm(Ephemeris.Ascendant(jd6, b.Lat, b.Lon) - Ephemeris.Ayanamsa(jd6, b.Ayan)) / 30 + 1) % 12;
                }
                // The ayanamsa is fixed at the day's local midnight for all of that day's
                // searches.
                double ay = Ephemeris.Ayanamsa(Ephemeris.JdLocal(day, b.Zone), b.Ayan);
                int SignAt(double jd) => (int)(Ephemeris.Norm(Ephemeris.Ascendant(jd, b.Lat, b.Lon) - ay) / 30) % 12;
                double jd = Ephemeris.JdLocal(day, b.Zone);
                for (int k = 0; k < 12; k++)
                {
                    int target = (startSign + k) % 12;
                    int guard = 0;
                    while (SignAt(jd) != target && guard++ < 40) jd = NextChange(jd, SignAt, 0.5);
                    // If the target is already rising at jd (for example at midnight for k = 0),
                    // dt is jd itself, not the moment the sign began.
                    res.Add(new Dictionary<string, object>
                    {
                        ["rashi"] = target + 1,
                        ["dt"] = Ephemeris.LocalOf(jd, b.Zone),
                        ["monthno"] = day.Month,
                    });
                    // This steps past the current sign's start, so the next target is searched
                    // from there.
                    jd = NextChange(jd, SignAt, 0.5);
                }
            }
            return res;
        }

        static DateTime SafeDate(string y, string m, string d, DateTime dflt)
        {
            int yy = BirthInput.Int(y), mm = BirthInput.Int(m), dd = BirthInput.Int(d);
            // Any part that is missing, unparseable or out of range returns dflt.
            if (yy < 1 || mm < 1 || mm > 12 || dd < 1 || dd > DateTime.DaysInMonth(yy, mm)) return dflt;
            return new DateTime(yy, mm, dd);
        }

        /// <summary>panchang/getPanchangDetails: the five limbs at birth and at that day's
        /// sunrise, with their ending times.</summary>
        static Dictionary<string, string> Panchang(BirthInput b)
        {
            double jd = b.Jd;
            Ephemeris.SunRiseSet(b.Local.Date, b.Lat, b.Lon, b.Zone, out var rise, out _);
            // All ending times are searched from that day's sunrise, not from birth.
            double jdRise = Ephemeris.JdLocal(rise, b.Zone);
            var cBirth = Chart.At(b, jd);
            var cRise = Chart.At(b, jdRise);
            // Lon % 30 needs a non-negative longitude.
            string Pos(Chart c, int p) => Names.Sign[c.Sign(p)] + " " + Names.Dms(c.Lon[p] % 30);
            string TithiText(double j) { int t = TithiAt(j); return (t <= 15 ? "Shukla " : "Krishna ") + Names.TithiName(t); }
            int tithi = TithiAt(jd);
            // Lunar month: the Sun's sign at the new moon that began this month (Chaitra when
            // the Sun is in Pisces).
            double jdNew = jd - Ephemeris.Norm(cBirth.Lon[2] - cBirth.Lon[1]) / 12.19;
            // jdNew steps back by elongation / 12.19 days, using the mean daily gain of the Moon
            // over the Sun (360 / 29.53). Example: an elongation of 61° puts it about 5 days back.
            int sunSignNew = (int)(Ephemeris.Norm(Ephemeris.Tropical(jdNew, false)[1] - Ephemeris.Ayanamsa(jdNew, b.Ayan)) / 30);
            int lunarMonth = (sunSignNew + 1) % 12;
            // From May on, the new year has always begun. In March and April it has begun only
            // once the lunar month index is 0..2.
            bool afterNewYear = b.Local.Month >= 5 || (b.Local.Month >= 3 && lunarMonth <= 2);
            // After the new year, Vikram is the year + 57 and Saka is the year - 78. Before it,
            // they are + 56 and - 79.
            int vikram = b.Local.Year + (afterNewYear ? 57 : 56), saka = b.Local.Year - (afterNewYear ? 78 : 79);
            string End(double j, Func<double, int> f) => Fmt(Ephemeris.LocalOf(NextChange(j, f), b.Zone));
            return new Dictionary<string, string>
            {
                ["Vikram_Samvat"] = vikram.ToString(),
                ["Saka_Samvat"] = saka.ToString(),
                ["Month"] = Names.LunarMonth[lunarMonth],
                ["Paksha"] = tithi <= 15 ? "Shukla" : "Krishna",
                ["Sun_At_Birth"] = Pos(cBirth, 1),
                ["Moon_At_Birth"] = Pos(cBirth, 2),
                ["Tithi_At_Birth"] = TithiText(jd),
                ["Nak_At_Birth"] = Names.Nak[cBirth.NakOf(2)],
                ["Yoga_At_Birth"] = Names.Yoga[YogaAt(jd, b.Ayan)],
                ["Karan_At_Birth"] = Names.Karana(KaranaAt(jd)),
                ["Sunrise_Time"] = rise.ToString("HH:mm:ss"),
                ["Sun_At_Sunrise"] = Pos(cRise, 1),
                ["Moon_At_Sunrise"] = Pos(cRise, 2),
                ["Tithi_At_Sunrise"] = TithiText(jdRise),
                ["Nak_At_Sunrise"] = Names.Nak[cRise.NakOf(2)],
                ["Yoga_At_Sunrise"] = Names.Yoga[YogaAt(jdRise, b.Ayan)],
                ["Karan_At_Sunrise"] = Names.Karana(KaranaAt(jdRise)),
                ["Titi_Endign_Time"] = End(jdRise, TithiAt),
                ["Nak_Ending_Time"] = End(jdRise, j => MoonNakAt(j, b.Ayan)),
                ["Yoga_Ending_Time"] = End(jdRise, j => YogaAt(j, b.Ayan)),
                ["Karan_Ending_Time"] = End(jdRise, KaranaAt),
                ["Weekday"] = Names.Weekday[VedicWeekday(b)],
            };
        }

        // Hora order: each hour's lord is followed by the next slower planet in the Chaldean
        // order Sun, Venus, Mercury, Moon, Saturn, Jupiter, Mars.
        static readonly int[] HoraSeq = { 1, 6, 4, 2, 7, 5, 3 };

        /// <summary>panchang/hora: string[25,2]; row 0 = header, rows 1-12 day horas, 13-24 night
        /// horas; [i,0] = planet index (1..7), [i,1] = "HH:mm - HH:mm".</summary>
        static string[,] Hora(BirthInput b)
        {
            // Without a posted date, today's date from Store.Now is used. The weekday is the civil
            // one, not VedicWeekday.
            var date = b.HasDate ? b.Local.Date : Store.Now().Date;
            Ephemeris.SunRiseSet(date, b.Lat, b.Lon, b.Zone, out var rise, out var set);
            Ephemeris.SunRiseSet(date.AddDays(1), b.Lat, b.Lon, b.Zone, out var rise2, out _);
            var res = new string[25, 2];
            res[0, 0] = "Planet"; res[0, 1] = "Time";
            int lord = Names.WeekdayLord[(int)date.DayOfWeek];
            // WeekdayLord must give a value present in HoraSeq. Otherwise pos is -1 and the first
            // index is out of range.
            int pos = Array.IndexOf(HoraSeq, lord);
            for (int i = 0; i < 24; i++)
            {
                DateTime s, e;
                // Day horas are twelfths of sunrise to sunset, and night horas are twelfths of
                // sunset to the next sunrise, so they seldom last 60 minutes.
                if (i < 12) { var len = (set - rise).TotalMinutes / 12; s = rise.AddMinutes(len * i); e = rise.AddMinutes(len * (i + 1)); }
                else { var len = (rise2 - set).TotalMinutes / 12; s = set.AddMinutes(len * (i - 12)); e = set.AddMinutes(len * (i - 11)); }
                // 24 horas advance 3 places in the 7-cycle, which lands on the next day's weekday
                // lord.
                res[i + 1, 0] = HoraSeq[(pos + i) % 7].ToString();
                res[i + 1, 1] = s.ToString("HH:mm") + " - " + e.ToString("HH:mm");
            }
            return res;
        }

        /// <summary>
        /// Yoni, GanaOfNak and NadiOfNak are indexed by nakshatra 0..26 and must keep 27 entries.
        /// </summary>
        static readonly string[] Yoni = { "Ashwa", "Gaja", "Mesha", "Sarpa", "Sarpa", "Shwana", "Marjara", "Mesha", "Marjara", "Mushaka", "Mushaka", "Gau", "Mahisha", "Vyaghra", "Mahisha", "Vyaghra", "Mriga", "Mriga", "Shwana", "Vanara", "Nakula", "Vanara", "Simha", "Ashwa", "Simha", "Gau", "Gaja" };
        static readonly int[] GanaOfNak = { 0, 1, 2, 1, 0, 1, 0, 0, 2, 2, 1, 1, 0, 2, 0, 2, 0, 2, 2, 1, 1, 0, 2, 2, 1, 1, 0 };
        public static readonly string[] GanaName = { "Deva", "Manushya", "Rakshasa" };
        static readonly int[] NadiOfNak = { 0, 1, 2, 2, 1, 0, 0, 1, 2, 2, 1, 0, 0, 1, 2, 2, 1, 0, 0, 1, 2, 2, 1, 0, 0, 1, 2 };
        public static readonly string[] NadiName = { "Adi", "Madhya", "Antya" };
        public static readonly string[] VarnaName = { "Shudra", "Vaishya", "Kshatriya", "Brahmin" };
        public static int VarnaOfSign(int s) => new[] { 2, 1, 0, 3, 2, 1, 0, 3, 2, 1, 0, 3 }[s];
        public static string VashyaOf(double lon)
        {
            // lon must already lie in 0..360. Signs 8 and 9 split at 15°.
            int s = (int)(lon / 30); double d = lon - s * 30;
            switch (s)
            {
                case 0: case 1: return "Chatushpada";
                case 8: return d < 15 ? "Manava" : "Chatushpada";
                case 9: return d < 15 ? "Chatushpada" : "Jalachara";
                case 3: case 11: return "Jalachara";
                case 4: return "Vanachara";
                case 7: return "Keeta";
                default: return "Manava";
            }
        }
        public static string YoniOf(int nak) => Yoni[nak];
        public static int GanaOf(int nak) => GanaOfNak[nak];
        public static int NadiOf(int nak) => NadiOfNak[nak];
        static readonly string[] TaraName = { "Janma", "Sampat", "Vipat", "Kshema", "Pratyari", "Sadhaka", "Vadha", "Mitra", "Ati-Mitra" };
        /// <summary>
        /// The count from the birth nakshatra is taken mod 9, so the same nakshatra gives Janma.
        /// Example: from 0 to 10 gives Sampat.
        /// </summary>
        public static string TaraOf(int fromNak, int toNak) => TaraName[((toNak - fromNak + 27) % 27) % 9];

        /// <summary>AvakhdaChakra/getAvakhda: the birth-star attributes of the Moon.</summary>
        static Dictionary<string, string> Avakhada(Chart c)
        {
            int nak = c.NakOf(2), sign = c.Sign(2), pad = Pad(c.Lon[2]);
            int moonHouse = c.House(2);
            // Syllable holds four entries per nakshatra, 108 in all.
            string syl = Names.Syllable[nak * 4 + pad - 1];
            string[] paya = { "Swarna", "Rajat", "Tamra", "Loha" };
            int rashiPaya = moonHouse == 1 || moonHouse == 6 || moonHouse == 11 ? 0 : moonHouse == 2 || moonHouse == 5 || moonHouse == 9 ? 1 : moonHouse == 3 || moonHouse == 7 || moonHouse == 10 ? 2 : 3;
            // Tara uses the current time, so this reply changes from day to day.
            int todayNak = MoonNakAt(Ephemeris.JdLocal(Store.Now(), c.In.Zone), c.In.Ayan);
            return new Dictionary<string, string>
            {
                ["Varna"] = VarnaName[VarnaOfSign(sign)],
                ["Vashya"] = VashyaOf(c.Lon[2]),
                ["Tara"] = TaraOf(nak, todayNak),
                ["Yoni"] = Yoni[nak],
                ["Graha_Maitri"] = Names.Planet[Names.SignLord[sign]],
                ["Graha_Gana"] = GanaName[GanaOfNak[nak]],
                ["Bhakoot"] = Names.Sign[sign],
                ["Nadi"] = NadiName[NadiOfNak[nak]],
                ["Yunja"] = nak < 9 ? "Purva" : nak < 18 ? "Madhya" : "Antya",
                ["Hansak"] = new[] { "Agni", "Bhumi", "Vayu", "Jala" }[sign % 4],
                ["Janam_Alphabet"] = syl,
                ["Namakshar_Varga"] = Numerology.VargaOfLetter(syl),
                ["Janam_Rashi_paya"] = paya[rashiPaya],
                ["Janam_Nak_Paya"] = paya[(nak + 1) % 27 / 7 % 4],
                ["Janam_Rashi_Lord"] = Names.Planet[Names.SignLord[sign]],
                ["Janam_Nak_Charan"] = Names.Nak[nak] + " - " + pad,
                ["Janam_Nak_Lord"] = Names.Planet[Lord(c.Lon[2], 1)],
            };
        }

        // Festival, amanta lunar month (0 = Chaitra), tithi at sunrise (1..30).
        static readonly (string name, int month, int tithi)[] Parv =
        {
            ("Ram Navami", 0, 9), ("Hanuman Jayanti", 0, 15), ("Akshaya Tritiya", 1, 3), ("Guru Purnima", 3, 15),
            ("Raksha Bandhan", 4, 15), ("Janmashtami", 4, 23), ("Ganesh Chaturthi", 5, 4), ("Navratri", 6, 1),
            ("Dussehra", 6, 10), ("Karva Chauth", 6, 19), ("Diwali", 6, 30), ("Vasant Panchami", 10, 5),
            ("Maha Shivaratri", 10, 29), ("Holi", 11, 15),
        };

        /// <summary>Muhurta/hinduparv: festivals of the posted year at the posted place, by the
        /// tithi at sunrise within the amanta lunar month, plus Makar Sankranti (Sun entering
        /// sidereal Capricorn). Reply: [{"Parv", "Date" (yyyy-MM-dd)}] in date order.</summary>
        static List<Dictionary<string, string>> HinduParv(BirthInput b)
        {
            // Days run from 1 January to 31 December of the posted year, taking the tithi and
            // month at each sunrise.
            int year = b.Local.Year;
            var res = new List<(DateTime, string)>();
            int prevTithi = -1;
            for (var day = new DateTime(year, 1, 1); day.Year == year; day = day.AddDays(1))
            {
                Ephemeris.SunRiseSet(day, b.Lat, b.Lon, b.Zone, out var rise, out _);
                double jd = Ephemeris.JdLocal(rise, b.Zone);
                var t = Ephemeris.Tropical(jd, false);
                double ay = Ephemeris.Ayanamsa(jd, b.Ayan);
                double elong = Ephemeris.Norm(t[2] - t[1]);
                int tithi = (int)(elong / 12) + 1;
                // This uses the same new-moon estimate as Panchang. The month index is the Sun's
                // sidereal sign then, plus one.
                double jdNew = jd - elong / 12.19;
                int month = ((int)(Ephemeris.Norm(Ephemeris.Tropical(jdNew, false)[1] - Ephemeris.Ayanamsa(jdNew, b.Ayan)) / 30) + 1) % 12;
                foreach (var p in Parv)
                {
                    // If a festival tithi holds at no sunrise, the day moving from the tithi
                    // before it to the tithi after it takes its place. Example: 8 then 10 places
                    // Ram Navami. The expressions wrap, so the tithi before 1 is 30 and the one
                    // after 30 is 1.
                    bool skipped = prevTithi > 0 && prevTithi == (p.tithi + 28) % 30 + 1 && tithi == p.tithi % 30 + 1;
                    // Each festival is added only once per year, on its first matching day.
                    if (p.month == month && (tithi == p.tithi || skipped) && !res.Any(x => x.Item2 == p.name))
                        res.Add((day, p.name));
                }
                int sunSign = (int)(Ephemeris.Norm(t[1] - ay) / 30);
                double jdNext = Ephemeris.JdLocal(rise.AddDays(1), b.Zone);
                int sunNext = (int)(Ephemeris.Norm(Ephemeris.Tropical(jdNext, false)[1] - Ephemeris.Ayanamsa(jdNext, b.Ayan)) / 30);
                // The Sun enters sign 9 between this sunrise and the next, so the next day is
                // listed.
                if (sunSign == 8 && sunNext == 9) res.Add((day.AddDays(1), "Makar Sankranti"));
                prevTithi = tithi;
            }
            return res.OrderBy(x => x.Item1).Select(x => new Dictionary<string, string> { ["Parv"] = x.Item2, ["Date"] = x.Item1.ToString("yyyy-MM-dd") }).ToList();
        }

        // Weekday (0 = Sunday) -> nakshatra(s) that make the yoga.
        static readonly int[][] AmritYog = { new[] { 12 }, new[] { 4 }, new[] { 0 }, new[] { 16 }, new[] { 7 }, new[] { 26 }, new[] { 3 } };
        /// <summary>
        /// Rows are weekdays 0..6 (0 = Sunday), holding 0-based nakshatra indexes.
        /// </summary>
        static readonly int[][] VishYog = { new[] { 1 }, new[] { 13 }, new[] { 20 }, new[] { 22 }, new[] { 11 }, new[] { 17 }, new[] { 26 } };
        static readonly int[][] SarvarthYog =
        {
            new[] { 12, 18, 20, 11, 25, 7, 0 }, new[] { 21, 3, 4, 7, 16 }, new[] { 0, 25, 2, 8 }, new[] { 3, 16, 12, 2, 4 },
            new[] { 26, 16, 0, 6, 7 }, new[] { 26, 16, 0, 6, 21 }, new[] { 21, 3, 14 },
        };

        /// <summary>Muhurta routes: for every day of the posted month, the spans (sunrise to next
        /// sunrise) during which the Moon is in a nakshatra that forms the yoga with that
        /// weekday. Reply: [yogaPeriods, secondPeriods], each period {"Start": dt, "End": dt}.</summary>
        static List<List<Dictionary<string, DateTime>>> Muhurta(BirthInput b, int[][] yoga, int[][] second)
        {
            // Only the posted month is scanned. A null table gives an empty list.
            var month = new DateTime(b.Local.Year, b.Local.Month, 1);
            List<Dictionary<string, DateTime>> Scan(int[][] table)
            {
                var list = new List<Dictionary<string, DateTime>>();
                if (table == null) return list;
                for (var day = month; day.Month == month.Month; day = day.AddDays(1))
                {
                    Ephemeris.SunRiseSet(day, b.Lat, b.Lon, b.Zone, out var rise, out _);
                    Ephemeris.SunRiseSet(day.AddDays(1), b.Lat, b.Lon, b.Zone, out var rise2, out _);
                    var naks = table[(int)day.DayOfWeek];
                    double j0 = Ephemeris.JdLocal(rise, b.Zone), j1 = Ephemeris.JdLocal(rise2, b.Zone);
                    double j = j0;
                    while (j < j1)
                    {
                        int n = MoonNakAt(j, b.Ayan);
                        // The span is capped at the next sunrise. Two days is enough for the Moon
                        // to leave any nakshatra.
                        double next = Math.Min(NextChange(j, x => MoonNakAt(x, b.Ayan), 2), j1);
                        if (naks.Contains(n))
                        {
                            DateTime s = Ephemeris.LocalOf(j, b.Zone), e = Ephemeris.LocalOf(next, b.Zone);
                            var last = list.LastOrDefault();
                            // A period starting within 2 s of the last end is merged into it, so a
                            // qualifying nakshatra spanning both sides of a sunrise forms one
                            // period.
                            if (last != null && Math.Abs((last["End"] - s).TotalSeconds) < 2) last["End"] = e;
                            else list.Add(new Dictionary<string, DateTime> { ["Start"] = s, ["End"] = e });
                        }
                        // The small step (about 0.09 s) moves j past the boundary, so the loop
                        // always advances.
                        j = next + 1e-6;
                    }
                }
                return list;
            }
            return new List<List<Dictionary<string, DateTime>>> { Scan(yoga), Scan(second) };
        }
    }
}
