/*
 * A popup lists pending record changes and lets the user confirm or cancel them, reporting which
 * through PopupClosedTask. On confirm it picks certain changes, posts them to a server as JSON,
 * and replaces the local cache file with the server's reply. The task source is created in the
 * constructor and completed by whichever button is pressed first; both buttons close every open
 * popup.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.IO;
using torsaTro.Gen_Classes;
using torsaTro.Models;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateView : PopupPage, INotifyPropertyChanged
    {
        public Task<string> PopupClosedTask => taskCompletionSource.Task;
        private TaskCompletionSource<string> taskCompletionSource;
        List<displaychanges> _changes;
        public List<displaychanges> changes
        {
            get => _changes;
            set
            {
                _changes = value;
               
                // Passing null raises the change event for all properties, so every binding
                // refreshes.
                OnPropertyChanged(null);
            }
        }
        public UpdateView(List<displaychanges> lstchnages)
        {
            InitializeComponent();
            taskCompletionSource = new TaskCompletionSource<string>();
            changes = lstchnages;
            // The page is its own binding source, so the XAML binds directly to changes.
            BindingContext = this;
        }

        private async void btnConfirmClick(object sender, EventArgs e)
        {
            List<displaychanges> kk = new List<displaychanges>();
            // A change is sent if it has status 2 with update true, or status 1 with update false.
            // For example, a status 1 item with update true is not sent.
            kk = changes.Where(x => x.status == 2 && x.update == true).ToList();
            kk.AddRange((changes.Where(x => x.status == 1 && x.update == false)).ToList());
            if (kk.Count > 0)
            {
                try
                {
                    var jsonstring = JsonConvert.SerializeObject(kk);
                    var response = clsApi.webResponsePost(jsonstring, "https://dev.torsatro.example/bd/DelMultiple");

                    // Parsing the reply as a list of torsatro before touching the cache means a reply
                    // that fails to parse throws here and the existing cache file is left in place.
                    var deserializedProduct = JsonConvert.DeserializeObject<List<torsatro>>(response);
                    // torsatrofile is the file of all records itself (…/TorsaTro.txt), not a folder.
                    string filepath = Gen_Classes.clsAPItorsatromethods.torsatrofile;
                    // The cache file is removed and rewritten with the raw reply text, not with
                    // the parsed list.
                    if (File.Exists(filepath))
                    {
                        File.Delete(filepath);
                    }
                    using (StreamWriter writer = File.CreateText(filepath))
                    {
                        await writer.WriteLineAsync(response);

                    }
                }
                catch (Exception ex)
                {
                    // A failure while posting, parsing or writing only shows its message; the
                    // popup still closes with "Done".
                    await DisplayAlert("Error", ex.Message, "OK");
                }
            }

            // TrySetResult is used so that a second press after completion does not throw.
            taskCompletionSource.TrySetResult("Done");

            PopupNavigation.Instance.PopAllAsync();
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            taskCompletionSource.TrySetResult("Cancel");
            PopupNavigation.Instance.PopAllAsync();
        }

    }
    public class displaychanges
    {
        /// <summary>
        /// Token is a public field read from clsGen.Token when each item is created, so Json.NET
        /// serializes it with every sent change.
        /// </summary>
        public string Token = clsGen.Token;

        public DateTime lastUpdatedt { get; set; }
        public string Name { get; set; }
        public string DateofBirth { get; set; }
        public string Place { get; set; }
        public string appName { get; set; }
        public string fileId { get; set; }
        public string Id { get; set; }

        public string Userid { get; set; }
        public bool update { get; set; }
        public int status { get; set; }

        public string filePath { get; set; }

        public bool Enabled
        {
            get
            {
                return status.Equals(0) ? false : true;
            }

        }

        public string Action
        {
            get
            {
                // Status 0 maps to "New Added", 1 to "Edit Request", and any other value to
                // "Delete Request".
                return status.Equals(0) ? "New Added" : status.Equals(1) ? "Edit Request" : "Delete Request";
            }
        }



    }
}
