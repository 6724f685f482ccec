/*
 * Enumerates reference kinds, from self and relatives to events such as disputes and tours, valued
 * 0 through 12.
 */
using Xamarin.Forms;

using torsaTro.Models;

#region "Class For the Refrences"

namespace torsaTro.Pages
{
    public enum RefType                
    { 

        self, father, mother, brother, sister, child, Qualification, Service, Incident,
        legaldispute, foreigntour, marititalstatus, marriagedispute


    }
}
#endregion
