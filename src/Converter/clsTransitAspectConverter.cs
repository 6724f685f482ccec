/*
 * Builds a localized sentence for a transit aspect. The sentence names the transiting planet, the
 * aspect and the natal planet. Planet names come from a list loaded once for each converter
 * instance, and clsLanguage supplies the localized words. It is one-way, since ConvertBack throws.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using torsaTro.Gen_Classes;
using torsaTro.Pages.Transit;

namespace torsaTro.Converter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class clsTransitAspectConverter :  IValueConverter
    {
      /// <summary>
      /// Indexed directly by planet1 and planet2, so both must be valid positions in this array.
      /// </summary>
      string[] plnames = AstroClasses.clsAstroCalc.getPlanetNamesFull();
        /// <summary>
        /// Maps aspect numbers 1 to 5 to the keys CONJ, OPPO, SQUR, SEXT and TRIN before localizing
        /// them. Any other number passes an empty key to getLanguageString.
        /// </summary>
        private string getAspectName(int aspectno)
        {
            string strText = "";
            if (aspectno == 1)
                strText = "CONJ";
            else if (aspectno == 2)
                strText = "OPPO";
            else if (aspectno == 3)
                strText = "SQUR";
            else if (aspectno == 4)
                strText = "SEXT";
            else if (aspectno == 5)
                strText = "TRIN";

            return clsLanguage.getLanguageString(strText);
        }
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            clsTransitAspects transAspect = (clsTransitAspects)value;
            if (transAspect!=null)
            {
                // The result reads as planet1 name, localized "Transit", aspect name, localized
                // "Natal", planet2 name, with a single space between each part.
                String strText = plnames[transAspect.planet1] + " " + clsLanguage.getLanguageString("Transit") + " " + getAspectName(transAspect.aspectno) + " " + clsLanguage.getLanguageString("Natal") + " " + plnames[transAspect.planet2];
                return strText;
            }
            return "" ;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

}
