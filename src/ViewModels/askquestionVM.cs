/*
 * Backs the "ask a question" form. Subjects and their questions come from the bundled
 * "allsubject.sub" asset, and the chosen subject and question are written into the clsAskQuestion
 * model. Submitting checks in order: connectivity, a stored login, then field validation. After
 * that it stamps the request and hands it to the platform payment service along with an order
 * amount and receipt. It implements INotifyPropertyChanged itself instead of deriving from
 * BaseViewModel.
 */
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro_Lordenex.Interfaces;
using torsaTro_Lordenex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace torsaTro.ViewModels
{
    public class askQuestionVM : INotifyPropertyChanged
    {
        private List<torsaTro_Lordenex.Models.QuesSubject> _subjects;
        private List<torsaTro_Lordenex.Models.topics> _Questions;
        private string jsonstring { get; set; }

        private torsaTro_Lordenex.Models.clsAskQuestion _ask = new torsaTro_Lordenex.Models.clsAskQuestion();
        public clsAskQuestion ask { get { return _ask; } set{ _ask = value; } }

        public List<torsaTro_Lordenex.Models.QuesSubject> Subjects { get { return _subjects; } 
            set{ _subjects = value;OnPropertyChanged(nameof(Subjects));
            } 
        }

        public List<torsaTro_Lordenex.Models.topics> Questions { get { return _Questions; }
            set
            {
                _Questions = value;OnPropertyChanged(nameof(Questions)); } }
        public ICommand btnSearchPlace { get; set; }
        public ICommand btnSubmit { get; set; }

        private torsaTro_Lordenex.Models.QuesSubject _selectedQuesCat;
        /// <summary>
        /// Choosing a subject reloads its questions and sets ask.catid before the change is raised.
        /// </summary>
        public torsaTro_Lordenex.Models.QuesSubject selectedQuesCat { get { return _selectedQuesCat; } 
            set { _selectedQuesCat = value;
                getCategoryQuestion(_selectedQuesCat);
                OnPropertyChanged(nameof(selectedQuesCat)); } }

        private torsaTro_Lordenex.Models.topics _selectedQuestion;
        /// <summary>
        /// The question's ID is copied into ask.qid. This setter raises no change notification, and
        /// a null value leaves qid as it was.
        /// </summary>
        public torsaTro_Lordenex.Models.topics selectedQuestion { get { return _selectedQuestion; }
            set
            {
                _selectedQuestion = value;
                if (_selectedQuestion != null)
                    ask.qid = _selectedQuestion.ID;
            }
        }



        public double Amount { get; set; }
        public double Discount { get; set; }
        public string priceString { get; set; }

        public askQuestionVM() 
        {
            getCategory();
            // When no user details are loaded, an empty details object stands in, so the contact
            // fields start empty instead of throwing.
            var dat = App.userdet ?? new torsaTro.Models.clsUserDetails();
            var auth = new torsaTro.Models.auth();
            auth.secretKey = clsApi.secretKey;
           auth.apiKey = clsApi.apiKey;
            ask.token = clsGen.Token;
            ask.uid = clsGen.userid;
            jsonstring = JsonConvert.SerializeObject(auth);
            btnSubmit = new Command(SubmitButton);
            // The date of birth starts as the current date and time.
            ask.dob = DateTime.Now;
            ask.email =dat.Email;
            ask.name = dat.Name;
            ask.phone = dat.Phone;
            ask.lstEvents =new List<string>();
            ask.lstEventsdt = new List<DateTime>();
           
        }

        public void getCategory()
        {
            var temp = DependencyService.Get<IAppFiles>().readassets("allsubject.sub");
            // The asset can hold more than one entry per sid. Grouping by sid and keeping the
            // first entry of each group leaves one subject per sid.
            Subjects = JsonConvert.DeserializeObject<List<torsaTro_Lordenex.Models.QuesSubject>>(temp).GroupBy(x => x.sid).ToList().Select(x => x.First()).ToList();
            
        }

        void getCategoryQuestion(torsaTro_Lordenex.Models.QuesSubject cat)
        {
            try
            {
                var temp = DependencyService.Get<IAppFiles>().readassets("allsubject.sub");
                // Questions are read from the same asset and kept only when their sid matches the
                // chosen subject.
                Questions = JsonConvert.DeserializeObject<List<torsaTro_Lordenex.Models.topics>>(temp).Where(x => x.sid == cat.sid).ToList()
;
                ask.catid = cat.sid;
            }
            catch (Exception) { }
        }
    

     void SubmitButton(object obj)
        {
            if(!clsGen.NetConnected) { DependencyService.Get<torsaTro.Interfaces.IToastMessage>().Show("Internet Required", true); return; }
            // Without a stored "LoginCredential", the form is saved as JSON under
            // "savedAskQuestion" and the login page is pushed in its place, so what the user
            // entered survives the login.
            if ( !Preferences.ContainsKey("LoginCredential")) { Preferences.Set("savedAskQuestion", JsonConvert.SerializeObject(ask));
                Application.Current.MainPage.Navigation.PushAsync(new torsaTro.Pages.loginuser(true));return; }
            if (!checkentry()) { return; }
             var now = DateTime.Now;
             ask.dt = now;
             ask.uid = clsGen.userid;
             ask.token = clsGen.Token;
             ask.appname = "Kundli Chakra 2021";
           
            clsPayment clspayment = new clsPayment() {
                amount = Convert.ToInt32(ask.PaidAmount) * 100,
                receipt = randomeNumber(6),
                currency = "INR",
                payment_capture = "0"
            };
            DependencyService.Get<IPayment>().payemntviaRazorPay(ask,clspayment);
        }
        string randomeNumber(int length)
        {
            string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            var random = new Random();
            // The result has length characters drawn from the 52 ASCII letters, with no digits. A
            // new Random is created on each call.
            return new string(Enumerable.Repeat(chars, length)
              .Select(x => x[random.Next(x.Length)]).ToArray());
        }

        /// <summary>
        /// Fields are checked in a fixed order, and the first failure shows its own toast and stops
        /// the check.
        /// </summary>
        bool checkentry()
        {
            if (string.IsNullOrEmpty(ask.name)) { DependencyService.Get<torsaTro.Interfaces.IToastMessage>().Show("Invalid Name", false);
                return false; }
            // The email check only requires an "@" and a "." somewhere, so "a@b" fails and "a.b@c"
            // passes.
            if (string.IsNullOrEmpty(ask.email) || !ask.email.Contains("@") || !ask.email.Contains(".")) {
                DependencyService.Get<torsaTro.Interfaces.IToastMessage>().Show("Invalid Email Id", false);
                return false;
            }
            // Any phone string of 10 or more characters passes, whatever those characters are.
            if (string.IsNullOrEmpty(ask.phone) || ask.phone.Length < 10) { DependencyService.Get<torsaTro.Interfaces.IToastMessage>().Show("Invalid Mobile No.", false);
                return false; }
            if (string.IsNullOrEmpty(ask.catid)) { DependencyService.Get<torsaTro.Interfaces.IToastMessage>().Show("Select Category", false);
                return false;
            }
            if (selectedQuestion == null) { 
            DependencyService.Get<torsaTro.Interfaces.IToastMessage>().Show("Select Question", false); return false; }
            return true;
        }

        bool checkRequiredFields()
        {
            // Only checks that name, email and phone are not blank, with no format checks.
            if (string.IsNullOrEmpty(ask.name)) { 
                DependencyService.Get<torsaTro.Interfaces.IToastMessage>().Show("Name Cannot be Blank",false); return false; }
            if (string.IsNullOrEmpty(ask.email)) {
                DependencyService.Get<torsaTro.Interfaces.IToastMessage>().Show("Email Id Cannot be Blank", false);
                return false; }
            if (string.IsNullOrEmpty(ask.phone)) {
                DependencyService.Get<torsaTro.Interfaces.IToastMessage>().Show("Mobile No. Cannot be Blank", false);
                return false; }
            DateTime dob = ask.dob;
            TimeSpan tob = ask.tob;
            return true;
            
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
