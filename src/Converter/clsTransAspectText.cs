/*
 * Turns a transit aspect's text, stored as a JSON array of strings, into a bulleted list for
 * display, one item per line. It is one-way, since ConvertBack throws.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using torsaTro.Gen_Classes;
using torsaTro.Pages.Transit;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Converter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class clsTransAspectText : IValueConverter
    {
        
        
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            clsTransitAspects transAspect = (clsTransitAspects)value;
            if (transAspect!=null)
            {
              

                // Each item after the first is joined with a newline plus a bullet, and one bullet
                // is placed in front. ["a","b"] gives "⬤a\n⬤b", and an empty array gives a lone
                // "⬤".
                return "⬤" +string.Join("\n⬤", JsonConvert.DeserializeObject<List<string>>(transAspect.text).ToList().Select(i => i));
              
            }
            return "" ;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

}
