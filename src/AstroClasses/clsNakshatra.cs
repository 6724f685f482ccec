using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace torsaTro.AstroClasses
{
    /// <summary>
    /// Longitudes of a chart of the SBC chart list with its birth date; Positions is indexed by
    /// planet number (0 Asc .. 12 Pluto).
    /// </summary>
    public class HousePositionLong
    {
        public DateTime BirthDate { get; set; }
        public double[] Positions { get; set; } = new double[13];
    }
    public class clsNakshatra
    {
        /// <summary>
        /// The 13 longitudes for the Sarvatobhadra chakra as "[a,b,...]" text: the ascendant from
        /// "sign,degree" (clsAstroCalc.getASCSignAndValue) and planets 1..12 from data. With
        /// useAscValue false the ascendant of data is kept.
        /// </summary>
        public static string ConvertSBCtoCordinates(string ascSignAndValue, HousePositionLong data, bool useAscValue = true)
        {
            double[] pos = new double[13];
            Array.Copy(data.Positions, pos, Math.Min(13, data.Positions.Length));
            if (useAscValue)
            {
                var parts = ascSignAndValue.Split(',');
                pos[0] = clsAstroCalc.norm(Convert.ToInt32(parts[0]) * 30.0 + Convert.ToDouble(parts[1], CultureInfo.InvariantCulture));
            }
            return JsonConvert.SerializeObject(pos.Select(x => Math.Round(x, 6)).ToArray());
        }
    }
}
