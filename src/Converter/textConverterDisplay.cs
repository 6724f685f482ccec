/*
 * Shortens text for display to at most ten characters followed by an ellipsis.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Converter
{
    internal class textConverterDisplay : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always appends "...", even to short or empty text; "abc" gives "abc...". A null
            // value gives "...".
            string s = (string)value;
            // Text of ten characters or more keeps only its first ten. "abcdefghijkl" gives
            // "abcdefghij...", and a text of exactly ten characters still gets "..." added.
            if (s != null && s.Length >= 10)
                return s.Substring(0, 10) + "...";
            else if (!string.IsNullOrEmpty(s))
                return s.Substring(0, s.Length) + "...";
            else
                return "...";
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

}
