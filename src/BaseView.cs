/*
 * Base for bindable objects: OnPropertyChanged raises PropertyChanged and uses the calling
 * member's name when none is given.
 */
using System.ComponentModel;

namespace torsaTro
{
    public class BaseView: INotifyPropertyChanged
    {
    
    public event PropertyChangedEventHandler PropertyChanged;
    public virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    }
}
