// Stand-in for the app's backend servers: prediction texts (dasha phal, rashi phal, grah phal,
// transits, retrograde planets, transit aspects) and the remedies catalogue. Every text is a
// template filled with the planets, signs and houses computed from the posted data.
using Newtonsoft.Json.Linq;

namespace torsaTro.Server
{
    static class Predictions
    {
        static readonly string[] PlanetKw =
        {
            "the self", "authority, the father and vitality", "the mind, the mother and emotions", "courage, energy and property",
            "intellect, speech and trade", "wisdom, children and fortune", "love, comforts and the arts", "discipline, work and delays",
            "ambition and sudden change", "detachment and spiritual insight", "innovation and surprises", "imagination and ideals", "deep transformation",
        };
        public static readonly string[] HouseKw =
        {
            "", "self and health", "wealth and family", "courage and siblings", "home, mother and happiness", "children, learning and creativity",
            "enemies, debts and illness", "marriage and partnerships", "longevity and hidden matters", "fortune, religion and long journeys",
            "career and status", "gains and friends", "expenses, losses and foreign lands",
        };
        static readonly string[] SignKw =
        {
            "bold and impulsive", "steady and sensual", "curious and talkative", "caring and emotional", "proud and generous", "precise and practical",
            "balanced and sociable", "intense and secretive", "optimistic and principled", "ambitious and patient", "independent and humane", "gentle and intuitive",
        };
        static readonly string[] Remedy =
        {
            "", "Offer water to the rising Sun and respect your father.", "Keep a silver coin with you and respect your mother.",
            "Donate red lentils on Tuesdays.", "Feed green fodder to cows on Wednesdays.", "Apply a saffron tilak and honour your teachers.",
            "Donate white sweets on Fridays.", "Serve the needy and offer mustard oil on Saturdays.", "Keep a square piece of silver with you.",
            "Feed stray dogs and donate a blanket.", "Spend time in quiet reflection.", "Keep your promises simple and clear.", "Let go of what no longer serves you.",
        };
        // Houses counted from the natal Moon in which a transiting planet gives good results.
        static readonly int[][] GoodTransit =
        {
            new int[0], new[] { 3, 6, 10, 11 }, new[] { 1, 3, 6, 7, 10, 11 }, new[] { 3, 6, 11 }, new[] { 2, 4, 6, 8, 10, 11 },
            new[] { 2, 5, 7, 9, 11 }, new[] { 1, 2, 3, 4, 5, 8, 9, 11, 12 }, new[] { 3, 6, 11 }, new[] { 3, 6, 11 }, new[] { 3, 6, 11 },
        };

        public static string Dignity(int planet, int sign)
        {
            if (planet >= 1 && planet <= 9 && Names.Exalted[planet] == sign) return "exalted and strong";
            if (planet >= 1 && planet <= 9 && Names.Exalted[planet] >= 0 && (Names.Exalted[planet] + 6) % 12 == sign) return "debilitated and weak";
            if (planet >= 1 && planet <= 7 && Names.SignLord[sign] == planet) return "in its own sign and comfortable";
            return "in " + A(SignKw[sign]) + " sign";
        }

        /// <summary>The word with "a" or "an" before it.</summary>
        public static string A(string w) => (w.Length > 0 && "aeiou".Contains(char.ToLowerInvariant(w[0])) ? "an " : "a ") + w;

        static bool Afflicted(Chart c, int p) =>
            c.House(p) == 6 || c.House(p) == 8 || c.House(p) == 12 || Dignity(p, c.Sign(p)).StartsWith("debilitated");

        public static void Register(StandInServer srv)
        {
            srv.Add("Pred/getDashaPhal", r => Reply.Json(DashaPhal(Chart.Of(BirthInput.From(r.Obj)), r.QInt("year", Store.Now().Year))));
            srv.Add("Pred/getRashiPhal", r => Reply.Json(RashiPhal(r.Json)));
            srv.Add("Common/getGrahPhal", r => Reply.Json(GrahPhal(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("Transit/transGeneral", r => Reply.Json(TransitHouses(r.Obj, false)));
            srv.Add("Transit/transGeneralDetailed", r => Reply.Json(TransitHouses(r.Obj, true)));
            srv.Add("Pred/getSadeSati", r => Reply.Json(SadeSati(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("Transit/getRetPred", r => Reply.Json(Retro(r.Json)));
            srv.Add("Transit/aspectTransit", r => Reply.Json(TransitAspects(r.Obj)));
            srv.Add("remedies/getremCategories", r => Reply.Json(Categories(r.QInt("lang"))));
            srv.Add("remedies/getTopics", r => Reply.Json(Topics(r.Q("catid"), r.QInt("lang"))));
            srv.Add("remedies/getRemedy", r => Reply.Json(RemedyText(r.Q("topicid"), r.QInt("lang"))));
        }

        sealed class DashaItem
        {
            public int id; public string plnum; public int house; public string text; public DateTime startdate, enddate;
        }

        /// <summary>Pred/getDashaPhal?year=: {"AntarDashaPhal","PantarDashaPhal"}, each the JSON
        /// text of the Vimshottari periods that overlap that year (clsDashaPhal rows).</summary>
        static Dictionary<string, string> DashaPhal(Chart c, int year)
        {
            var y0 = new DateTime(Math.Clamp(year, 2, 9997), 1, 1); var y1 = y0.AddYears(1);
            List<DashaItem> Items(int level)
            {
                var list = new List<DashaItem>();
                foreach (var d in Astro.Vimshottari(c, level).Where(d => d.end > y0 && d.start < y1))
                {
                    int lord = d.path[^1], house = c.House(lord), sign = c.Sign(lord);
                    string ctx = level == 2 ? Names.Planet[d.path[0]] + " maha dasha" : Names.Planet[d.path[0]] + "-" + Names.Planet[d.path[1]] + " period";
                    list.Add(new DashaItem
                    {
                        id = list.Count + 1, plnum = string.Join("-", d.path), house = house,
                        startdate = d.start.Date, enddate = d.end.Date,
                        text = "Within the " + ctx + ", " + Names.Planet[lord] + " placed in the " + Names.Ordinal[house] + " house in " +
                               Names.Sign[sign] + " (" + Dignity(lord, sign) + ") brings matters of " + HouseKw[house] + " forward, coloured by " +
                               PlanetKw[lord] + "." + (Afflicted(c, lord) ? " Care and patience are needed; " + Remedy[lord] : " The period favours steady progress."),
                    });
                }
                return list;
            }
            return new Dictionary<string, string> { ["AntarDashaPhal"] = Reply.Ser(Items(2)), ["PantarDashaPhal"] = Reply.Ser(Items(3)) };
        }

        /// <summary>Pred/getRashiPhal: body = the app's pp array (pp[i] = planet i-1). Keys
        /// "Planet_sign" in the order Sun ... Ketu; values are JSON string lists.</summary>
        static Dictionary<string, string> RashiPhal(JToken body)
        {
            double[] pp;
            try { pp = body?.ToObject<double[]>(); } catch { pp = null; }
            if (pp == null || pp.Length < 11) pp = Chart.Of(BirthInput.From(null)).PP();
            var res = new Dictionary<string, string>();
            for (int p = 1; p <= 9; p++)
            {
                double lon = pp[p + 1];
                int sign = (int)(Ephemeris.Norm(lon) / 30) % 12;
                int nak = Astro.Nak(lon);
                var lines = new List<string>
                {
                    Names.Planet[p] + " in " + Names.Sign[sign] + " is " + Dignity(p, sign) + ": " + PlanetKw[p] + " are expressed in " + A(SignKw[sign]) + " way.",
                    "In " + Names.Nak[nak] + " nakshatra (pada " + Astro.Pad(lon) + "), ruled by " + Names.Planet[Astro.Lord(lon, 1)] + ", it works through the " +
                        "themes of " + PlanetKw[Astro.Lord(lon, 1)] + ".",
                };
                res[Names.Planet[p] + "_" + sign] = Reply.Ser(lines);
            }
            return res;
        }

        /// <summary>Common/getGrahPhal: "i-Grahphal" and "i-Upaay" for planets 1..11, each the
        /// JSON text of a string list.</summary>
        static Dictionary<string, string> GrahPhal(Chart c)
        {
            var res = new Dictionary<string, string>();
            for (int p = 1; p <= 11; p++)
            {
                int h = c.House(p), s = c.Sign(p);
                var eff = new List<string>
                {
                    Names.Planet[p] + " in the " + Names.Ordinal[h] + " house links " + PlanetKw[p] + " with " + HouseKw[h] + ".",
                    "It sits in " + Names.Sign[s] + ", " + Dignity(p, s) + (c.Retro(p) ? ", and is retrograde, so its results come after delays." : "."),
                };
                if (Afflicted(c, p)) eff.Add("This placement can bring obstacles in " + HouseKw[h] + ".");
                var upaay = new List<string> { Remedy[p] };
                if (Afflicted(c, p)) upaay.Add("Begin the remedy on a " + Names.Weekday[p <= 7 ? p % 7 : 6] + " and continue for 43 days.");
                res[p + "-Grahphal"] = Reply.Ser(eff);
                res[p + "-Upaay"] = Reply.Ser(upaay);
            }
            return res;
        }

        /// <summary>Pred/getSadeSati: {"Periods": rows {Phase, Rashi (Saturn's sign 0..11),
        /// StartDate, EndDate}, "Upaay": string list}. Saturn is followed in 5-day steps for 90
        /// years from birth through the sign before, of and after the natal Moon.</summary>
        static Dictionary<string, string> SadeSati(Chart c)
        {
            int moon = c.Sign(2);
            string[] phase = { "Rising", "Peak", "Setting" };
            var samples = new List<(DateTime day, int phase)>();
            for (double jd = c.Jd, end = c.Jd + 90 * 365.25; jd < end; jd += 5)
            {
                double sat = Ephemeris.Norm(Ephemeris.Tropical(jd, false)[7] - Ephemeris.Ayanamsa(jd, c.In.Ayan));
                int d = ((int)(sat / 30) - moon + 13) % 12; // 0 = 12th from the Moon, 1 = Moon sign, 2 = 2nd
                if (d <= 2) samples.Add((Ephemeris.LocalOf(jd, c.In.Zone).Date, d));
            }
            // Samples more than 400 days apart belong to different cycles; within a cycle each
            // phase runs from its first to its last day (retrograde loops included).
            var rows = new List<Dictionary<string, string>>();
            int i = 0;
            while (i < samples.Count)
            {
                int j = i;
                while (j + 1 < samples.Count && (samples[j + 1].day - samples[j].day).TotalDays < 400) j++;
                var cycle = samples.Skip(i).Take(j - i + 1).ToList();
                for (int ph = 0; ph < 3; ph++)
                {
                    var inPh = cycle.Where(x => x.phase == ph).ToList();
                    if (inPh.Count == 0) continue;
                    rows.Add(new Dictionary<string, string>
                    {
                        ["Phase"] = phase[ph], ["Rashi"] = ((moon + ph + 11) % 12).ToString(),
                        ["StartDate"] = inPh.Min(x => x.day).ToString("yyyy-MM-dd"), ["EndDate"] = inPh.Max(x => x.day).ToString("yyyy-MM-dd"),
                    });
                }
                i = j + 1;
            }
            var upaay = new[] { Remedy[7], "Light a sesame oil lamp under a peepal tree on Saturday evenings.", "Recite the Hanuman Chalisa on Tuesdays and Saturdays." };
            return new Dictionary<string, string> { ["Periods"] = Reply.Ser(rows), ["Upaay"] = Reply.Ser(upaay) };
        }

        sealed class TransLine { public int lineno, id, house, planet; public string text; }

        /// <summary>Transit/transGeneral(Detailed): [JSON(lines), JSON(transit chart rows)].
        /// General counts houses from the natal Moon, detailed from the natal ascendant.</summary>
        static string[] TransitHouses(JObject body, bool detailed)
        {
            var birth = Chart.Of(BirthInput.From(body));
            var transit = Chart.Of(BirthInput.Transit(body));
            int from = detailed ? birth.AscSign : birth.Sign(2);
            var lines = new List<TransLine>();
            int n = 0;
            for (int p = 1; p <= 9; p++)
            {
                int house = (transit.Sign(p) - from + 12) % 12 + 1;
                bool good = GoodTransit[p].Contains(house);
                string refName = detailed ? "your ascendant (" + Names.Sign[from] + ")" : "your Moon sign (" + Names.Sign[from] + ")";
                lines.Add(new TransLine { lineno = ++n, id = p * 100 + house, house = house, planet = p,
                    text = Names.Planet[p] + " transits " + Names.Sign[transit.Sign(p)] + ", the " + Names.Ordinal[house] + " house from " + refName + "." });
                lines.Add(new TransLine { lineno = ++n, id = p * 100 + house, house = house, planet = p,
                    text = (good ? "A favourable time for " : "Go carefully with ") + HouseKw[house] + "; " + PlanetKw[p] + " are in focus." });
                if (detailed)
                {
                    int natal = birth.House(p);
                    lines.Add(new TransLine { lineno = ++n, id = p * 100 + house, house = house, planet = p,
                        text = "At birth " + Names.Planet[p] + " was in the " + Names.Ordinal[natal] + " house; now it moves " +
                               ((house - natal + 12) % 12) + " houses on" + (transit.Retro(p) ? " and is retrograde." : ".") });
                }
            }
            return new[] { Reply.Ser(lines), Reply.Ser(transit.LagnaChart()) };
        }

        /// <summary>Transit/getRetPred: body = JSON list of planet indexes that are retrograde.</summary>
        static List<TransLine> Retro(JToken body)
        {
            int[] planets;
            try { planets = body?.ToObject<int[]>() ?? new int[0]; } catch { planets = new int[0]; }
            var res = new List<TransLine>();
            int n = 0;
            foreach (int p in planets.Where(x => x >= 1 && x <= 12).Distinct())
            {
                res.Add(new TransLine { lineno = ++n, id = p, planet = p, house = 0,
                    text = "Retrograde " + Names.Planet[p] + " turns " + PlanetKw[p] + " inward: results come through review and repetition." });
                res.Add(new TransLine { lineno = ++n, id = p, planet = p, house = 0,
                    text = "Revisit unfinished matters of " + PlanetKw[p] + " before starting new ones. " + Remedy[p] });
            }
            return res;
        }

        /// <summary>Transit/aspectTransit: aspects (orb 3°) of the transiting Sun..Saturn to the
        /// natal Sun..Ketu, with the dates the aspect enters and leaves the orb.</summary>
        static List<Dictionary<string, object>> TransitAspects(JObject body)
        {
            var b = BirthInput.From(body);
            var natal = Chart.Of(b);
            var t = BirthInput.Transit(body);
            double jd0 = t.Jd;
            var res = new List<Dictionary<string, object>>();
            int n = 0;
            var now = Chart.At(t, jd0);
            for (int tp = 1; tp <= 7; tp++)
                for (int np = 1; np <= 9; np++)
                {
                    int code = Astro.AspectCode(now.Lon[tp], natal.Lon[np], 3, out var name);
                    if (code == 0) continue;
                    bool In(double jd) => Astro.AspectCode(Chart.At(t, jd).Lon[tp], natal.Lon[np], 3, out _) == code;
                    double step = tp == 2 ? 0.05 : 1, a = jd0, z = jd0;
                    for (int i = 0; i < 400 && In(a - step); i++) a -= step;
                    int k = 0;
                    for (; k < 400 && In(z + step); k++) z += step;
                    res.Add(new Dictionary<string, object>
                    {
                        ["planet1"] = tp, ["planet2"] = np, ["aspectno"] = code, ["lineno"] = ++n,
                        ["text"] = Reply.Ser(new[]
                        {
                            "Transit " + Names.Planet[tp] + " " + name + " natal " + Names.Planet[np] + ": " + PlanetKw[tp] + " meet " + PlanetKw[np] + ".",
                            code == 2 || code == 3 ? "A testing contact; avoid hasty decisions." : "A supportive contact; use it for new beginnings.",
                        }),
                        ["startdate"] = Ephemeris.LocalOf(a, t.Zone),
                        ["enddate"] = k >= 400 ? null : (object)Ephemeris.LocalOf(z, t.Zone),
                    });
                }
            return res;
        }

        static readonly (string id, string en, string hi)[] Cats =
        {
            ("1", "Career", "करियर"), ("2", "Marriage", "विवाह"), ("3", "Health", "स्वास्थ्य"),
            ("4", "Finance", "धन"), ("5", "Education", "शिक्षा"), ("6", "Planet peace", "ग्रह शांति"),
        };
        static readonly (string cat, string id, string en, string hi, string[] text)[] TopicTable =
        {
            ("1", "101", "Promotion", "पदोन्नति", new[] { "Offer water to the rising Sun every morning.", "Keep your workplace clean and facing east." }),
            ("1", "102", "New job", "नई नौकरी", new[] { "Feed green fodder to a cow on Wednesdays.", "Carry a small piece of yellow cloth to interviews." }),
            ("2", "201", "Delay in marriage", "विवाह में देरी", new[] { "Worship Parvati on Mondays.", "Donate yellow sweets on Thursdays." }),
            ("2", "202", "Harmony after marriage", "वैवाहिक सुख", new[] { "Light a ghee lamp together on Fridays.", "Avoid harsh words at home on Tuesdays." }),
            ("3", "301", "Good health", "अच्छा स्वास्थ्य", new[] { "Chant the Mahamrityunjaya mantra daily.", "Donate medicines to the needy." }),
            ("4", "401", "Savings", "बचत", new[] { "Keep a silver coin in your cash box.", "Donate to the poor on Saturdays." }),
            ("4", "402", "Debt relief", "ऋण मुक्ति", new[] { "Recite the Hanuman Chalisa on Tuesdays.", "Repay even a small part of a debt on a Tuesday." }),
            ("5", "501", "Concentration", "एकाग्रता", new[] { "Offer green moong to birds on Wednesdays.", "Study facing north-east." }),
            ("6", "601", "Saturn peace", "शनि शांति", new[] { "Offer mustard oil at a Shani temple on Saturdays.", "Serve the elderly and labourers." }),
            ("6", "602", "Rahu-Ketu peace", "राहु-केतु शांति", new[] { "Feed stray dogs.", "Keep a square piece of silver with you." }),
        };

        /// <summary>[ {catid: name}, {topic: topicid} (topics of the first category) ].</summary>
        static List<Dictionary<string, string>> Categories(int lang)
        {
            var cats = Cats.ToDictionary(c => c.id, c => lang == 1 ? c.hi : c.en);
            return new List<Dictionary<string, string>> { cats, Topics(Cats[0].id, lang) };
        }

        static Dictionary<string, string> Topics(string catid, int lang) =>
            TopicTable.Where(t => t.cat == catid).ToDictionary(t => lang == 1 ? t.hi : t.en, t => t.id);

        static string[] RemedyText(string topicid, int lang) =>
            TopicTable.Where(t => t.id == topicid).Select(t => t.text).FirstOrDefault() ?? new string[0];
    }
}
