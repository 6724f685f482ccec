// Stand-in for the Android head's implementations of the app's device interfaces (DependencyService): they
// record what the app asks (a toast, a shared text) so that the start program and the tests can read it.
using System;
using System.IO;
using torsaTro.Interfaces;
using torsaTro_Lordenex.Interfaces;
using torsaTro_Lordenex.Models;
using Xamarin.Forms;

namespace torsaTro.Headless
{
    static class DeviceServices
    {
        public static void Register()
        {
            DependencyService.Register<IServiceIMEI, Imei>();
            DependencyService.Register<IToastMessage, Toast>();
            DependencyService.Register<IActivityIndicator, Activity>();
            DependencyService.Register<IAppFiles, AppFiles>();
            DependencyService.Register<IKeyboardHelper, Keyboard>();
            DependencyService.Register<IShare, Sharing>();
            DependencyService.Register<IShareImage, Sharing>();
            DependencyService.Register<IPayment, Payment>();
        }

        class Imei : IServiceIMEI
        {
            public string getImei() => Phone.Imei;
        }

        class Toast : IToastMessage
        {
            public void Show(string message) => Phone.Record(Phone.Toasts, message);
            public void Show(string message, bool showlong) => Phone.Record(Phone.Toasts, message);
        }

        class Activity : IActivityIndicator
        {
            public void InitLoadingPage(ContentPage loadingIndicatorPage = null) { }
            public void ShowLoadingPage(string Text = "Loading...") => Phone.Loading = true;
            public void HideLoadingPage() => Phone.Loading = false;
            public void UpdateText(string text) { }
        }

        /// <summary>The app's assets ship with src (src/Assets) and are copied beside the program.</summary>
        class AppFiles : IAppFiles
        {
            public string readassets(string path) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", path));
        }

        class Keyboard : IKeyboardHelper
        {
            public void HideKeyboard() { }
        }

        class Sharing : IShare, IShareImage
        {
            public void Share(string text) => Phone.Record(Phone.Shared, text);
            public void ShareUri(string uri) => Phone.Record(Phone.Shared, uri);
            public void share(ImageSource imgsource)
            {
                using var stream = ((StreamImageSource)imgsource).Stream(System.Threading.CancellationToken.None).Result;
                Phone.Record(Phone.Shared, "image: " + new StreamReader(stream).ReadToEnd());
            }
        }

        /// <summary>Billing: the payment sheet is never completed here, so nothing is paid.</summary>
        class Payment : IPayment
        {
            public void payemntviaRazorPay(clsAskQuestion qustion, clsPayment payment) => Phone.Record(Phone.Payments, payment.receipt + " " + payment.amount);
        }
    }
}
