using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using torsaTro.Interfaces;
using Xamarin.Essentials;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Supremes;
using Supremes.Nodes;
using torsaTro.DateTimePicker;

namespace torsaTro.Pages
{
	public partial class match : ContentPage
	{
	}
}
