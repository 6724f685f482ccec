/*
 * Banner record holding an image URL, a navigation URL, a start and end date, and API and secret
 * key strings. Nothing here checks the dates.
 */
using System;

namespace torsaTro.Models
{
 class clsbanner
    {
        public string bannerId { get; set; }
        public string bannerURL { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public string navURL { get; set; }
        public string apiKey { get; set; }
        public string secretKey { get; set; }
    }
}
