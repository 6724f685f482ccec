/*
 * Base for view models: a subclass raises PropertyChanged by calling OnPropertyChanged from a
 * setter, and the compiler fills in the caller's name.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Xamarin.Forms;



namespace torsaTro.Models
{
    public class BaseViewModel: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged([CallerMemberName] string propertyname=null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
       
    }
}
