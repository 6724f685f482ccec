/*
 * Settings page that lists the apps a user has linked and lets them link another app or copy their
 * token. Each time the page appears, getAllAppsandAccount fetches all apps and the linked accounts
 * in one request and sets the two bound list properties. The add-account button opens a popup that
 * offers lstAllApps, posts the chosen app, and replaces lst with the server's updated list. Both
 * list setters raise PropertyChanged, so any binding in the page's XAML redraws.
 */
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Popups;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgTorsatroSettings : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Linked accounts for the current user. The setter names the property so that bound views
        /// refresh whenever the whole list is replaced.
        /// </summary>
        List<linkedAccounts> _lst;
        public List<linkedAccounts> lst {
            get { return _lst; }
            set { _lst = value; OnPropertyChanged("lst");}
        }
        /// <summary>
        /// Every app that can be linked. It is handed to the popup as its choices.
        /// </summary>
        List<clsApps> _lstAllApps;
        public List<clsApps> lstAllApps {
            get { return _lstAllApps; }
            set { _lstAllApps = value; OnPropertyChanged("lstAllApps");}
        }

        public pgTorsatroSettings()
        {
            InitializeComponent();
            // The page binds to itself, so XAML bindings resolve against lst and lstAllApps.
            BindingContext = this;
        }
        protected override void OnAppearing()
        {
            // Data is reloaded on every appearance, not just once in the constructor.
            getAllAppsandAccount();
        }

        private async void btnrequestToken_Clicked(object sender, EventArgs e)
        {
            // DisplayAlert returns true only when the accept button, "Copy", is pressed.
            if (await DisplayAlert("", "Your Token is: " + clsGen.Token, "Copy", "OK"))
            {
                // The clipboard task is discarded rather than awaited, so the toast shows at once.
                _ = Clipboard.SetTextAsync(clsGen.Token);
                DependencyService.Get<IToastMessage>().Show("Token Copied"); ;
            }
        }

        private async void btnAddAccount_Clicked(object sender, EventArgs e)
        {
            popupAppAccount popup = new popupAppAccount(lstAllApps);
            await PopupNavigation.Instance.PushAsync(popup);

            // Waits until the popup closes. Only the "Ok" result posts a link request.
            var x = await popup.PopupClosedTask;
            if (popup.PopupClosedTask.Result == "Ok")
            {
                try
                {
                    string s = JsonConvert.SerializeObject(popup.selectedApp);
                    string res = clsApi.PostApijson("apps/linkApp?userid=" + clsGen.userid, s, "https://dev.api-host.example/");

                    // The reply is matched by substring. On success it is a JSON string array
                    // whose element 1 holds the updated accounts, which also get written to the
                    // userAccountLinked file.
                    if (res.Contains("Success"))
                    {
                        string[] resAppAccount = JsonConvert.DeserializeObject<string[]>(res);
                        lst = JsonConvert.DeserializeObject<List<linkedAccounts>>(resAppAccount[1]);
                        File.WriteAllText(clsAPItorsatromethods.userAccountLinked, JsonConvert.SerializeObject(lst));
                    }
                    else if (res.Contains("Unable to Find"))
                    {
                        // In this case the reply is a single JSON string, shown as the toast text.
                        string errMsg = JsonConvert.DeserializeObject<string>(res);
                        DependencyService.Get<IToastMessage>().Show(errMsg);
                    }
                    else { DependencyService.Get<IToastMessage>().Show("Error while Linking"); }

                }
                catch (Exception) {  }
            }
        }

        private async void getAllAppsandAccount()
        {
            // The loading page is hidden in finally, so it closes on success and on any exception.
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            try
            {
                // Any exception thrown inside Task.Run comes back through the await and is caught
                // below, which leaves both lists unchanged.
                await Task.Run(() =>
                {
                    string res = clsApi.webResponseGet("https://dev.api-host.example/apps/AppsandAccounts?userid=" + clsGen.userid);
                    string[] arr = JsonConvert.DeserializeObject<string[]>(res);
                    // The reply is a JSON string array in which element 0 holds the JSON of all
                    // apps and element 1 holds the JSON of the linked accounts. The bound lists
                    // are set on the UI thread, since their change notifications redraw the list.
                    var accounts = JsonConvert.DeserializeObject<List<linkedAccounts>>(arr[1]);
                    var apps = JsonConvert.DeserializeObject<List<clsApps>>(arr[0]);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lst = accounts;
                        lstAllApps = apps;
                    });
                });
            }
            catch (Exception)
            {
               
            }
            finally
            {
                DependencyService.Get<IActivityIndicator>().HideLoadingPage();
            }
            return;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills propname only when no argument is passed. The list setters pass
        /// their names explicitly.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propname));
        }
    }

    public class linkedAccounts : clsApps
    {
        /// <summary>
        /// MemberwiseClone copies field values, so reference-typed members stay shared with the
        /// original.
        /// </summary>
        public linkedAccounts ShallowCopy()
        {
            return (linkedAccounts)this.MemberwiseClone();
        }

        public string userid { get; set; }
        public string appkey { get; set; } = "YOUR_APP_KEY";
        public string Token { get; set; }
        public DateTime linkDate { get; set; }
        public string email { get; set; }

    }
}
