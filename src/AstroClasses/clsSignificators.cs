using System;
using System.Collections.Generic;
using System.Linq;

namespace torsaTro.AstroClasses
{
    /// <summary>
    /// House significations, conjunctions and aspects of planets in chart rows (rows keyed
    /// "Planets" or "Planet", with "Rashi" and optionally "House").
    /// </summary>
    public class clsSignificators
    {
        /// <summary>
        /// Houses a planet signifies: [0] the house it occupies, then the houses of the signs it
        /// owns (none for the Ascendant, nodes and outer planets). With starLord the houses
        /// occupied and owned by its nakshatra lord follow (KP). rotate turns the chart so that
        /// house rotate+1 becomes the first.
        /// </summary>
        public static int[] getSignificationPL(int planet, List<Dictionary<string, string>> lst, int rotate, bool starLord)
        {
            var houses = new List<int>();
            var row = lst.FirstOrDefault(x => clsAstroCalc.getPlanetNo(x) == planet);
            if (row == null)
                return new[] { 0 };
            houses.Add(clsAstroCalc.getHouseNo(row, lst, rotate));
            houses.AddRange(getOwnedHouses(planet, lst, rotate));
            if (starLord && row.ContainsKey("NakshatraLord"))
            {
                int nl = Convert.ToInt32(row["NakshatraLord"]);
                var nlrow = lst.FirstOrDefault(x => clsAstroCalc.getPlanetNo(x) == nl);
                if (nlrow != null)
                    houses.Add(clsAstroCalc.getHouseNo(nlrow, lst, rotate));
                houses.AddRange(getOwnedHouses(nl, lst, rotate));
            }
            // The occupied house stays first; repeats after it are dropped.
            return houses.Take(1).Concat(houses.Skip(1).Distinct().Where(x => x != houses[0])).ToArray();
        }
        static IEnumerable<int> getOwnedHouses(int planet, List<Dictionary<string, string>> lst, int rotate)
        {
            var asc = lst.FirstOrDefault(x => clsAstroCalc.getPlanetNo(x) == 0);
            if (asc == null)
                return new int[] { };
            int ascRashi = Convert.ToInt32(asc["Rashi"]);
            return Enumerable.Range(0, 12).Where(s => clsAstroCalc.SignLords[s] == planet)
                .Select(s => (((s - ascRashi - rotate) % 12 + 12) % 12) + 1).OrderBy(x => x);
        }
        /// <summary>
        /// Planets in the same sign as planet pl (its conjunctions), the Ascendant included.
        /// </summary>
        public static int[] getYuti(int pl, List<Dictionary<string, string>> chart)
        {
            var row = chart.FirstOrDefault(x => clsAstroCalc.getPlanetNo(x) == pl);
            if (row == null)
                return new int[] { };
            return chart.Where(x => x["Rashi"] == row["Rashi"] && clsAstroCalc.getPlanetNo(x) != pl)
                .Select(x => clsAstroCalc.getPlanetNo(x)).ToArray();
        }
        /// <summary>
        /// Planets whose Vedic drishti falls on the house of planet pl.
        /// </summary>
        public static int[] getDrishtionPl(string pl, List<Dictionary<string, string>> chart, int rotate)
        {
            int plNo = Convert.ToInt32(pl);
            var row = chart.FirstOrDefault(x => clsAstroCalc.getPlanetNo(x) == plNo);
            if (row == null)
                return new int[] { };
            int house = clsAstroCalc.getHouseNo(row, chart, rotate);
            return chart.Where(x => clsAstroCalc.getPlanetNo(x) != plNo &&
                                    clsAstroCalc.getDrishtiHouse(clsAstroCalc.getPlanetNo(x).ToString(), chart, rotate).Contains(house))
                .Select(x => clsAstroCalc.getPlanetNo(x)).ToArray();
        }
    }
}
