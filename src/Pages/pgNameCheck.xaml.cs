/*
 * Looks up suggested names: a search tap with non-empty text posts the entered name and picked
 * gender to a remote endpoint, turns the JSON reply into a list and shows it in the list view
 * while a busy indicator runs. The eraser clears both the results and the entry.
 */
using Newtonsoft.Json;
using RestSharp.Serialization.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgNameCheck : ContentPage
    {
        bool appear;

        public pgNameCheck()
        {
            InitializeComponent();
            // Starting at the first gender means SelectedItem is set before setResult calls
            // ToString on it.
            pkrGender.SelectedIndex = 0;
            Title = Gen_Classes.clsLanguage.getLanguageString("Name Search");
        }

        async void setResult()
        {
            await Gen_Classes.clsGen.startindicator();
            var birth = AstroClasses.clsAstroCalc.currentBirthdta;
            List<clsName> jsonDevice = JsonConvert.DeserializeObject<List<clsName>>(getResult(entName.Text,pkrGender.SelectedItem.ToString()));
            lstViewNames.ItemsSource = null;
            lstViewNames.ItemsSource = jsonDevice;
            Gen_Classes.clsGen.stopindicator();
            
        }

        string getResult(string name, string gender)
        {
            // Name and gender travel as query parameters; the posted body is empty.
            return clsApi.PostApijson("Common/getSuggestedNames?name=" + name + "&gender=" + gender, "", "http://api.example/");
        }

        private void Eraser_Clicked(object sender, EventArgs e)
        {
            lstViewNames.ItemsSource = null;
            entName.Text = "";
            entName.Focus();
        }

        private void searchIcon_Clicked(object sender, EventArgs e)
        {
            // A blank entry sends no request and leaves the current results showing.
            if (!string.IsNullOrEmpty(entName.Text))
            {
                setResult();

            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            entName.Text = "";
        }
    }
}
