using System.Collections.Generic;

namespace torsaTro.Gen_Classes
{
    /// <summary>
    /// War/summer time correction tables, loaded from the wt.txt data (HomePage.loadWt).
    /// </summary>
    public class clsWartime
    {
        public static List<Country_Details> lstCountryDetails = new List<Country_Details>();
        public static List<Correction> lstcorr = new List<Correction>();
        public static List<Country_Places_Correction> lstCountryPlaceCorrection = new List<Country_Places_Correction>();
        public static List<Country_zoneCorrection> lstCountryZoneCorrection = new List<Country_zoneCorrection>();
        public static string DecryptKey;
    }

    // Rows of the four tables. No code reads a field of them: the correction itself is asked of the
    // server (wt/chkwt), so the rows carry no members here.
    public class Country_Details
    {
    }

    public class Correction
    {
    }

    public class Country_Places_Correction
    {
    }

    public class Country_zoneCorrection
    {
    }
}
