/*
 * Runs a payment for a subscription plan in a web view and records the purchase through the app's
 * API. The constructor builds an unpaid Orders record from the plan and App.userdet. OnAppearing
 * builds a form-encoded body with a signed hash, which also stamps the transaction id and amount
 * on the order, loads it into the web view and posts the order. WvPay_Navigated watches for the
 * success or failure URL, sets Payment_Status and posts the order again. The static fields are
 * shared by every instance, so each new page overwrites productInfo and totalAmount.
 */
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace torsaTro.Pages.PaymentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentPage : ContentPage
    {
        /// <summary>
        /// The success and failure URLs are sent in the form as surl and furl, and WvPay_Navigated
        /// matches them by exact string equality, so both uses must stay identical.
        /// </summary>
        private static string SUCCESS_URL = "https://www.payumoney.com/mobileapp/payumoney/success.php";
        private static string FAILED_URL = "https://www.payumoney.com/mobileapp/payumoney/failure.php";
        /// <summary>
        /// A URL containing this fragment only triggers a two-second wait and posts nothing.
        /// </summary>
        private static string ResultURl = "CommonPgResponseHandler.php";
        static string firstname = "Sample Customer";
        static string email = "customer@example.com";
        static string productInfo = "";
        static string mobile = "9000000000";
        /// <summary>
        /// Because it is public and static, GetPostString sends the price of the most recently
        /// constructed page.
        /// </summary>
        public static string totalAmount = "";
        Orders order;
        public PaymentPage(SubscriptionPlans plan)
        {
            InitializeComponent();

            order = new Orders();            
            productInfo = plan.Plan_Name;
            totalAmount = plan.Price.ToString();
            order.Email = App.userdet.Email;
            order.Name= App.userdet.Name;
            order.Phone = App.userdet.Phone;
            order.Plan_id = plan.Plan_Id;
            order.Userid = App.userdet.Userid;
            // Paid only once the gateway reports success (WvPay_Navigated).
            order.Payment_Status= false;
            order.Duration = plan.Duration;
            DateTime dt = DateTime.Now;
            // Rebuilt from its parts to drop fractions of a second, so 10:15:30.742 becomes
            // 10:15:30.
            order.requesttime = new DateTime(dt.Year,dt.Month,dt.Day,dt.Hour,dt.Minute,dt.Second);

        }
        protected override void OnAppearing()
        {
            // The gateway form carries the transaction id and amount, which GetPostString also
            // writes into the order sent below.
            wvPay.PostData = GetPostString();
            postOrder();
        }
        /// <summary>
        /// Sends the order with its payment state: once when the page opens (not paid yet) and
        /// again when the gateway reports success or failure.
        /// </summary>
        void postOrder()
        {
            string postdata = JsonConvert.SerializeObject(order);
            // A reply containing "Error" is shown as an alert. Any other reply must deserialize as
            // a JSON string array whose items 0, 1 and 2 are the status, the toast message and the
            // updated order list.
            string resultstr = clsApi.PostApijson("subscription/purchaseplan",postdata , "http://api.example/");
            //if purchase done successfully
            if (!resultstr.Contains("Error"))
            {
                string[] resultarr = JsonConvert.DeserializeObject<string[]>(resultstr);
                if (resultarr[0] == "Success")
                {
                    // Replaces the shared order list only when the status item is exactly
                    // "Success".
                    clsGen.AllOrders = JsonConvert.DeserializeObject<ObservableCollection<Orders>>(resultarr[2]);
                    DependencyService.Get<IToastMessage>().Show(resultarr[1]);
                }
            }
            else
            {
                DisplayAlert("", resultstr, "Ok");
            }
        }
        private async void WvPay_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Url.Contains(ResultURl))
            {
                await Task.Delay(2000);
            }
            else if (e.Url == SUCCESS_URL || e.Url == FAILED_URL)
            {
                if (e.Url == SUCCESS_URL)
                {
                    //payment is done successfully
                    if (order != null)
                    {
                        order.Payment_Status = true;
                    }
                }
                else if (e.Url == FAILED_URL)
                {
                    //payment failed
                    if (order != null)
                    {
                        order.Payment_Status = false;
                    }
                }
                // Runs once for each success or failure navigation, after Payment_Status has been
                // set.
                postOrder();
            }
        }
        private string GetPostString()
        {
            // Generate already returns 20 hex characters. Hashing them again and keeping 20 gives,
            // with the "TXN" prefix, a 23-character id.
            string hash = GetHashString(Generate()).Substring(0, 20);
            hash = "TXN" + hash;

            string merchentKey = "YOUR_MERCHANT_KEY";
            string salt = "YOUR_SALT";
            StringBuilder sb = new StringBuilder();
            order.txn_id = hash;
            // Parses the string the constructor made from plan.Price; a non-numeric value throws
            // here.
            order.Amount = Convert.ToDouble(totalAmount);
            sb.Append("key=");
            sb.Append(merchentKey);
            sb.Append("&");
            sb.Append("txnid=");
            sb.Append(hash);
            sb.Append("&");
            sb.Append("amount=");
            sb.Append(totalAmount);
            sb.Append("&");
            sb.Append("productinfo=");
            sb.Append(productInfo);
            sb.Append("&");
            sb.Append("firstname=");
            sb.Append(firstname);
            sb.Append("&");
            sb.Append("email=");
            sb.Append(email);
            sb.Append("&");
            sb.Append("phone=");
            sb.Append(mobile);
            sb.Append("&");
            sb.Append("surl=");
            sb.Append(SUCCESS_URL);
            sb.Append("&");
            sb.Append("furl=");
            sb.Append(FAILED_URL);
            sb.Append("&");

            // Joins key, txnid, amount, productinfo, firstname and email with pipes, then a run of
            // empty slots and the salt. Any change to the order or to the number of slots changes
            // the hash.
            StringBuilder hashVarsSeq = new StringBuilder();

            try
            {
                hashVarsSeq.Append(merchentKey);
                hashVarsSeq.Append("|");
                hashVarsSeq.Append(hash);
                hashVarsSeq.Append("|");
                hashVarsSeq.Append(totalAmount);
                hashVarsSeq.Append("|");
                hashVarsSeq.Append(productInfo);
                hashVarsSeq.Append("|");
                hashVarsSeq.Append(firstname);
                hashVarsSeq.Append("|");
                hashVarsSeq.Append(email);
                hashVarsSeq.Append("|||||||||||");
                hashVarsSeq.Append(salt);

                string result = GetHashString(hashVarsSeq.ToString());


                sb.Append("hash=");
                // GetHashString yields uppercase hex, so it is lowercased before it is sent.
                sb.Append(result.ToLower());
                sb.Append("&");

            }
            catch (Exception)
            {
            }
            // Ends the body on an empty service_provider field, so the string has no trailing '&'.
            sb.Append("service_provider=");
            sb.Append("");
            return sb.ToString();
        }
        /// <summary>
        /// Each byte becomes two uppercase hex digits, so SHA-512's 64 bytes give 128 characters.
        /// </summary>
        public static string GetHashString(string inputString)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in GetHash(inputString))
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }
        public static byte[] GetHash(string inputString)
        {
            using (System.Security.Cryptography.HashAlgorithm algorithm = System.Security.Cryptography.SHA512.Create())
                return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }
        public string Generate()
        {
            var ans = DateTime.Now.Ticks;
            // Blocks the calling thread for 200 ms so the later tick reading differs from ans.
            System.Threading.Thread.Sleep(200);
            int i = new Random().Next();
            // Only ans is divided by 1000, so the number is the current ticks minus a thousandth
            // of the earlier ticks. For ans 5,000,000 and now 5,002,000 the result is 5,002,000 −
            // 5,000 = 4,997,000, appended after the random int.
            return GetHashString(i.ToString() + ((DateTime.Now.Ticks - ans / 1000)).ToString()).Substring(0, 20);
        }
    }
}
