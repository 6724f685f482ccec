// Stand-in for the app's backend servers: the atlas (a small built-in table of real places,
// searched by prefix), the country list and the war/summer-time check.
using System.Globalization;

namespace torsaTro.Server
{
    /// <summary>
    /// Answers the atlas and war-time routes from two fixed in-code tables: countries with a zone
    /// and a rule code, and places whose "|"-separated rows are parsed once into Place objects.
    /// Place search matches a case-insensitive name prefix and, if given, an exact country.
    /// PlaceJson and CountryJson split the hemisphere letter off latitude and longitude, and turn
    /// the zone into a meridian of zone hours times 15, written as degrees.minutes with W for
    /// negative zones. WarHours finds the country by exact name or, failing that, by a prefix
    /// longer than one character, and returns 1 or 0 from that country's rule. Place JSON always
    /// reports zero war time. The chkwt route uses the current time for an invalid date, and when
    /// no country name is given it takes the country of the first place matching the place prefix.
    /// </summary>
    static class Places
    {
        public static readonly DateTime WartimeUpdatedAt = new DateTime(2024, 1, 1);

        sealed class Place
        {
            public string Name, State, Country, Lat, Lon, Zone;
        }

        sealed class Country
        {
            public string Name, Zone, Rule;
        }

        // Country, time zone (h.mm), summer/war-time rule.
        static readonly Country[] Countries =
        {
            new Country { Name = "India", Zone = "5.30", Rule = "IN" },
            new Country { Name = "Nepal", Zone = "5.45", Rule = "" },
            new Country { Name = "Bangladesh", Zone = "6.00", Rule = "IN" },
            new Country { Name = "Pakistan", Zone = "5.00", Rule = "IN" },
            new Country { Name = "Sri Lanka", Zone = "5.30", Rule = "" },
            new Country { Name = "United Arab Emirates", Zone = "4.00", Rule = "" },
            new Country { Name = "United Kingdom", Zone = "0.00", Rule = "UK" },
            new Country { Name = "France", Zone = "1.00", Rule = "EU" },
            new Country { Name = "Germany", Zone = "1.00", Rule = "EU" },
            new Country { Name = "Netherlands", Zone = "1.00", Rule = "EU" },
            new Country { Name = "Spain", Zone = "1.00", Rule = "EU" },
            new Country { Name = "Italy", Zone = "1.00", Rule = "EU" },
            new Country { Name = "USA", Zone = "-5.00", Rule = "US" },
            new Country { Name = "Canada", Zone = "-5.00", Rule = "US" },
            new Country { Name = "Australia", Zone = "10.00", Rule = "AU" },
            new Country { Name = "Singapore", Zone = "8.00", Rule = "" },
            new Country { Name = "Japan", Zone = "9.00", Rule = "" },
            new Country { Name = "China", Zone = "8.00", Rule = "" },
            new Country { Name = "Russia", Zone = "3.00", Rule = "" },
            new Country { Name = "South Africa", Zone = "2.00", Rule = "" },
            new Country { Name = "Kenya", Zone = "3.00", Rule = "" },
        };

        // name|state|country|lat|long|zone (degrees.minutes, hours.minutes)
        static readonly Place[] Table = new[]
        {
            "Delhi|Delhi|India|28.40N|77.13E|5.30", "New Delhi|Delhi|India|28.36N|77.12E|5.30",
            "Mumbai|Maharashtra|India|18.58N|72.50E|5.30", "Pune|Maharashtra|India|18.31N|73.51E|5.30",
            "Nagpur|Maharashtra|India|21.09N|79.05E|5.30", "Kolkata|West Bengal|India|22.34N|88.22E|5.30",
            "Chennai|Tamil Nadu|India|13.05N|80.16E|5.30", "Bengaluru|Karnataka|India|12.58N|77.35E|5.30",
            "Hyderabad|Telangana|India|17.23N|78.29E|5.30", "Ahmedabad|Gujarat|India|23.02N|72.35E|5.30",
            "Surat|Gujarat|India|21.10N|72.50E|5.30", "Jaipur|Rajasthan|India|26.55N|75.49E|5.30",
            "Lucknow|Uttar Pradesh|India|26.51N|80.56E|5.30", "Varanasi|Uttar Pradesh|India|25.19N|83.00E|5.30",
            "Chandigarh|Chandigarh|India|30.44N|76.47E|5.30", "Amritsar|Punjab|India|31.38N|74.52E|5.30",
            "Bhopal|Madhya Pradesh|India|23.15N|77.25E|5.30", "Patna|Bihar|India|25.36N|85.08E|5.30",
            "Bhubaneswar|Odisha|India|20.16N|85.50E|5.30", "Guwahati|Assam|India|26.11N|91.44E|5.30",
            "Thiruvananthapuram|Kerala|India|8.29N|76.57E|5.30", "Kathmandu|Bagmati|Nepal|27.42N|85.19E|5.45",
            "Dhaka|Dhaka|Bangladesh|23.43N|90.25E|6.00", "Karachi|Sindh|Pakistan|24.52N|67.01E|5.00",
            "Lahore|Punjab|Pakistan|31.33N|74.21E|5.00", "Colombo|Western|Sri Lanka|6.56N|79.51E|5.30",
            "Dubai|Dubai|United Arab Emirates|25.16N|55.18E|4.00", "London|England|United Kingdom|51.30N|0.07W|0.00",
            "Manchester|England|United Kingdom|53.29N|2.14W|0.00", "Paris|Ile-de-France|France|48.51N|2.21E|1.00",
            "Berlin|Berlin|Germany|52.31N|13.24E|1.00", "Amsterdam|North Holland|Netherlands|52.22N|4.54E|1.00",
            "Madrid|Madrid|Spain|40.25N|3.42W|1.00", "Rome|Lazio|Italy|41.54N|12.30E|1.00",
            "New York|New York|USA|40.43N|74.00W|-5.00", "Chicago|Illinois|USA|41.53N|87.37W|-6.00",
            "Houston|Texas|USA|29.46N|95.22W|-6.00", "Los Angeles|California|USA|34.03N|118.15W|-8.00",
            "San Francisco|California|USA|37.46N|122.25W|-8.00", "Toronto|Ontario|Canada|43.39N|79.23W|-5.00",
            "Vancouver|British Columbia|Canada|49.15N|123.06W|-8.00", "Sydney|New South Wales|Australia|33.52S|151.12E|10.00",
            "Melbourne|Victoria|Australia|37.49S|144.58E|10.00", "Singapore|Singapore|Singapore|1.17N|103.51E|8.00",
            "Tokyo|Tokyo|Japan|35.41N|139.41E|9.00", "Beijing|Beijing|China|39.54N|116.23E|8.00",
            "Moscow|Moscow|Russia|55.45N|37.37E|3.00", "Johannesburg|Gauteng|South Africa|26.12S|28.03E|2.00",
            "Nairobi|Nairobi|Kenya|1.17S|36.49E|3.00",
        }.Select(s => { var c = s.Split('|'); return new Place { Name = c[0], State = c[1], Country = c[2], Lat = c[3], Lon = c[4], Zone = c[5] }; }).ToArray();

        public static void Register(StandInServer srv)
        {
            srv.Add("atlas/getcountry", r => Reply.Json(Countries.Select(CountryJson).ToList()));
            srv.Add("atlas/find", r =>
            {
                string prefix = (r.Q("places", null) ?? r.Q("place", null) ?? r.Obj.S("placename") ?? "").Trim();
                string country = (r.Q("country", null) ?? r.Obj.S("country") ?? "").Trim();
                return Reply.Json(Find(prefix, country).Select(PlaceJson).ToList());
            });
            srv.Add("atlas/getall", r =>
            {
                string country = (r.Q("country", null) ?? r.Obj.S("country") ?? "").Trim();
                string state = (r.Q("state", null) ?? r.Obj.S("statename") ?? "").Trim();
                return Reply.Json(Table.Where(p => (country == "" || Eq(p.Country, country)) && (state == "" || Eq(p.State, state))).Select(PlaceJson).ToList());
            });
            srv.Add("atlas/getstate", r =>
            {
                string country = (r.Q("country", null) ?? r.Obj.S("country") ?? "").Trim();
                return Reply.Json(Table.Where(p => country == "" || Eq(p.Country, country)).Select(p => p.State).Distinct()
                    .Select(s => new Dictionary<string, string> { ["statename"] = s, ["State"] = s, ["country"] = country }).ToList());
            });
            // PopupBD.chkWartime: {"war_Sign","War_Hour","War_Minute"}; "0" hours and minutes when
            // no correction applies.
            srv.Add("wt/chkwt", r =>
            {
                int y = r.QInt("yy"), m = r.QInt("mm"), d = r.QInt("dd");
                var when = y > 0 && m >= 1 && m <= 12 && d >= 1 && d <= DateTime.DaysInMonth(y, m)
                    ? new DateTime(y, m, d, Math.Clamp(r.QInt("hh"), 0, 23), Math.Clamp(r.QInt("min"), 0, 59), 0) : Store.Now();
                string country = r.Q("Countryname");
                if (string.IsNullOrWhiteSpace(country))
                    country = Find(r.Q("place"), "").FirstOrDefault()?.Country ?? "";
                int hours = WarHours(country, when);
                return Reply.Json(new Dictionary<string, string> { ["war_Sign"] = "+", ["War_Hour"] = hours.ToString(), ["War_Minute"] = "0" });
            });
        }

        static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static IEnumerable<Place> Find(string prefix, string country) =>
            Table.Where(p => (prefix == "" || p.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                          && (country == "" || Eq(p.Country, country)));

        static Dictionary<string, string> PlaceJson(Place p)
        {
            double hours = BirthInput.ZoneHours(p.Zone);
            double meridian = Math.Abs(hours) * 15;
            int md = (int)meridian, mm = (int)Math.Round((meridian - md) * 60);
            return new Dictionary<string, string>
            {
                ["id"] = (Array.IndexOf(Table, p) + 1).ToString(), ["placename"] = p.Name, ["cityname"] = p.Name,
                ["statename"] = p.State, ["country"] = p.Country,
                ["latitude"] = p.Lat.Substring(0, p.Lat.Length - 1), ["latsign"] = p.Lat.Substring(p.Lat.Length - 1),
                ["longitude"] = p.Lon.Substring(0, p.Lon.Length - 1), ["longsign"] = p.Lon.Substring(p.Lon.Length - 1),
                ["Timezone"] = p.Zone, ["zone"] = md + "." + mm.ToString("00"), ["zonesign"] = hours < 0 ? "W" : "E",
                ["wtSign"] = "+", ["wtHour"] = "0", ["wtMinute"] = "0",
            };
        }

        static Dictionary<string, string> CountryJson(Country c)
        {
            double hours = BirthInput.ZoneHours(c.Zone), meridian = Math.Abs(hours) * 15;
            int md = (int)meridian, mm = (int)Math.Round((meridian - md) * 60);
            return new Dictionary<string, string>
            {
                ["Country"] = c.Name, ["TimeZone"] = c.Zone, ["Zone"] = md + "." + mm.ToString("00"), ["ZoneSign"] = hours < 0 ? "W" : "E",
            };
        }

        static DateTime NthSunday(int y, int m, int n)
        {
            var d = new DateTime(y, m, 1);
            while (d.DayOfWeek != DayOfWeek.Sunday) d = d.AddDays(1);
            return d.AddDays(7 * (n - 1));
        }

        static DateTime LastSunday(int y, int m)
        {
            var d = new DateTime(y, m, DateTime.DaysInMonth(y, m));
            while (d.DayOfWeek != DayOfWeek.Sunday) d = d.AddDays(-1);
            return d;
        }

        /// <summary>Hours the clocks were ahead of standard time (war time or summer time) at a
        /// local date and time, from a tiny rule table.</summary>
        public static int WarHours(string country, DateTime t)
        {
            var c = Countries.FirstOrDefault(x => Eq(x.Name, country?.Trim()))
                    ?? Countries.FirstOrDefault(x => country != null && country.Length > 1 && x.Name.StartsWith(country.Trim(), StringComparison.OrdinalIgnoreCase));
            if (c == null) return 0;
            int y = t.Year;
            switch (c.Rule)
            {
                case "IN": return t >= new DateTime(1942, 9, 1) && t < new DateTime(1945, 10, 15) ? 1 : 0;
                case "UK":
                    if (y >= 1941 && y <= 1945) return 1;
                    return y >= 1972 && t >= LastSunday(y, 3).AddHours(1) && t < LastSunday(y, 10).AddHours(2) ? 1 : 0;
                case "EU":
                    if (y < 1980) return 0;
                    return t >= LastSunday(y, 3).AddHours(2) && t < LastSunday(y, y >= 1996 ? 10 : 9).AddHours(3) ? 1 : 0;
                case "US":
                    if (y >= 2007) return t >= NthSunday(y, 3, 2).AddHours(2) && t < NthSunday(y, 11, 1).AddHours(2) ? 1 : 0;
                    if (y >= 1987) return t >= NthSunday(y, 4, 1).AddHours(2) && t < LastSunday(y, 10).AddHours(2) ? 1 : 0;
                    if (y >= 1967) return t >= LastSunday(y, 4).AddHours(2) && t < LastSunday(y, 10).AddHours(2) ? 1 : 0;
                    return 0;
                case "AU":
                    if (y < 2008) return 0;
                    return t < NthSunday(y, 4, 1).AddHours(3) || t >= NthSunday(y, 10, 1).AddHours(2) ? 1 : 0;
                default: return 0;
            }
        }

        /// <summary>The wt.txt-format payload of gen/getFirstRunData: a JSON object of JSON
        /// strings (CountryDetails, CountryCorr, PlaceCorr, ZoneCorr) and decKey.</summary>
        public static string WartimeData()
        {
            var rules = new List<Dictionary<string, string>>
            {
                new() { ["Rule"] = "IN", ["From"] = "1942-09-01", ["To"] = "1945-10-15", ["Sign"] = "+", ["Hour"] = "1", ["Minute"] = "0" },
                new() { ["Rule"] = "UK", ["From"] = "last Sunday March 01:00", ["To"] = "last Sunday October 02:00", ["Sign"] = "+", ["Hour"] = "1", ["Minute"] = "0" },
                new() { ["Rule"] = "EU", ["From"] = "last Sunday March 02:00", ["To"] = "last Sunday October 03:00", ["Sign"] = "+", ["Hour"] = "1", ["Minute"] = "0" },
                new() { ["Rule"] = "US", ["From"] = "second Sunday March 02:00", ["To"] = "first Sunday November 02:00", ["Sign"] = "+", ["Hour"] = "1", ["Minute"] = "0" },
                new() { ["Rule"] = "AU", ["From"] = "first Sunday October 02:00", ["To"] = "first Sunday April 03:00", ["Sign"] = "+", ["Hour"] = "1", ["Minute"] = "0" },
            };
            var countries = Countries.Select(c => { var j = CountryJson(c); j["Rule"] = c.Rule; return j; }).ToList();
            return Reply.Ser(new Dictionary<string, string>
            {
                ["CountryDetails"] = Reply.Ser(countries),
                ["CountryCorr"] = Reply.Ser(rules),
                ["PlaceCorr"] = "[]",
                ["ZoneCorr"] = "[]",
                ["decKey"] = "",
            });
        }
    }
}
