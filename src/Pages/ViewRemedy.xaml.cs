using System;
using torsaTro.Gen_Classes;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    /// <summary>
    /// Shows the remedy of one topic picked in RemediesCategory: the topic text (the key of the
    /// getTopics reply) under the category name, and the remedy lines of its topic id (the value),
    /// read from the same remedies service.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewRemedy : ContentPage
    {
        string topicid;
        bool appear;

        public ViewRemedy(string topic, string topicid, string category)
        {
            InitializeComponent();
            clsGen.CurrentPage = "ViewRemedy";
            this.topicid = topicid;
            Title = category;
            lblTopic.Text = topic;
            lblRemedyHeading.Text = clsLanguage.getLanguageString("Remedies");
        }

        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            if (!appear)
            {
                await clsGen.startindicator();
                string output = clsApi.PostApijson("remedies/getRemedy?Token=YOUR_API_TOKEN&topicid=" + topicid + "&lang=" + clsGen.getselectLangIndex().ToString(), "", "http://dev.service.example/");
                try
                {
                    string[] remedy = JsonConvert.DeserializeObject<string[]>(output);
                    lblRemedy.Text = string.Join("\n", remedy);
                    appear = true;
                }
                catch (Exception ee) { }
                clsGen.stopindicator();
            }
        }

        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }
    }
}
