/*
 * Place lookup record holding the names from place up to country, coordinates with separate sign
 * fields, time zone data, and war time sign, hour and minute, all as strings. It also carries
 * apisecretkey and clientid, the same pair of names used in torsatro and bdUserDetails.
 */
namespace torsaTro.Models
{
    public class placeList
    {
        public string id { get; set; }
        public string placename { get; set; }
        public string cityname { get; set; }
        public string statename { get; set; }
        public string country { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string latsign { get; set; }
        public string longsign { get; set; }
        public string Timezone { get; set; }
        public string zone { get; set; }
        public string zonesign { get; set; }
        public string apisecretkey { get; set; }
        public string clientid { get; set; }
        public string wtSign { get; set; }
        public string wtHour { get; set; }
        public string wtMinute { get; set; }

    }
}
