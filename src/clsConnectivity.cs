/*
 * Keeps clsGen.NetConnected in step with network access. It checks once on construction and again
 * on every connectivity change, and shows a toast whenever internet access is missing.
 */
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace torsaTro
{
    public class clsConnectivity
    {
        public clsConnectivity()
        {
            chkInternet();
            // The handler stays subscribed to the static event for as long as the app runs.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
     
        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            chkInternet();
        }

        private void chkInternet()
        {
            // Any state other than full internet access, including constrained or local-only
            // access, counts as offline.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                clsGen.NetConnected = false;
                displayAlert();
                
            }
            else
            {
                clsGen.NetConnected = true;
            
            }


        }
        public void displayAlert()
        {

            DependencyService.Get<IToastMessage>().Show("No Internet Connection");
        }
    }
}
