/*
 * Birth data record that keeps every date, time and place part as a string, so nothing here checks
 * ranges or formats. The blnUseChaldean and blnYasVowel flags and MyAPIKey travel with it.
 */
using System;

namespace torsaTro.Models
{
  public class bdshort
    {
        public string Name { get; set; }
        public string Date { get; set; }
        public string Month { get; set; }
        public string gender { get; set; }
        public string Year { get; set; }
        public string Hour { get; set; }
        public string Minutes { get; set; }
        public string Seconds { get; set; }
        public string Place { get; set; }
        public string Lattitude { get; set; }
        public string Longitude { get; set; }
        public string TimeZone { get; set; }
        public string MyAPIKey { get; set; }
        public bool blnUseChaldean { get; set; }
        public bool blnYasVowel { get; set; }
    }
}
