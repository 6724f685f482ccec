/*
 * Turns a transit aspect into a one-line date range for display: a start-to-end span, or an
 * open-ended "onwards" text when no end date is set. It is one-way, since ConvertBack throws.
 */
using System;
using System.Collections.Concurrent;
using torsaTro.Gen_Classes;
using torsaTro.Pages.Transit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Converter
{
    public class clsTransAspectDate : IValueConverter
    {
    
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            clsTransitAspects transAspect = (clsTransitAspects)value;
            if (transAspect!=null)
            {
                string strText ;
                // Both branches read startdate.Value, so a bound aspect needs a start date. The
                // format shows day, short month, year and a 12-hour hour with AM/PM, without
                // minutes.
                if (transAspect.enddate.HasValue == true)
                    strText = "From:- " + transAspect.startdate.Value.ToString("dd-MMM-yyyy hh tt") + " to " + transAspect.enddate.Value.ToString("dd-MMM-yyyy hh tt");
                else
                    strText = "From:- " + transAspect.startdate.Value.ToString("dd-MMM-yyyy hh tt") + " onwards";
                return strText;
            }
            // A null binding value gives an empty string.
            return "" ;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

}
