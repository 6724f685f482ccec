/*
 * Plain settable record holding four integers and one string, with no logic or validation.
 */
using System;

namespace torsaTro.Pages.Transit
{
    public class transGenralDetailed
    {
        public int lineno { get; set; }
        public int id { get; set; }
        public int house { get; set; }
        public int planet { get; set; }
        public String text { get; set; }
    }
}
