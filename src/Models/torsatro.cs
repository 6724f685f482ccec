/*
 * One person's chart record: birth data, family details, notes, a transit moment and file
 * bookkeeping, on top of the token, user id and email that clsValidateUser copies in. Every date,
 * time and coordinate is a string, so nothing here checks them. ShallowCopy gives a separate
 * object that can be edited without changing the original.
 */
using System;
using torsaTro.Gen_Classes;
using RestSharp;
using Newtonsoft.Json;
namespace torsaTro.Models
{
    public   class torsatro:clsValidateUser
    {
        /// <summary>
        /// MemberwiseClone copies each field. Reassigning a property on the copy leaves the
        /// original alone, but any object both of them point to stays shared.
        /// </summary>
        public torsatro ShallowCopy()
        {
            return (torsatro)this.MemberwiseClone();
        }
      public string clientid { get; set; }
        public string apisecretkey { get; set; }
        public string Password { get; set; }
        public string torsatroId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Birth date and time are split into separate strings, and Rashi and Ascendent sit
        /// alongside them as plain text.
        /// </summary>
        public string Date { get; set; }
        public string Month { get; set; }
        public string Year { get; set; }
        public string gender { get; set; }
        public string Hour { get; set; }
        public string Minutes { get; set; }
        public string Seconds { get; set; }
        public string Rashi { get; set; }
        public string Ascendent { get; set; }
        public string Place { get; set; }
        public string Lattitude { get; set; }
        public string Longitude { get; set; }
        public string Zone { get; set; }
        public string TimeZone { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string WartimeSign { get; set; }
        public string WarTimeHour { get; set; }
        public string WarTimeMin { get; set; }
        /// <summary>
        /// The ayanmasa value and truerahuketu flag are kept per chart, so each record can be set
        /// up differently.
        /// </summary>
        public Ayanamsa ayanmasa { get; set; }
        public bool truerahuketu { get; set; }
        public string FatherName { get; set; }
        public string MotherName { get; set; }
        public string GrandFather { get; set; }
        public string GrandMother { get; set; }
        public string Cast { get; set; }
        public string Gotra { get; set; }
        /// <summary>
        /// Email is a separate member from the inherited email field. The two differ only by case
        /// and are set independently.
        /// </summary>
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Notes { get; set; }
        public string NotesSize { get; set; }
        public string NotesFont { get; set; }
        public string PhotoUrl { get; set; }
        /// <summary>
        /// The transit fields repeat the birth place and time layout with Transit and t prefixes,
        /// letting a second moment travel with the chart.
        /// </summary>
        public string TransitDate { get; set; }
        public string TransitMonth { get; set; }
        public string TransitYear { get; set; }
        public string TransitHour { get; set; }
        public string TransitMinutes { get; set; }
        public string TransitSeconds { get; set; }
        public string TransitPlace { get; set; }
        public string TransitLattitude { get; set; }
        public string TransitLongitude { get; set; }
        public string TransitZone { get; set; }
        public string TransitTimeZone { get; set; }
        public string TransitCity { get; set; }
        public string TransitCountry { get; set; }
        public string tWartimeSign { get; set; }
        public string tWarTimeHour { get; set; }
        public string tWarTimeMin { get; set; }
        public string catid { get; set; }

        /// <summary>
        /// File and update bookkeeping. Nothing here sets these, so they keep their defaults, such
        /// as status 0, until assigned.
        /// </summary>
        public string fileId { get; set; }
        public string fileName { get; set; }
        public DateTime lastUpdatedt { get; set; }
        public int status { get; set; }
        /// <summary>
        /// These three are public fields set per instance, not properties. pubappkey copies
        /// clsGen.publickey at construction, so a later change to clsGen doesn't reach existing
        /// objects.
        /// </summary>
        public string appName = "Kundli Chakra 2021";
        public string MyAPIKey ="YOUR_API_KEY";
        public string pubappkey = clsGen.publickey;
        

    }
}
