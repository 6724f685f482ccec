/*
 * Plain data classes that hold one astrology biodata profile; the partial pgAstroBioData
 * declaration here adds no members. clsAstroBiodata is the root record: it carries account fields,
 * one PersonalPrfile, and typed lists of qualification, service, incident, legal, travel and
 * marriage entries. PersonalPrfile extends PersonalDetails, so it is both a person's details and
 * their lifestyle preferences. Almost every value, dates included, is a string, so nothing here
 * parses, validates or orders any data.
 */
using Rg.Plugins.Popup.Extensions;
using RestSharp;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
	public partial class pgAstroBioData : ContentPage
	{
	}

	/// <summary>
	/// Inherits type, Name, DOB, TOB, Place and DateMarriage from PersonalDetails, so one instance
	/// carries identity and birth data along with the preference fields below.
	/// </summary>
	public class PersonalPrfile : PersonalDetails
    {

        public string maritalstatus { get; set; }
        public string height { get; set; }
        public string religion { get; set; }
        public string color { get; set; }
        public string bodytype { get; set; }
        public string manglikpreference { get; set; }
        public string family { get; set; }
        public string nationality { get; set; }
        public string currentliving { get; set; }
        public string education { get; set; }
        public string working { get; set; }
        public string smoke { get; set; }
        public string drink { get; set; }
        public string diet { get; set; }


    }
    public class PersonalDetails
    {
        public RefType type { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// DOB and TOB are free text, so sorting or comparing them as dates or times needs parsing
        /// first; malformed input is stored unchanged.
        /// </summary>
        public string DOB { get; set; }
        public string TOB { get; set; }
        public string Place { get; set; }
        public string DateMarriage { get; set; }
    }

    public class clsQualification
    {
        public string QName { get; set; }
        public string Subjects { get; set; }
        public string Year { get; set; }
        public string Marks { get; set; }
        public string Percentage { get; set; }
        public string Details { get; set; }
        /// <summary>
        /// The only non-string field in this class; it is false unless set.
        /// </summary>
        public bool isTechnical { get; set; }
    }

    public class clsService
    {
        public string companyname { get; set; }
        public string dateAppointment { get; set; }
        public string jobNature { get; set; }
        public string place { get; set; }
        public string status { get; set; }
        public string statusDate { get; set; }
        public string otherDetails { get; set; }
    }

    public class clsIncident
    {
        public string Name { get; set; }
        public string date { get; set; }
        public string Effect { get; set; }
        public string cause { get; set; }
        public string otherDetail { get; set; }
    }
    public class clsLegalDespute
    {
        public string Nature { get; set; }
        public string date { get; set; }
        public string effects { get; set; }
        public string relievedon { get; set; }
    }

    public class clsForeginTour
    {
        public string date { get; set; }
        public string Place { get; set; }
        public string nature { get; set; }
        /// <summary>
        /// retundate is a separate string from date with no check that it comes later.
        /// </summary>
        public string retundate { get; set; }
        public string otherDetail { get; set; }
    }

    public class clsmaritialstatus
    {
        public string date { get; set; }
        public string type { get; set; }
        public string nature { get; set; }
        public string status { get; set; }
    }

    public class clsMarriagedispute
    {
        public string divorcedate { get; set; }
        public string suitDate { get; set; }
        public string type { get; set; }
        public string deathdate { get; set; }
    }
    /// <summary>
    /// Root record for one saved biodata profile. Every list starts empty, so entries can be added
    /// and checked at once; personalprofile stays null until the profile is saved.
    /// </summary>
    public class clsAstroBiodata
    {
        /// <summary>
        /// These account fields are unchecked strings and may stay null.
        /// </summary>
        public string id { get; set; }
        public string ProfileName { get; set; }
        public string email { get; set; }
        public string Token { get; set; }
        public string Userid { get; set; }
        /// <summary>
        /// Because PersonalPrfile derives from PersonalDetails, this object could also be added to
        /// lstPersonal, but the two members are never linked.
        /// </summary>
        public PersonalPrfile personalprofile { get; set; }
        /// <summary>
        /// The setters are public, so a caller can replace any list, including with null, which
        /// would break code that relies on the initial empty list.
        /// </summary>
        public List<clsService> lstService { get; set; } = new List<clsService>();
        public List<clsMarriagedispute> lstMarriagedespute { get; set; } = new List<clsMarriagedispute>();
        public List<clsLegalDespute> lstLegal { get; set; } = new List<clsLegalDespute>();
        public List<clsmaritialstatus> lstMarriage { get; set; } = new List<clsmaritialstatus>();
        public List<PersonalDetails> lstPersonal { get; set; } = new List<PersonalDetails>();
        public List<clsForeginTour> lstForeginTour { get; set; } = new List<clsForeginTour>();
        public List<clsIncident> lstIncident { get; set; } = new List<clsIncident>();
        public List<clsQualification> lstQualification { get; set; } = new List<clsQualification>();
    }
}
