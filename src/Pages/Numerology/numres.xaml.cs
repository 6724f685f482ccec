using torsaTro.Gen_Classes;
using torsaTro.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class numres : ContentPage
    {
        public bool appear;
        public numres()
        {
            InitializeComponent();
            lblhNameNo.Text = clsLanguage.getLanguageString("Namaank");
            lblhBirthNo.Text = clsLanguage.getLanguageString("Birth No");
            lblhLifePathNo.Text = clsLanguage.getLanguageString("Life Path No");
            lblhFriendly.Text = clsLanguage.getLanguageString("Friendly Numbers");
            lblhUnfriendly.Text = clsLanguage.getLanguageString("Unfriendly Numbers");
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                appearPage();
            }
        }
        /// <summary>
        /// The numbers of the person in "NumerologyInput": name number, birth number (day),
        /// life-path number (whole date) and the numbers friendly and unfriendly to the birth
        /// number. Every call replaces the texts, so an edit in the tabbed page shows the new
        /// person.
        /// </summary>
        public void appearPage()
        {
            bdshort numero = (bdshort)Application.Current.Properties["NumerologyInput"];
            lblName.Text = numero.Name;
            lblDOB.Text = numero.Date + "/" + numero.Month + "/" + numero.Year;
            lblNameNo.Text = clsNumerology.getNameNum(numero.Name, true, false);
            int birthno = clsNumerology.calNumberTotal(numero.Date);
            lblBirthNo.Text = birthno.ToString();
            lblLifePathNo.Text = clsNumerology.calNumberTotal(numero.Date + numero.Month + numero.Year).ToString();
            lblFriendly.Text = clsNumerology.getFriendlyNums(birthno);
            lblUnfriendly.Text = clsNumerology.getUNFriendlyNums(birthno);
            appear = true;
        }
    }
}
