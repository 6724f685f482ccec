// Stand-in for the app's backend servers: match-making (ashtakoota guna milan), manglik dosh
// and the compatibility readings, computed from the two posted charts.
using Newtonsoft.Json.Linq;

namespace torsaTro.Server
{
    /// <summary>
    /// Registers three match routes on the given StandInServer. Guna scores the eight kootas from
    /// two Moon longitudes, boy first. getCompatible passes it Lon[2] of the two charts built from
    /// the M- and F-prefixed inputs. getMatchbyName instead builds the longitudes with Place from
    /// the queried sign and nakshatra numbers, each clamped into range first. GunaDict turns a
    /// GunaResult into "label: points of max" strings. Verdict rates the total (28 and up
    /// excellent, 18 and up good), and Details flags a zero Nadi or Bhakoot or a Gana of at most 1.
    /// getMatchpp returns Groups for one chart, or, when MDate or FDate is posted, the boy's
    /// groups, then the girl's, then the guna table. Manglik counts Mars's sign from point 0 or 2
    /// and marks the dosh cancelled by Mars's own or exalted sign, or by Jupiter 1, 5, 7 or 9 signs
    /// from Mars.
    /// </summary>
    static class Matching
    {
        public static void Register(StandInServer srv)
        {
            srv.Add("match/getMatchpp", r => Reply.Json(MatchPP(r.Obj)));
            srv.Add("match/getCompatible", r =>
            {
                var o = r.Obj;
                var m = Chart.Of(BirthInput.From(o, "M"));
                var f = Chart.Of(BirthInput.From(o, "F"));
                var g = Guna(m.Lon[2], f.Lon[2]);
                var res = GunaDict(g);
                res["result"] = CompatibilityText(o.S("MName") ?? "Boy", o.S("FName") ?? "Girl", m, f, g);
                return Reply.Json(res);
            });
            // pgMatchbyNak: signs 1..12 and nakshatras 1..27 of the two people (person 1 = boy).
            srv.Add("match/getMatchbyName", r =>
            {
                int s1 = Math.Clamp(r.QInt("rashino1", 1), 1, 12) - 1, s2 = Math.Clamp(r.QInt("rashino2", 1), 1, 12) - 1;
                int n1 = Math.Clamp(r.QInt("nakno1", 1), 1, 27) - 1, n2 = Math.Clamp(r.QInt("nakno2", 1), 1, 27) - 1;
                var g = Guna(Place(s1, n1), Place(s2, n2));
                var res = GunaDict(g, new Dictionary<string, string>
                {
                    ["Nakres"] = Names.Nak[n1] + " (" + Names.Sign[s1] + ") and " + Names.Nak[n2] + " (" + Names.Sign[s2] + "): " + g.Total + " of 36 gunas match",
                });
                res["result"] = Verdict(g.Total) + " " + Details(g);
                return Reply.Json(res);
            });
        }

        /// <summary>A longitude inside sign s and as close as possible to nakshatra n.</summary>
        static double Place(int s, int n)
        {
            double mid = (n + 0.5) * Astro.NakLen;
            return Math.Max(s * 30 + 0.5, Math.Min(s * 30 + 29.5, mid));
        }

        public sealed class GunaResult
        {
            public double Varna, Vashya, Tara, Yoni, Maitri, Gana, Bhakoot, Nadi;
            public double Total => Varna + Vashya + Tara + Yoni + Maitri + Gana + Bhakoot + Nadi;
            public int BoyNak, GirlNak, BoySign, GirlSign;
        }

        static readonly string[][] YoniEnemies =
        {
            new[] { "Ashwa", "Mahisha" }, new[] { "Gaja", "Simha" }, new[] { "Mesha", "Vanara" }, new[] { "Sarpa", "Nakula" },
            new[] { "Shwana", "Mriga" }, new[] { "Marjara", "Mushaka" }, new[] { "Gau", "Vyaghra" },
        };

        /// <summary>Ashtakoota from the two Moons (boy, girl).</summary>
        public static GunaResult Guna(double boyMoon, double girlMoon)
        {
            int bs = (int)(boyMoon / 30) % 12, gs = (int)(girlMoon / 30) % 12;
            int bn = Astro.Nak(boyMoon), gn = Astro.Nak(girlMoon);
            var g = new GunaResult { BoyNak = bn, GirlNak = gn, BoySign = bs, GirlSign = gs };
            g.Varna = Astro.VarnaOfSign(bs) >= Astro.VarnaOfSign(gs) ? 1 : 0;
            string vb = Astro.VashyaOf(boyMoon), vg = Astro.VashyaOf(girlMoon);
            g.Vashya = vb == vg ? 2 : (vb == "Manava" || vg == "Manava") && (vb == "Vanachara" || vg == "Vanachara") ? 0 : 1;
            int t1 = ((bn - gn + 27) % 27) % 9, t2 = ((gn - bn + 27) % 27) % 9;
            bool Good(int t) => t != 2 && t != 4 && t != 6;
            g.Tara = (Good(t1) ? 1.5 : 0) + (Good(t2) ? 1.5 : 0);
            string yb = Astro.YoniOf(bn), yg = Astro.YoniOf(gn);
            g.Yoni = yb == yg ? 4 : YoniEnemies.Any(p => (p[0] == yb && p[1] == yg) || (p[1] == yb && p[0] == yg)) ? 0 : 2;
            int lb = Names.SignLord[bs], lg = Names.SignLord[gs];
            int r1 = Astro.NaturalRelation(lb, lg), r2 = Astro.NaturalRelation(lg, lb);
            g.Maitri = r1 + r2 == 2 ? 5 : r1 + r2 == 1 ? 4 : r1 == 0 && r2 == 0 ? 3 : r1 + r2 == 0 ? 1 : r1 + r2 == -1 ? 0.5 : 0;
            int gb = Astro.GanaOf(bn), gg = Astro.GanaOf(gn);
            g.Gana = gb == gg ? 6 : (gb + gg == 1) ? 5 : (gb + gg == 2) ? 1 : 0;
            int d = (bs - gs + 12) % 12 + 1;
            g.Bhakoot = d == 2 || d == 12 || d == 5 || d == 9 || d == 6 || d == 8 ? 0 : 7;
            g.Nadi = Astro.NadiOf(bn) == Astro.NadiOf(gn) ? 0 : 8;
            return g;
        }

        /// <summary>The eight kootas and the total, each value a readable "name: points of max"
        /// (tabpageMatchbyname shows the values one after the other).</summary>
        static Dictionary<string, string> GunaDict(GunaResult g, Dictionary<string, string> first = null)
        {
            var d = first ?? new Dictionary<string, string>();
            void K(string key, string label, double v, int max) => d[key] = label + ": " + v + " of " + max;
            K("Varna", "Varna", g.Varna, 1); K("Vashya", "Vashya", g.Vashya, 2); K("Tara", "Tara", g.Tara, 3);
            K("Yoni", "Yoni", g.Yoni, 4); K("Graha_Maitri", "Graha Maitri", g.Maitri, 5); K("Gana", "Gana", g.Gana, 6);
            K("Bhakoot", "Bhakoot", g.Bhakoot, 7); K("Nadi", "Nadi", g.Nadi, 8); K("Total", "Total", g.Total, 36);
            return d;
        }

        static string Verdict(double total) =>
            total >= 28 ? "An excellent match." : total >= 18 ? "A good match." : "The match is below the 18 gunas usually required.";

        static string Details(GunaResult g)
        {
            var weak = new List<string>();
            if (g.Nadi == 0) weak.Add("Nadi dosh (both " + Astro.NadiName[Astro.NadiOf(g.BoyNak)] + " nadi)");
            if (g.Bhakoot == 0) weak.Add("Bhakoot dosh (" + Names.Sign[g.BoySign] + " / " + Names.Sign[g.GirlSign] + ")");
            if (g.Gana <= 1) weak.Add("Gana mismatch (" + Astro.GanaName[Astro.GanaOf(g.BoyNak)] + " / " + Astro.GanaName[Astro.GanaOf(g.GirlNak)] + ")");
            return weak.Count == 0 ? "No major dosh between the two Moons." : "Points to consider: " + string.Join(", ", weak) + ".";
        }

        static string CompatibilityText(string boy, string girl, Chart m, Chart f, GunaResult g)
        {
            var mm = Manglik(m, 0); var fm = Manglik(f, 0);
            string mang = mm.manglik == fm.manglik
                ? (mm.manglik ? "Both charts are manglik, so the dosh balances out." : "Neither chart is manglik.")
                : (mm.manglik ? boy : girl) + "'s chart is manglik and the other is not; a remedy is advised.";
            return boy + " (Moon in " + Names.Nak[g.BoyNak] + ", " + Names.Sign[g.BoySign] + ") and " + girl + " (Moon in " +
                   Names.Nak[g.GirlNak] + ", " + Names.Sign[g.GirlSign] + ") match " + g.Total + " of 36 gunas. " +
                   Verdict(g.Total) + " " + Details(g) + " " + mang;
        }

        /// <summary>Mars in houses 1, 2, 4, 7, 8 or 12 counted from the ascendant (from = 0) or
        /// from the Moon (from = 2); cancelled when Mars is in its own or exalted sign or joined
        /// or aspected by Jupiter.</summary>
        public static (bool manglik, int house, bool cancelled, string why) Manglik(Chart c, int from)
        {
            int house = (c.Sign(3) - c.Sign(from) + 12) % 12 + 1;
            bool m = house == 1 || house == 2 || house == 4 || house == 7 || house == 8 || house == 12;
            int ms = c.Sign(3);
            int jFromMars = (c.Sign(5) - ms + 12) % 12 + 1;
            string why = ms == 0 || ms == 7 ? "Mars is in its own sign " + Names.Sign[ms]
                       : ms == 9 ? "Mars is exalted in Capricorn"
                       : jFromMars == 1 || jFromMars == 5 || jFromMars == 7 || jFromMars == 9 ? "Jupiter joins or aspects Mars"
                       : null;
            return (m, house, m && why != null, why);
        }

        /// <summary>match/getMatchpp: for a torsatro, groups [0] lagna chart, [1] moon chart,
        /// [2] planet rows (getpp keys), [3] lagna manglik + parihar, [4] moon manglik. For clsTorsatroMM the
        /// same five groups for the boy, then for the girl, then [10] the guna table.</summary>
        static List<List<Dictionary<string, string>>> MatchPP(JObject o)
        {
            if (o.S("MDate") != null || o.S("FDate") != null)
            {
                var m = Chart.Of(BirthInput.From(o, "M"));
                var f = Chart.Of(BirthInput.From(o, "F"));
                var all = Groups(m, o.S("MName") ?? "Boy");
                all.AddRange(Groups(f, o.S("FName") ?? "Girl"));
                var g = GunaDict(Guna(m.Lon[2], f.Lon[2]));
                all.Add(new List<Dictionary<string, string>> { g });
                return all;
            }
            var c = Chart.Of(BirthInput.From(o));
            return Groups(c, o.S("Name") ?? "");
        }

        static List<List<Dictionary<string, string>>> Groups(Chart c, string name)
        {
            var lagna = c.LagnaChart();
            var moon = c.LagnaChart();
            foreach (var row in moon) row["House"] = ((int.Parse(row["Rashi"]) - c.Sign(2) + 12) % 12 + 1).ToString();
            var pp = new List<Dictionary<string, string>>();
            for (int p = 0; p < 13; p++) { var r = Astro.PointRow(c.Lon[p]); r["Planet"] = p.ToString(); r["Planets"] = p.ToString(); pp.Add(r); }
            var lm = Manglik(c, 0); var mm = Manglik(c, 2);
            string Pos(int house) => "Mars in " + Names.Ordinal[house] + " house (" + Names.Sign[c.Sign(3)] + ")";
            string Res((bool manglik, int house, bool cancelled, string why) x) =>
                !x.manglik ? "Not Manglik" : x.cancelled ? "Manglik, cancelled: " + x.why : "Manglik";
            var first = new Dictionary<string, string> { ["chart"] = "Lagna Chart", ["Position"] = Pos(lm.house), ["Result"] = Res(lm) };
            if (lm.manglik)
            {
                first["Prediction"] = Reply.Ser(new[]
                {
                    "Mars in the " + Names.Ordinal[lm.house] + " house from the ascendant is counted as manglik dosh; it is said to bring haste and friction into married life.",
                    (string.IsNullOrEmpty(name) ? "In this chart" : "In " + name + "'s chart") + " Mars is in " + Names.Sign[c.Sign(3)] +
                        (lm.cancelled ? "; the dosh is cancelled because " + lm.why.ToLowerInvariant() + "." : " with no cancelling factor, so the dosh stands.") +
                        (mm.manglik ? " It is also present from the Moon." : " It is not present from the Moon."),
                    lm.cancelled ? "" : "Recite the Hanuman Chalisa on Tuesdays, offer red lentils, and prefer a partner whose chart is also manglik.",
                });
            }
            string parihar = !lm.manglik && !mm.manglik ? "No parihar needed: the chart is not manglik."
                : lm.cancelled || mm.cancelled ? "Parihar present: " + (lm.why ?? mm.why) + "."
                : "No parihar found in the chart; match with a manglik partner.";
            return new List<List<Dictionary<string, string>>>
            {
                lagna, moon, pp,
                new List<Dictionary<string, string>> { first, new Dictionary<string, string> { ["parihar"] = parihar } },
                new List<Dictionary<string, string>> { new Dictionary<string, string> { ["chart"] = "Moon Chart", ["Position"] = Pos(mm.house), ["Result"] = Res(mm) } },
            };
        }
    }
}
