/*
 * Defines general enumerations for months, weekdays, time corrections and tool selection, plus a
 * struct that bundles a correction type with location text and a time value.
 */
namespace torsaTro.Gen_Classes
{
    public enum Months
    {
        January = 1,
        February = 2,
        March = 3,
        April = 4,
        May = 5,
        June = 6,
        July = 7,
        August = 8,
        September = 9,
        October = 10,
        November = 11,
        December = 12
    }

    public enum weekdays
    {
        /// <summary>
        /// Sunday starts at 1 here, while System.DayOfWeek starts Sunday at 0, so converting
        /// between the two needs a shift of one.
        /// </summary>
        Sunday = 1,
        Monday = 2,
        Tuesday = 3,
        Wednesday = 4,
        Thursday = 5,
        Friday = 6,
        Saturday = 7

    }

    /// <summary>
    /// FOURTH and LAST both equal 3, so a stored 3 cannot tell them apart and ToString may return
    /// either name.
    /// </summary>
    public enum weekdaytoNumber
    {
        FIRST = 0,
        SECOND = 1,
        THIRD = 2,
        FOURTH = 3,
        LAST = 3

    }

      public enum CorrectionType
    {
        NONE=0,
        WARTIME=1,
        DST=2,
        BOTH=3
    }
    public enum Tooltype
    {

        lagnachart = 0,
        lagnachartwithoutRotatio = 1,
        moonchart = 2,
        sunchart = 3,
        houseposition =4,
        Aspects =5,
        NaisargikMaitri=6,
        TatkalikMaitri=7,
        PanchdaMaitri=8,
        Dasha=9,
        jaminiDasha=10,
        LagnaChartDetailed = 11,
        Sbc=12
    }

    public struct correction
    {
        public CorrectionType correctiontype;
        public string latt;
        public string longt;
        public string zone;
        public double crtime;


    }

}
