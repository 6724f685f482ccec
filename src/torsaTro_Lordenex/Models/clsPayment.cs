namespace torsaTro_Lordenex.Models
{
    /// <summary>
    /// Order handed to the payment gateway; amount is in paise.
    /// </summary>
    public class clsPayment
    {
        public int amount { get; set; }
        public string receipt { get; set; }
        public string currency { get; set; }
        public string payment_capture { get; set; }
    }
}
