/*
 * Drives the plan picker opened from OrdersVM. The user picks a plan, the pending order is filled
 * from that plan and the current user, and the panel is then closed. The owning OrdersVM is held
 * so that closing can clear its blnShowPlans flag.
 */
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace torsaTro.ViewModels
{
    public class SubscriptionPlanVM : BaseViewModel
    {
        private List<SubscriptionPlans> _plans;
        public List<SubscriptionPlans> subscriptionPlans { get { return _plans; } set { _plans = value;OnPropertyChanged(nameof(subscriptionPlans)); } }
        public OrdersVM _vm { get; set; }

        public SubscriptionPlans SelectedPlan { get; set; }
        public Orders currentOrder { get; set; }

        public ICommand SelectedPlanCommand { get; set; }
        public ICommand buyExtendPlanCommand { get; set; }
        public ICommand cancelCommand { get; set; }

        public string route { get; set; }
        public SubscriptionPlanVM(OrdersVM vm)
        {
            _vm = vm;
            SelectedPlanCommand = new Command(setSelectedPlan);
            buyExtendPlanCommand = new Command(buyExtendPlan);
            cancelCommand = new Command(cancel);
            // Plans are requested once, when the view model is constructed.
            getPlans();
        }

        void cancel()
        {
            _vm.blnShowPlans = false;
        }

        async void buyExtendPlan()
        {
           
            
            // Without a selected plan the user is alerted and nothing changes.
            if(SelectedPlan == null) { await Application.Current.MainPage.DisplayAlert("", "Please Seect a Plan", "Ok"); return; }
            // currentOrder must already be set by OrdersVM's buy/extend command, or this line
            // throws.
            currentOrder.Userid = App.userdet.Userid;
            var dat = DateTime.Now;
            // Rebuilding the DateTime from its parts drops the fractional second.
            currentOrder.requesttime = new DateTime(dat.Year,dat.Month,dat.Day,dat.Hour,dat.Minute,dat.Second);
            currentOrder.Plan_id = SelectedPlan.Plan_Id;
            // Every order made here gets the fixed plan name "Subscription", whatever plan was
            // chosen.
            currentOrder.Plan_Name = "Subscription";
            currentOrder.Name = App.userdet.Name;
            currentOrder.Duration = SelectedPlan.Duration;
            currentOrder.Amount = SelectedPlan.Price;
            try
            {
                var chkstatus = clsApi.chkErrstatus("");
                if (chkstatus[0] != "1") 
                {
                    await Application.Current.MainPage.DisplayAlert("", "Error Occured While Sending Your Request, Try Again!","Ok");
                }
            }
            catch(Exception ex){ }
            // The panel closes whether or not the request succeeded.
            cancel();

        }

        void setSelectedPlan(object obj)
        {
            // A command parameter that is not a SubscriptionPlans throws InvalidCastException.
            SelectedPlan = (SubscriptionPlans)obj;
        }

        void getPlans()
        {
            var data = "";
            var chkStatus = clsApi.chkErrstatus(data);
            // subscriptionPlans is assigned only when the status is "1". Otherwise it keeps its
            // earlier value, which is null right after construction.
            if (chkStatus[0] == "1")
            {
                subscriptionPlans = JsonConvert.DeserializeObject<List<SubscriptionPlans>>(data);

            }
        }
    }
}
