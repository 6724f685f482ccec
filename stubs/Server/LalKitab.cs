// Stand-in for the app's backend servers: Lal Kitab routes (planet states, readings, planet
// combinations, definitions, the annual chart), from the posted chart's houses with simple rules.
using Newtonsoft.Json.Linq;

namespace torsaTro.Server
{
    /// <summary>
    /// Registers five Lal Kitab routes on the given StandInServer. Each handler builds a Chart from
    /// the posted object with Chart.Of(BirthInput.From(...)) and answers with Reply.Json of one of
    /// the static builders. Every builder works only from the house that each planet 1..9 occupies.
    /// In lists the planets in one house, and States turns fixed house rules into the planet-state
    /// rows. Readings and Paribhasha compare each house with the Pakka table, and Combinations
    /// reports the houses that hold two or more planets. Varshphal moves every planet on one house
    /// per year between the birth year and the queried year (by default the year of Store.Now()),
    /// wrapping past house 12, with the age never below 0.
    /// </summary>
    static class LalKitab
    {
        // Permanent (pakka) house of each planet 1..9.
        static readonly int[] Pakka = { 0, 1, 4, 3, 7, 2, 7, 10, 12, 6 };

        public static void Register(StandInServer srv)
        {
            srv.Add("LalKitab/getLalkitabGrah", r => Reply.Json(States(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("LalKitab/getLalkitabPred", r => Reply.Json(Readings(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("LalKitab/getCombinationPred", r => Reply.Json(Combinations(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("LalKitab/getGrahParibhasha", r => Reply.Json(Paribhasha(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("LalKitab/getVarshphal", r => Reply.Json(Varshphal(Chart.Of(BirthInput.From(r.Obj)), r.QInt("year", Store.Now().Year))));
        }

        static List<int> In(Chart c, int house) => Enumerable.Range(1, 9).Where(p => c.House(p) == house).ToList();

        /// <summary>Planet states for planetposLalkitab: andheGrah, ratandhgrah, dharmigrah,
        /// muqablekgrah as string[1,3] ["true"|"false", planet, planet]; takravkegrah as
        /// {planet: text}; soyahuagrah as the planets whose 7th house is empty.</summary>
        static Dictionary<string, string> States(Chart c)
        {
            string[,] Row(bool flag, int a, int b) => new string[,] { { flag ? "true" : "false", a.ToString(), b.ToString() } };
            int[] maleficIn10 = In(c, 10).Where(p => p == 7 || p == 8 || p == 9).ToArray();
            int[] lightIn4 = In(c, 4).Where(p => p == 1 || p == 2).ToArray();
            bool blind = maleficIn10.Length > 0 && lightIn4.Length > 0;
            bool nightBlind = c.House(1) == 4 && c.House(7) == 7;
            int dharmi = c.House(5) == 4 ? 5 : c.House(7) == 11 ? 7 : c.House(5) == c.House(7) ? 5 : 0;
            int m1 = 0, m2 = 0;
            foreach (int a in In(c, 1))
                foreach (int b in In(c, 7))
                    if (a <= 7 && b <= 7 && Astro.NaturalRelation(a, b) < 0) { m1 = a; m2 = b; }
            var takrav = new Dictionary<int, string>();
            for (int a = 1; a <= 9; a++)
                for (int b = 1; b <= 9; b++)
                    if (a != b && (c.House(b) - c.House(a) + 12) % 12 == 7 && !takrav.ContainsKey(a))
                        takrav[a] = Names.Planet[a] + " in house " + c.House(a) + " clashes with " + Names.Planet[b] + " in house " + c.House(b);
            var asleep = Enumerable.Range(1, 9).Where(p => In(c, (c.House(p) + 5) % 12 + 1).Count == 0).ToArray();
            return new Dictionary<string, string>
            {
                ["andheGrah"] = Reply.Ser(Row(blind, maleficIn10.FirstOrDefault(), lightIn4.FirstOrDefault())),
                ["ratandhgrah"] = Reply.Ser(Row(nightBlind, 1, 7)),
                ["dharmigrah"] = Reply.Ser(Row(dharmi > 0, dharmi, 0)),
                ["muqablekgrah"] = Reply.Ser(Row(m1 > 0, m1, m2)),
                ["takravkegrah"] = Reply.Ser(takrav),
                ["soyahuagrah"] = Reply.Ser(asleep),
            };
        }

        static string HouseText(int p, int h)
        {
            string place = h == Pakka[p] ? "its own pakka ghar" : "house " + h;
            return Names.Planet[p] + " in " + place + " acts on " + Predictions.HouseKw[h] + ".";
        }

        /// <summary>"N-Grahphal" and "N-Upaay" for planets 1..9 (JSON string arrays).</summary>
        static Dictionary<string, string> Readings(Chart c)
        {
            var res = new Dictionary<string, string>();
            for (int p = 1; p <= 9; p++)
            {
                int h = c.House(p);
                bool good = h == Pakka[p] || h == 1 || h == 5 || h == 9 || h == 11;
                res[p + "-Grahphal"] = Reply.Ser(new[]
                {
                    HouseText(p, h),
                    good ? "It gives good results in " + Predictions.HouseKw[h] + "." : "It needs care in " + Predictions.HouseKw[h] + ".",
                });
                res[p + "-Upaay"] = Reply.Ser(good ? new[] { "" } : new[] { LkRemedy[p] });
            }
            return res;
        }

        static readonly string[] LkRemedy =
        {
            "", "Throw a copper coin into flowing water.", "Keep water in a silver vessel by the bed at night.", "Offer sweets at a Hanuman temple.",
            "Feed green fodder to cows.", "Apply saffron on the forehead.", "Donate curd and camphor.", "Offer mustard oil to a Shani idol.",
            "Keep a solid silver ball in your pocket.", "Feed dogs and keep a dog at home.",
        };

        /// <summary>Planets sharing a house: [{plnum "a-b", house, text}].</summary>
        static List<Dictionary<string, string>> Combinations(Chart c)
        {
            var res = new List<Dictionary<string, string>>();
            for (int h = 1; h <= 12; h++)
            {
                var ps = In(c, h);
                if (ps.Count < 2) continue;
                res.Add(new Dictionary<string, string>
                {
                    ["plnum"] = string.Join("-", ps), ["house"] = h.ToString(),
                    ["text"] = string.Join(", ", ps.Select(p => Names.Planet[p])) + " together in house " + h + " join their themes in " +
                               Predictions.HouseKw[h] + (ps.Any(p => p >= 7) ? "; the malefic among them sets the tone." : "; a helpful union."),
                });
            }
            return res;
        }

        /// <summary>Definitions of each planet 1..9 in its house: {"N": JSON string array}.</summary>
        static Dictionary<string, string> Paribhasha(Chart c)
        {
            var res = new Dictionary<string, string>();
            for (int p = 1; p <= 9; p++)
            {
                int h = c.House(p);
                res[p.ToString()] = Reply.Ser(new[]
                {
                    HouseText(p, h),
                    "Pakka ghar of " + Names.Planet[p] + ": house " + Pakka[p] + (h == Pakka[p] ? " (it is at home)." : "; it is " + ((h - Pakka[p] + 12) % 12) + (((h - Pakka[p] + 12) % 12) == 1 ? " house" : " houses") + " on from there."),
                    "Sign at birth: " + Names.Sign[c.Sign(p)] + ".",
                });
            }
            return res;
        }

        /// <summary>Annual chart of the given year: each planet moves on one house per year of
        /// age from its birth house; house 1 is drawn as the first sign.</summary>
        static Dictionary<string, string> Varshphal(Chart c, int year)
        {
            int age = Math.Max(0, year - c.In.Local.Year);
            int Annual(int h) => (h - 1 + age) % 12 + 1;
            var rows = new List<Dictionary<string, string>>
            {
                new Dictionary<string, string> { ["Planets"] = "0", ["Rashi"] = "0", ["House"] = "1", ["Degree"] = "00:00:00" },
            };
            var pred = new List<string> { "Year " + year + " (age " + age + "):" };
            for (int p = 1; p <= 9; p++)
            {
                int h = Annual(c.House(p));
                rows.Add(new Dictionary<string, string> { ["Planets"] = p.ToString(), ["Rashi"] = (h - 1).ToString(), ["House"] = h.ToString(), ["Degree"] = Names.Dms(c.Lon[p] % 30) });
                pred.Add(Names.Planet[p] + " in house " + h + " this year: " + Predictions.HouseKw[h] + (h == Pakka[p] ? " are well supported." : " need attention."));
            }
            return new Dictionary<string, string> { ["chart"] = Reply.Ser(rows), ["Prediction"] = Reply.Ser(pred) };
        }
    }
}
