using System;
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    /// <summary>
    /// Shows one remedy topic picked in RemediesCategory: the topic text (the key of the
    /// getTopics reply) and its remedy (the value), under the category name.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewRemedy : ContentPage
    {
        public ViewRemedy(string topic, string remedy, string category)
        {
            InitializeComponent();
            clsGen.CurrentPage = "ViewRemedy";
            Title = category;
            lblTopic.Text = topic;
            lblRemedyHeading.Text = clsLanguage.getLanguageString("Remedies");
            lblRemedy.Text = remedy;
        }

        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }
    }
}
