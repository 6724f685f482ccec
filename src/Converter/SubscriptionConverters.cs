/*
 * Four one-way value converters, each mapping a single bool onto display text or a background
 * colour for a subscription or payment status; true picks the first value and false the second.
 */
using System;
using Xamarin.Forms;

namespace torsaTro.Converter
{
    // Converters of SubscribePremiumPage: the bool they get is Orders.active (the plan runs till
    // End_Date) or Orders.Payment_Status.

    public class SubscriptionStatusToString : IValueConverter
    {
        /// <summary>
        /// The value is unboxed straight to bool, so a null or non-bool binding source throws
        /// rather than falling back; true gives Active, false Expired.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value ? "Active" : "Expired";
        }
        /// <summary>
        /// Only the source-to-view direction is provided, since ConvertBack throws, so bindings
        /// that use these converters have to be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    public class SubscriptionStatusToColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The colours pair with SubscriptionStatusToString, green for true and pink for false,
            // so the text and the background agree when both bind the same bool.
            return (bool)value ? Color.LightGreen : Color.LightPink;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    public class SubscriptionStatusToButtonContent : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value ? "Extend" : "Subscribe";
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    public class PaymentStatusToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value ? "Paid" : "Not Paid";
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
