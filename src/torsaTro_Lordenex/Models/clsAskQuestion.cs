using System;
using System.Collections.Generic;

namespace torsaTro_Lordenex.Models
{
    /// <summary>
    /// A paid question: who asks (with birth details), the chosen category and question, the
    /// optional life events, and the amount paid.
    /// </summary>
    public class clsAskQuestion
    {
        public string token { get; set; }
        public string uid { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public DateTime dob { get; set; }
        public TimeSpan tob { get; set; }
        public int gender { get; set; }
        public string place { get; set; }
        public string country { get; set; }
        public string catid { get; set; }
        public string qid { get; set; }
        public string msg { get; set; }
        public List<string> lstEvents { get; set; }
        public List<DateTime> lstEventsdt { get; set; }
        public double PaidAmount { get; set; }
        public DateTime dt { get; set; }
        public string appname { get; set; }
    }
}
