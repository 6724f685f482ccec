/*
 * Shows a linked account as its app name, with the email added in parentheses when one is present.
 */
using System;
using torsaTro.Pages;
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace torsaTro.Converter
{
    public class convertName : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            linkedAccounts rec = (linkedAccounts)value;
            // For AppName "X", an empty or null email gives "X", and any other email gives "X
            // (email)".
            if (string.IsNullOrEmpty(rec.email))
                return rec.AppName;
            else
                return rec.AppName+" ("+rec.email+")";
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

}
