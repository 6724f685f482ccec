/*
 * Base class for view models that raises PropertyChanged so that bound views refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace torsaTro.ViewModels
{
    public class BaseViewModel: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When this is called from a property setter without an argument, the compiler fills in
        /// the setter's property name.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
