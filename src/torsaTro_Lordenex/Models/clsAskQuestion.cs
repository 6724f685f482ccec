/*
 * Holds one paid question request. Only name, email, phone and msg raise OnPropertyChanged, so
 * only those four update bound views when they are set in code; the other properties are plain
 * auto-properties.
 */
using System;
using System.Collections.Generic;

namespace torsaTro_Lordenex.Models
{
    /// <summary>
    /// A paid question: who asks (with birth details), the chosen category and question, the
    /// optional life events, and the amount paid.
    /// </summary>
    public class clsAskQuestion : torsaTro.Models.BaseViewModel
    {
        private string _name, _email, _phone, _msg;
        public string token { get; set; }
        public string uid { get; set; }
        public string name { get { return _name; } set { _name = value; OnPropertyChanged(nameof(name)); } }
        public string email { get { return _email; } set { _email = value; OnPropertyChanged(nameof(email)); } }
        public string phone { get { return _phone; } set { _phone = value; OnPropertyChanged(nameof(phone)); } }
        public DateTime dob { get; set; }
        public TimeSpan tob { get; set; }
        public int gender { get; set; }
        public string place { get; set; }
        public string country { get; set; }
        public string catid { get; set; }
        public string qid { get; set; }
        public string msg { get { return _msg; } set { _msg = value; OnPropertyChanged(nameof(msg)); } }
        public List<string> lstEvents { get; set; }
        public List<DateTime> lstEventsdt { get; set; }
        /// <summary>
        /// Stored as a double, unlike the integer paise amount of the payment order.
        /// </summary>
        public double PaidAmount { get; set; }
        public DateTime dt { get; set; }
        public string appname { get; set; }
    }
}
