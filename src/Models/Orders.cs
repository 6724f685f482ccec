/*
 * Order record for a subscription purchase, extending the user details with payment and plan
 * fields. Three properties are worked out from End_Date, Start_Date and the clock rather than read
 * from stored values.
 */
using System;

namespace torsaTro.Models
{
    /// <summary>
    /// Orders class with information of orders details
    /// </summary>
    public class Orders:BasicUserDetails
    {
        public int id { get; set; }
        public string request_id { get; set; }
        public string Plan_id { get; set; }
        public string txn_id { get; set; }
        public string payment_Mode { get; set; }
        public DateTime  requesttime { get; set; }
        public string PaymentGateway { get; set; }
        public bool Payment_Status { get; set; }
        public double Amount { get; set; }
        public DateTime  Start_Date { get; set; }
        public DateTime End_Date { get; set; }
        public string Plan_Name { get; set; }
        public int Duration { get; set; }
        bool _active;
        int totalDays;
        int _RemainaingDays;
        public bool active
        {
            get
            {
                // True while the current local time is before End_Date. An unset End_Date, which
                // is DateTime.MinValue, reads as inactive.
                return DateTime.Now < End_Date ? true: false;
            }
            set
            {
                _active = value;
            }
        }
        public int TotalDays
        {
            get
            {
                // Gives the whole days between the two dates, rounded to nearest with halves to
                // even and made positive, so swapped dates still give the length. For example,
                // 29.6 days gives 30.
                return Math.Abs(Convert.ToInt32( (this.End_Date - Start_Date).TotalDays));
            }
            set { totalDays = value; }
        }
        public int RemainingDays
        {
            get
            {

                // Counts from now, so it changes between reads and turns negative once End_Date
                // passes. For example, 1.2 days past the end gives -1.
                return Convert.ToInt32((End_Date - DateTime.Now).TotalDays);
            }
            set { _RemainaingDays = value; }
        }
    }
}
