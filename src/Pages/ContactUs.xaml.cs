/*
 * A contact page whose tap handlers build URIs from the text of on-page labels and pass them to
 * the platform to open a WhatsApp chat, an email draft or a website.
 */
using torsaTro.Interfaces;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUs : ContentPage
    {
        public ContactUs()
        {
            InitializeComponent();
        }

        private void tapPhone_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Any exception from building or opening this URI is caught and shown as a toast
                // instead.
                Device.OpenUri(new Uri("whatsapp://send?phone=" + lblPhone.Text));
            }
            catch (Exception)
            {
                DependencyService.Get<IToastMessage>().Show("Whatsapp Not Found", false);
            }

        }

        private void tapMail_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("mailto:" + lblEmail.Text));
        }

        private void tapWebsite_Tapped(object sender, EventArgs e)
        {
            // The label text must be an absolute URI, because this Uri constructor throws on
            // anything else.
            Device.OpenUri(new Uri(lblWebsite.Text));
        }
    }
}
