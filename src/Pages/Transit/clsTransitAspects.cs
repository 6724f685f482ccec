/*
 * Plain data record with settable properties: two integer planet codes, an aspect number, a text,
 * a line number and an optional date range.
 */
using System;

namespace torsaTro.Pages.Transit
{
    public class clsTransitAspects
    {
        public int planet1 { get; set; }
        public int planet2 { get; set; }
        public int aspectno { get; set; }
        public string text { get; set; }
        public int lineno { get; set; }
        /// <summary>
        /// Both dates are nullable, so a record can lack either end of its range.
        /// </summary>
        public DateTime? startdate { get; set; }
        public DateTime? enddate { get; set; }

        public clsTransitAspects()
        {


        }
    }
}
