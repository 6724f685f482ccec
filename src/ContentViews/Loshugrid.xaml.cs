/*
 * Fills a digit grid from a date of birth when the view is first sized. Each nonzero digit of the
 * day, month and year is appended to that digit's label, the digit's placeholder label is hidden,
 * and the digit is struck from the missing-numbers list. Callers set the date fields, name and
 * flags before layout, and the generated handler is raised after filling.
 */
using torsaTro.Gen_Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Loshugrid : ContentView
    {
        public EventHandler generated;

        public string dd;
        public string mm;
        public string yy;

        public string name;
        public string personno;
        /// <summary>
        /// Digits not yet seen. Each digit is removed when it appears, so whatever remains is shown
        /// as missing.
        /// </summary>
        public List<string> nos = new List<string>() {"1","2","3","4","5","6","7","8","9"};
        /// <summary>
        /// SizeChanged can fire many times, and without this guard every resize would append the
        /// digits again.
        /// </summary>
        public bool appear;
        public bool showmissingnumbers;
        public Loshugrid()
        {
            InitializeComponent();
            lbljupiter.Text = clsLanguage.getLanguageString("Jupiter");
            lblketu.Text = clsLanguage.getLanguageString("Ketu");
            lblmars.Text = clsLanguage.getLanguageString("Mars");
            lblrahu.Text = clsLanguage.getLanguageString("Rahu");
            lblmercury.Text = clsLanguage.getLanguageString("Mercury");
            lblMoon.Text = clsLanguage.getLanguageString("Moon");
            lblsaturn.Text = clsLanguage.getLanguageString("Saturn");
            lblsun.Text = clsLanguage.getLanguageString("Sun");
            lblvenus.Text = clsLanguage.getLanguageString("Venus");
        }
        private void ContentView_SizeChanged(object sender, EventArgs e)
        {
            if (!appear)
            {
                string s = dd + mm + yy;
                this.lblName.Text = name;
                this.lblDOB.Text = dd + "/" + mm + "/" + yy;
                // With dd "12", mm "05" and yy "1990", lbl1 gets "11" and lbl9 gets "99", and
                // zeros are skipped.
                foreach (char ch in s)
                {
                    if (ch.ToString() != "0")
                    { ((Label)this.FindByName("lbl" + ch.ToString())).Text += ch.ToString(); ((Label)this.FindByName("lbln" + ch.ToString())).IsVisible = false;
                        if (nos.Contains(ch.ToString()))
                        {
                            nos.Remove(ch.ToString());
                        }
                    }
                }
                appear = true;
                if (showmissingnumbers)
                {
                    // If 3, 4, 6, 7 and 8 remain, the list part reads "3,4,6,7,8".
                    lblmissingnos.Text = clsLanguage.getLanguageString("Missing Numbers") + " " + personno + String.Join(",", nos);
                    lblmissingnos.IsVisible = true;
                }
                if (this.generated != null)
                {
                    this.generated(sender, e);
                }
            }
        }
    }
}
