using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using torsaTro.ViewModels;
using torsaTro.Models;
using torsaTro.AstroClasses;
using Plugin.Geolocator;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using FFImageLoading.Forms;
using torsaTro.Gen_Classes;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace torsaTro.Pages
{
    public partial class AskQuestions : ContentPage
    {
    }
}
