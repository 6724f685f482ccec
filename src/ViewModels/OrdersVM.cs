/*
 * Loads the user's orders and plans from the API, works out which paid orders are still running,
 * and shows them with their remaining days. The buy/extend command starts a new Orders request and
 * hands it to the child SubscriptionPlanVM. Setting blnShowPlans opens the plan picker, and the
 * child clears it again when it closes.
 */
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace torsaTro.ViewModels
{
    public class OrdersVM:BaseViewModel
    {
        private ObservableCollection<clsActivePlans> _activeOrder = new ObservableCollection<clsActivePlans>();
        /// <summary>
        /// The setter raises a change, so getOrders assigns a new collection rather than clearing
        /// this one, and bindings pick up the new instance.
        /// </summary>
        public ObservableCollection<clsActivePlans> activeOrder { get { return _activeOrder; } set { _activeOrder = value;OnPropertyChanged(nameof(activeOrder)); } }
        
        public ICommand orderCommand { get; set; }
        
        private List<Orders> _orders = new List<Orders>();
        public List<Orders> orders { get { return _orders; } set { _orders = value; OnPropertyChanged(nameof(orders)); } }

        private List<SubscriptionPlans> _plans = new List<SubscriptionPlans>();
        public List<SubscriptionPlans> plans { get { return _plans; } set { _plans = value; OnPropertyChanged(nameof(plans)); } }

        private bool _blnShowPlans;
        public bool blnShowPlans { get { return _blnShowPlans; } set { _blnShowPlans = value;OnPropertyChanged(nameof(blnShowPlans)); } }
        
        private string _planeName;
        public string PlanName{ get { return _planeName; } set {_planeName = value;OnPropertyChanged(nameof(PlanName));} }

        public SubscriptionPlanVM subscriptionVM { get; set; }
        public OrdersVM()
        {
            activeOrder = new ObservableCollection<clsActivePlans>();
            subscriptionVM = new SubscriptionPlanVM(this);
            // The command parameter is expected to be a string request id.
            orderCommand = new Command(BuyExtendCommand);
        }

        void BuyExtendCommand(object obj)
        {
            var Vobj = new Orders();
            // A parameter that is not a string throws InvalidCastException. A null parameter gives
            // a null request id.
            var val = (string)obj;
            Vobj.request_id = val;
            Vobj.Email = App.userdet.Email;
            // The child view model fills in the rest of this order when a plan is bought, so it
            // must receive the order before the plan panel opens.
            subscriptionVM.currentOrder = Vobj;
            blnShowPlans = true;

        }


        public void getOrders()
        {
            var bd = new torsaTro.Models.Orders();
            bd.Userid =App.userdet.Userid;
            var jsondata = clsApi.chkErrstatus("");
            // chkErrstatus returns a status array: element 0 is "1" on success, and element 1 is a
            // JSON array of two JSON strings, orders first and plans second.
            if (jsondata[0] == "1")
            {
                var data = JsonConvert.DeserializeObject<string[]>(jsondata[1]);
                // The raw orders JSON is also kept in the application properties under
                // "OrderDetails".
                Application.Current.Properties["OrderDetails"] = data[0];
                orders = JsonConvert.DeserializeObject<List<torsaTro.Models.Orders>>(data[0]);
                plans = JsonConvert.DeserializeObject<List<SubscriptionPlans>>(data[1]);
                
                // An order counts as active when it is paid and the whole days since its start are
                // no more than its duration. For example, an order started 10 days ago with a
                // 30-day duration is active.
                var filterOrder = orders.Where(x => ((DateTime.Now - x.Start_Date).Days <= x.Duration && x.Payment_Status)).ToList();
                var ListExpiredOrder = orders.Where(x => (x.Start_Date.AddDays(x.Duration) < DateTime.Now && x.Payment_Status)).ToList();
                activeOrder = new ObservableCollection<clsActivePlans>();
                var dated = DateTime.Now;
                if (filterOrder.Count>0)
                {
                    foreach (var vitem in filterOrder)
                    {
                        // Remaining days are truncated to whole days. For the example above,
                        // (start + 30 days − now).Days is 20. At 30.5 days into a 30-day plan the
                        // elapsed Days is 30, so the order still passes the filter with 0 days
                        // left.
                        var remdays = (vitem.Start_Date.AddDays(vitem.Duration) - dated).Days;
                        activeOrder.Add(new clsActivePlans() { TotalDays=vitem.Duration,Days=remdays,Status = vitem.Payment_Status,Plan_Name = vitem.Plan_Name});
                    }
                }
            }
        }
    }

    /// <summary>
    /// One row in the active-plans list: Days holds the remaining days and TotalDays holds the
    /// plan's full duration.
    /// </summary>
    public class clsActivePlans
    {
        public bool  Status { get; set; }
        public int TotalDays { get; set; }
        public int Days { get; set; }
        public string Plan_Name { get; set; }

    }
}
