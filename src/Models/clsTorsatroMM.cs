/*
 * Carries two people's birth data side by side: an M-prefixed set and an F-prefixed set with
 * matching fields, plus an API key and a transit time. Dates, times, coordinates and time zones
 * are strings, and nothing here checks their format or range. Any field added to one set needs its
 * twin in the other to keep the two sides symmetric.
 */
using System;

namespace torsaTro.Models
{
   public class clsTorsatroMM
    {
        // male information
        public string MName { get; set; }
        public string MDate { get; set; }
        public string MMonth { get; set; }
        public string MYear { get; set; }
        public string MHour { get; set; }
        public string MMinutes { get; set; }
        public string MSeconds { get; set; }
        public string MLattitude { get; set; }
        public string MLongitude { get; set; }
        public string MTimeZone { get; set; }
        public string  MPlace { get; set; }
        public string MCity { get; set; }
        public string MCountry { get; set; }
        /// <summary>
        /// War time comes as three separate strings, a sign, an hour and a minute, next to the time
        /// zone.
        /// </summary>
        public string MWartimeSign { get; set; }
        public string MWarTimeHour { get; set; }
        public string MWarTimeMin { get; set; }
        /// <summary>
        /// Each person carries their own Ayanamsa value and truerahuketu flag, so the two sides
        /// need not match.
        /// </summary>
        public Ayanamsa Mayanmasa { get; set; }
        public bool Mtruerahuketu { get; set; }
        // End male information
        // female birth data
        public string FName { get; set; }
        public string FDate { get; set; }
        public string FMonth { get; set; }
        public string FYear { get; set; }
        public string FHour { get; set; }
        public string FMinutes { get; set; }
        public string FSeconds { get; set; }
        public string FLattitude { get; set; }
        public string FLongitude { get; set; }
        public string FTimeZone { get; set; }
        public string FPlace { get; set; }
        public string FCity { get; set; }
        public string FCountry { get; set; }
        public string FWartimeSign { get; set; }
        public string FWarTimeHour { get; set; }
        public string FWarTimeMin { get; set; }
        public Ayanamsa  Fayanmasa { get; set; }
        public bool Ftruerahuketu { get; set; }

        public string MyAPIKey { get; set; }

        /// <summary>
        /// transitTime is typed DateTime, unlike the birth dates and times above, which are
        /// strings.
        /// </summary>
        public DateTime transitTime { get; set; }
    }
}
