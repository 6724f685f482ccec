/*
 * Fetches subscription plans and the user's orders from a remote API while the page is being
 * built, binds them to two lists, and opens a payment page for a tapped plan. The orders are kept
 * in the static Gen_Classes.clsGen.AllOrders, and OnAppearing rebinds whatever that collection
 * holds each time the page shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using torsaTro.Models;
using Newtonsoft.Json;
using torsaTro.Pages.PaymentPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubscribePremiumPage : ContentPage
    {
        /// <summary>
        /// Change notices for plans and orders are raised through this separate BaseView instance,
        /// not through the page.
        /// </summary>
        BaseView baseVM = new BaseView();
        public ObservableCollection<SubscriptionPlans> plans
        {
            get { return _plans; }
            set
            {
                _plans = value;
                baseVM.OnPropertyChanged("plans");
            }
        }
        private ObservableCollection<SubscriptionPlans> _plans = new ObservableCollection<SubscriptionPlans>();

        public ObservableCollection<Orders> orders
        {
            get { return _orders; }
            set
            {
                _orders = value;
                baseVM.OnPropertyChanged("orders");
            }
        }
        private ObservableCollection<Orders> _orders = new ObservableCollection<Orders>();
        public SubscribePremiumPage()
        {
            InitializeComponent();
            // Binding to the page itself lets the XAML reach plans and orders by name.
            BindingContext = this;
            // The request finishes before the constructor returns, because PostApijson hands back
            // the response string directly.
            getSubscriptionDetails();
        }

        void getSubscriptionDetails()
        {
            clsValidateUser objUser = new clsValidateUser();
            var result = clsApi.PostApijson("subscription/getSubscriptionDetails", JsonConvert.SerializeObject(objUser),
                                "https://api.horoscope-service.example/");
            // The response is a flat string-to-string map. Its AllOrders and AllPlans values are
            // JSON text, so each one is deserialized a second time. A missing key throws
            // KeyNotFoundException.
            var JsonObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(result);
            // Orders are stored in the shared static first, so that OnAppearing can rebind from
            // the same collection.
            Gen_Classes.clsGen.AllOrders = JsonConvert.DeserializeObject<ObservableCollection<Orders>>(JsonObj["AllOrders"]);
            
            plans = JsonConvert.DeserializeObject<ObservableCollection<SubscriptionPlans>>(JsonObj["AllPlans"]);

            orders = Gen_Classes.clsGen.AllOrders;
            lvPlans.ItemsSource = plans;
            lstActiveOrders.ItemsSource = orders;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This also runs after the constructor, so on first display it rebinds the collection
            // just loaded.
            orders = Gen_Classes.clsGen.AllOrders;
            lstActiveOrders.ItemsSource = orders;
        }

        void subscribeNow_Clicked(System.Object sender, System.EventArgs e)
        {

        }

        async void lvPlans_Tapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // The cast assumes every list row is a SubscriptionPlans.
            var orderItem = (SubscriptionPlans)e.Item; 
                // The push is not awaited, so the handler returns before navigation completes.
                Navigation.PushAsync(new PaymentPage(orderItem));
        }
    }
}
