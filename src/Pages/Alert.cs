using System;
using System.Collections.Generic;

namespace torsaTro.Pages
{
    public class clsAlert
    {
        public bool alertBirth { get; set; }
        /// <summary>
        /// Creates the three lists empty, so a new instance's lists can be added to without a null
        /// check; their public setters can still replace them later.
        /// </summary>
        public clsAlert()
        {
            lstGroupName = new List<string>();
            lstBd = new List<clsBirthdayAlert>();
            lstrashi = new List<clsrashi>();
        }
        public List<string> lstGroupName { get; set; }
        public List<clsBirthdayAlert> lstBd { get; set; }
        public bool alertPurnima { get; set; }
        public bool alertAmavasya { get; set; }
        public bool alertrashi { get; set; }
        public List<clsrashi> lstrashi { get; set; }
    }
        /// <summary>
        /// One entry of lstBd: a name, a date of birth and a phone number.
        /// </summary>
        public class clsBirthdayAlert
    {
        public string name { get; set; }
        public DateTime dob { get; set; }
        public string phoneno { get; set; }
    }

    /// <summary>
    /// One entry of lstrashi, pairing two integer values.
    /// </summary>
    public class clsrashi
    {
        public  int rashi { get; set; }
        public int planet { get; set; }
    }
}
