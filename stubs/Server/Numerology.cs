// Stand-in for the app's backend servers: numerology readings (name number, birth and life
// path numbers, personal day/month/year), nakshatra phal and the name lists (suggested names,
// naamkaran from the Moon's nakshatra quarter).
using Newtonsoft.Json.Linq;

namespace torsaTro.Server
{
    /// <summary>
    /// Builds the numerology and name-list replies for the routes that Register adds. Each handler
    /// reads the request's JSON body, or for suggested names its query, and returns the serialized
    /// result. A name number is the sum of its letter values, taken from the Chaldean table or as
    /// (letter index mod 9) + 1. Reduce then folds digit sums down to 1..9, with 0 becoming 9, and
    /// that number indexes the Num planet and trait table. Birth-number, life-path, personal
    /// day/month/year and nakshatra readings all pass their numbers through Reduce. Naamkaran takes
    /// the Moon's nakshatra and quarter from Chart. It then widens the search from the quarter's
    /// syllable, to any syllable of that nakshatra, to that syllable's first letter, until some
    /// names from the fixed table match. The gender filter applies only for "m" or "f".
    /// </summary>
    static class Numerology
    {
        // Name|gender|meaning
        static readonly string[] NameTable =
        {
            "Aarav|m|peaceful", "Aditya|m|the sun", "Ajay|m|unconquered", "Akash|m|the sky", "Amit|m|infinite", "Anand|m|joy",
            "Arjun|m|bright", "Ashok|m|without sorrow", "Bharat|m|one who is cherished", "Bhaskar|m|the sun", "Bhushan|m|ornament",
            "Chandan|m|sandalwood", "Chetan|m|consciousness", "Chirag|m|lamp", "Chaitanya|m|awareness", "Deepak|m|lamp", "Dev|m|divine",
            "Dhruv|m|the pole star", "Dhanush|m|bow", "Dinesh|m|lord of the day", "Gaurav|m|pride", "Girish|m|lord of the mountains",
            "Gopal|m|protector of cows", "Harish|m|lord Vishnu", "Hemant|m|early winter", "Himesh|m|king of snow", "Ishaan|m|lord Shiva",
            "Jay|m|victory", "Jatin|m|ascetic", "Jignesh|m|curiosity", "Kabir|m|great", "Kamal|m|lotus", "Karan|m|a hero of the Mahabharata",
            "Keshav|m|lord Krishna", "Kunal|m|lotus", "Lakshay|m|aim", "Lalit|m|graceful", "Lokesh|m|lord of the world", "Madhav|m|lord Krishna",
            "Manish|m|lord of the mind", "Mohan|m|charming", "Mukesh|m|lord Shiva", "Naveen|m|new", "Nikhil|m|complete", "Om|m|the sacred syllable",
            "Pankaj|m|lotus", "Pranav|m|the sacred Om", "Prem|m|love", "Rahul|m|efficient", "Raj|m|kingdom", "Rakesh|m|the moon",
            "Ravi|m|the sun", "Rohan|m|ascending", "Rudra|m|lord Shiva", "Sachin|m|pure", "Sanjay|m|triumphant", "Suresh|m|lord of the gods",
            "Shyam|m|lord Krishna", "Tarun|m|young", "Tejas|m|brilliance", "Uday|m|rising", "Umesh|m|lord Shiva", "Varun|m|god of water",
            "Vikas|m|progress", "Vivek|m|wisdom", "Yash|m|fame", "Yogesh|m|lord of yoga", "Yuvraj|m|prince", "Eshan|m|lord Shiva", "Ojas|m|vitality",
            "Aarti|f|prayer", "Aditi|f|mother of the gods", "Anjali|f|offering", "Ananya|f|unique", "Bhavna|f|feeling", "Bhumi|f|the earth",
            "Bhakti|f|devotion", "Chandni|f|moonlight", "Charu|f|beautiful", "Chhaya|f|shadow", "Deepa|f|lamp", "Devika|f|little goddess",
            "Divya|f|divine", "Dhara|f|the earth", "Gauri|f|goddess Parvati", "Gita|f|song", "Ganga|f|the holy river", "Gunjan|f|humming",
            "Heena|f|henna", "Hema|f|golden", "Isha|f|goddess", "Ira|f|the earth", "Jaya|f|victory", "Jyoti|f|light", "Jhanvi|f|the river Ganga",
            "Kavya|f|poetry", "Kiran|f|ray of light", "Komal|f|tender", "Ketaki|f|a flower", "Lata|f|creeper", "Leela|f|divine play",
            "Lavanya|f|grace", "Madhu|f|honey", "Meera|f|devotee of Krishna", "Mohini|f|enchanting", "Mamta|f|affection", "Naina|f|eyes",
            "Neha|f|love", "Nidhi|f|treasure", "Nupur|f|anklet", "Pallavi|f|new leaves", "Pooja|f|worship", "Priya|f|beloved", "Poonam|f|full moon",
            "Radha|f|beloved of Krishna", "Rekha|f|line", "Riya|f|singer", "Rupa|f|beauty", "Ritu|f|season", "Sarita|f|river", "Sita|f|wife of Rama",
            "Sunita|f|well-mannered", "Swati|f|a star", "Shreya|f|auspicious", "Shanti|f|peace", "Tanvi|f|delicate", "Tara|f|star", "Tulsi|f|holy basil",
            "Uma|f|goddess Parvati", "Usha|f|dawn", "Vandana|f|worship", "Varsha|f|rain", "Vidya|f|knowledge", "Veena|f|a musical instrument",
            "Yamini|f|night", "Yashoda|f|mother of Krishna", "Yogita|f|one who concentrates", "Esha|f|desire", "Ojasvi|f|radiant",
        };

        static readonly (string Planet, string Trait, string Colour, string Day, string Stone)[] Num =
        {
            ("", "", "", "", ""),
            ("Sun", "a born leader, independent and ambitious", "gold and orange", "Sunday", "ruby"),
            ("Moon", "gentle, imaginative and sensitive", "white and cream", "Monday", "pearl"),
            ("Jupiter", "cheerful, expressive and disciplined", "yellow", "Thursday", "yellow sapphire"),
            ("Rahu", "practical, unconventional and hard-working", "blue and grey", "Saturday", "hessonite"),
            ("Mercury", "quick-witted, adaptable and fond of travel", "green", "Wednesday", "emerald"),
            ("Venus", "warm, artistic and devoted to family", "pink and light blue", "Friday", "diamond"),
            ("Ketu", "thoughtful, intuitive and spiritual", "white and light green", "Monday", "cat's eye"),
            ("Saturn", "patient, serious and persevering", "dark blue and black", "Saturday", "blue sapphire"),
            ("Mars", "energetic, courageous and direct", "red", "Tuesday", "red coral"),
        };

        static readonly int[] Chaldean = { 1, 2, 3, 4, 5, 8, 3, 5, 1, 1, 2, 3, 4, 5, 7, 8, 1, 2, 3, 4, 6, 6, 6, 5, 1, 7 };

        public static void Register(StandInServer srv, Store st)
        {
            srv.Add("numero/NamePred", r => Reply.Json(NamePred(r.Obj)));
            srv.Add("numero/getNakphal", r => Reply.Json(NakPhal(Chart.Of(BirthInput.From(r.Obj)))));
            srv.Add("numero/getPrediction", r => Reply.Json(Readings(r.Obj)));
            srv.Add("numero/getnumPrediction", r => Reply.Json(Readings(r.Obj)));
            srv.Add("numero/getDailyPrediction", r => Reply.Json(Daily(r.Obj, Store.Now())));
            srv.Add("Common/getSuggestedNames", r =>
            {
                string prefix = (r.Q("name") ?? "").Trim();
                string g = Gender(r.Q("gender"));
                return Reply.Json(Names(n => prefix.Length > 0 && n.name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase), g));
            });
            srv.Add("Common/getNames", r => Reply.Json(Naamkaran(r.Obj)));
        }

        public static int Reduce(int n)
        {
            n = Math.Abs(n);
            while (n > 9) { int s = 0; while (n > 0) { s += n % 10; n /= 10; } n = s; }
            return n == 0 ? 9 : n;
        }

        static int DigitSum(string s) => s.Where(char.IsDigit).Sum(c => c - '0');

        public static int NameCompound(string name, bool chaldean)
        {
            int sum = 0;
            foreach (char ch in (name ?? "").ToUpperInvariant())
                if (ch >= 'A' && ch <= 'Z') sum += chaldean ? Chaldean[ch - 'A'] : (ch - 'A') % 9 + 1;
            return sum;
        }

        static string Gender(string g)
        {
            g = (g ?? "").Trim().ToLowerInvariant();
            return g == "1" || g.StartsWith("f") ? "f" : g == "0" || g.StartsWith("m") ? "m" : "";
        }

        static List<Dictionary<string, string>> Names(Func<(string name, string g, string meaning), bool> pred, string gender)
        {
            return NameTable.Select(s => s.Split('|')).Select(c => (name: c[0], g: c[1], meaning: c[2]))
                .Where(n => (gender == "" || n.g == gender) && pred(n))
                .Select(n => new Dictionary<string, string> { ["Name"] = n.name, ["Meaning"] = n.meaning + " (name number " + Reduce(NameCompound(n.name, true)) + ")" })
                .ToList();
        }

        /// <summary>Common/getNames: [heading, JSON list of {Name, Meaning}] for names that begin
        /// with the syllable of the Moon's nakshatra quarter (or another syllable of that
        /// nakshatra, or its first letter).</summary>
        static string[] Naamkaran(JObject o)
        {
            var c = Chart.Of(BirthInput.From(o));
            int nak = c.NakOf(2), pad = Astro.Pad(c.Lon[2]);
            string syl = Server.Names.Syllable[nak * 4 + pad - 1];
            var all = Enumerable.Range(0, 4).Select(i => Server.Names.Syllable[nak * 4 + i]).ToList();
            string g = Gender(o.S("gender"));
            var list = Names(n => n.name.StartsWith(syl, StringComparison.OrdinalIgnoreCase), g);
            if (list.Count == 0) list = Names(n => all.Any(s => n.name.StartsWith(s, StringComparison.OrdinalIgnoreCase)), g);
            if (list.Count == 0) list = Names(n => n.name.StartsWith(syl.Substring(0, 1), StringComparison.OrdinalIgnoreCase), g);
            string heading = "Naamakshar: " + syl + " (" + Server.Names.Nak[nak] + " pada " + pad + ", Moon in " + Server.Names.Sign[c.Sign(2)] +
                             "). Letters of this nakshatra: " + string.Join(", ", all);
            return new[] { heading, Reply.Ser(list) };
        }

        public static string VargaOfLetter(string syl)
        {
            string s = (syl ?? "").ToLowerInvariant();
            if (s.Length == 0) return "";
            if ("aeiou".Contains(s[0])) return "Garuda (A varga)";
            if (s.StartsWith("ch") || s.StartsWith("j")) return "Simha (Cha varga)";
            if (s.StartsWith("sh") || s.StartsWith("s") || s.StartsWith("h")) return "Mesha (Sha varga)";
            if ("kg".Contains(s[0])) return "Marjara (Ka varga)";
            if ("td".Contains(s[0])) return "Shwana (Ta varga)";
            if (s[0] == 'n') return "Sarpa (Ta varga)";
            if ("pbm".Contains(s[0])) return "Mushaka (Pa varga)";
            return "Mriga (Ya varga)";
        }

        /// <summary>numero/NamePred: reading lines for the name number.</summary>
        static string[] NamePred(JObject o)
        {
            string name = (o.S("Name") ?? "").Trim();
            bool chal = o["blnUseChaldean"] == null || o.B("blnUseChaldean");
            int compound = NameCompound(name, chal), n = Reduce(compound);
            int birth = Reduce(BirthInput.Int(o.S("Date")));
            string first = name.Split(' ', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? name;
            var lines = new List<string>
            {
                "The name " + name + " adds up to " + compound + " (" + (chal ? "Chaldean" : "Pythagorean") + "), which reduces to " + n + ", ruled by " + Num[n].Planet + ".",
                "Number " + n + " marks a person who is " + Num[n].Trait + ".",
                "The first name " + first + " begins with " + (first.Length > 0 ? first.Substring(0, 1).ToUpperInvariant() : "-") +
                    ", which sets the first impression others have of you.",
                n == birth ? "Your name number matches your birth number " + birth + ": name and nature pull in the same direction."
                    : "Your birth number is " + birth + " (" + Num[birth].Planet + "); the name number " + n + " adds " + Num[n].Trait.Split(',')[0] + " to it.",
                "Favourable day: " + Num[n].Day + "; colour: " + Num[n].Colour + ".",
            };
            return lines.ToArray();
        }

        /// <summary>numero/getNakphal: five readings (physical features, character and events,
        /// education and profession, family life, health) for the Moon's nakshatra.</summary>
        static string[] NakPhal(Chart c)
        {
            int nak = c.NakOf(2), pad = Astro.Pad(c.Lon[2]), lord = Astro.Lord(c.Lon[2], 1), sign = c.Sign(2);
            string nm = Server.Names.Nak[nak], ln = Server.Names.Planet[lord];
            string gana = Astro.GanaName[Astro.GanaOf(nak)];
            return new[]
            {
                "Born in " + nm + " (pada " + pad + "), ruled by " + ln + ", you are likely to have a " + (Astro.GanaOf(nak) == 0 ? "pleasant and gentle" : Astro.GanaOf(nak) == 1 ? "balanced and expressive" : "striking and forceful") + " appearance.",
                "The " + gana + " gana of " + nm + " and the Moon in " + Server.Names.Sign[sign] + " make you " + SignTrait(sign) + "; events in life follow the periods of " + ln + ".",
                "In studies and work " + ln + " favours fields of " + Predictions_Kw(lord) + ".",
                "In family life the Moon in the " + Server.Names.Ordinal[c.House(2)] + " house brings attention to " + Predictions.HouseKw[c.House(2)] + ".",
                "For health, watch the body parts ruled by " + Server.Names.Sign[sign] + "; " + ln + " periods call for rest and regular habits.",
            };
        }

        static string SignTrait(int s) => new[]
        {
            "bold and impulsive", "steady and sensual", "curious and talkative", "caring and emotional", "proud and generous", "precise and practical",
            "balanced and sociable", "intense and secretive", "optimistic and principled", "ambitious and patient", "independent and humane", "gentle and intuitive",
        }[s];

        static string Predictions_Kw(int p) => new[]
        {
            "", "government and administration", "care, food and the public", "engineering, land and defence", "commerce, writing and accounts",
            "teaching, law and finance", "arts, design and hospitality", "industry, labour and research", "technology and foreign trade", "medicine and spiritual work",
        }[Math.Clamp(p, 0, 9)];

        /// <summary>numero/getPrediction (the list clsNumerology.getnumPRedictionres stores in
        /// Properties["Prediction"]): clsnumprediction rows {id, paragraph, prediction} with ids
        /// character&lt;day&gt;, health, vocation, marriageandfriends, husband/wife, fortunatedays,
        /// luckycolors, importantyears, luckyjewelsandstones, qg, qd and finance (+ number).</summary>
        static List<Dictionary<string, string>> Readings(JObject o)
        {
            int day = BirthInput.Int(o.S("Date")), month = BirthInput.Int(o.S("Month")), year = BirthInput.Int(o.S("Year"));
            if (day < 1) day = 1;
            int bn = Reduce(day), lp = Reduce(DigitSum(o.S("Date") + o.S("Month") + o.S("Year")));
            string name = o.S("Name") ?? "";
            var rows = new List<Dictionary<string, string>>();
            void Add(string id, string para, string text) => rows.Add(new Dictionary<string, string> { ["id"] = id, ["paragraph"] = para, ["prediction"] = text });
            var fortunate = Enumerable.Range(0, 4).Select(k => lp + 9 * k).Where(d => d <= 31).ToList();
            var ages = Enumerable.Range(0, 8).Select(k => lp + 9 * k).ToList();
            Add("character" + day, "Character", (name.Length > 0 ? name + ", born" : "Born") + " on day " + day + " (birth number " + bn + ", " + Num[bn].Planet + "), you are " + Num[bn].Trait + ".");
            Add("health" + bn, "Health", "Number " + bn + " people should guard " + new[] { "", "the heart and eyes", "digestion and fluids", "the liver and nerves", "the nerves and sleep", "the skin and nerves", "the throat and kidneys", "digestion and skin", "bones, joints and teeth", "blood pressure and fevers" }[bn] + ".");
            Add("vocation" + bn, "Vocation", "Suitable work: " + Predictions_Kw(new[] { 0, 1, 2, 5, 8, 4, 6, 9, 7, 3 }[bn]) + ".");
            Add("marriageandfriends" + bn, "Marriage and friends", "You get on best with numbers " + string.Join(", ", Friendly(bn)) + "; friends value you for being " + Num[bn].Trait + ".");
            Add("husband" + bn, "Married life", "As a husband, number " + bn + " is " + Num[bn].Trait + "; a partner born on " + string.Join(", ", Friendly(bn)) + " suits you.");
            Add("wife" + bn, "Married life", "As a wife, number " + bn + " is " + Num[bn].Trait + "; a partner born on " + string.Join(", ", Friendly(bn)) + " suits you.");
            Add("fortunatedays" + lp, "Fortunate days", "Life path " + lp + ": dates " + string.Join(", ", fortunate) + " of any month, especially on " + Num[lp].Day + ".");
            Add("luckycolors" + lp, "Lucky colours", Num[lp].Colour + ".");
            Add("importantyears" + lp, "Important years", "Ages " + string.Join(", ", ages) + (year > 0 ? " (years " + string.Join(", ", ages.Select(a => year + a)) + ")" : "") + ".");
            Add("luckyjewelsandstones" + lp, "Lucky jewels", Num[lp].Stone + ", worn on " + Num[lp].Day + ".");
            Add("qg" + bn, "Good qualities", "You are " + Num[bn].Trait + ".");
            Add("qd" + bn, "Drawbacks", "Number " + bn + " can overdo its strengths: " + new[] { "", "pride", "moodiness", "restlessness", "stubbornness", "impatience", "possessiveness", "aloofness", "pessimism", "anger" }[bn] + " needs watching.");
            Add("finance" + lp, "Finance", "Money comes through " + Predictions_Kw(new[] { 0, 1, 2, 5, 8, 4, 6, 9, 7, 3 }[lp]) + "; " + Num[lp].Day + "s suit important payments.");
            return rows;
        }

        // The numbers friendly to 1..9, as the app's own summary (clsNumerology) lists them.
        static readonly string[] FriendlyNums = { "", "1,2,3,9", "1,2,5", "1,2,3,9", "4,5,6,8", "1,5,6", "5,6,8", "1,2,3,7,9", "4,5,6,8", "1,2,3,7,9" };

        static IEnumerable<string> Friendly(int n) => FriendlyNums[n].Split(',');

        static readonly string[] Personal =
        {
            "", "a time to begin new things and take the lead", "a time for patience, partnership and listening",
            "a time for expression, friends and creativity", "a time for hard work and putting things in order",
            "a time of change, travel and new contacts", "a time for home, family and responsibility",
            "a time for reflection, study and rest", "a time for business, money and decisions", "a time to finish and let go",
        };

        /// <summary>numero/getDailyPrediction (clsPredictions.getDailyPredictionres): [today, this
        /// month, this year, tomorrow] from the personal day, month and year numbers.</summary>
        static string[] Daily(JObject o, DateTime now)
        {
            int day = BirthInput.Int(o.S("Date")), month = BirthInput.Int(o.S("Month"));
            int py = Reduce(day + month + DigitSum(now.Year.ToString()));
            int pm = Reduce(py + now.Month);
            int pd = Reduce(pm + now.Day);
            int pt = Reduce(pm + now.AddDays(1).Day);
            if (now.AddDays(1).Month != now.Month) pt = Reduce(Reduce(py + now.AddDays(1).Month) + now.AddDays(1).Day);
            return new[]
            {
                "Your personal day number is " + pd + ". Today is " + Personal[pd] + ". Favourable colour: " + Num[pd].Colour + ".",
                "Your personal month number is " + pm + ": " + now.ToString("MMMM") + " is " + Personal[pm] + ".",
                "Your personal year number for " + now.Year + " is " + py + ": this year is " + Personal[py] + ".",
                "Tomorrow your personal day number is " + pt + ". It is " + Personal[pt] + ".",
            };
        }
    }
}
