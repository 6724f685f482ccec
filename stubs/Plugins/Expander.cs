// Stand-in for the Expander of Xamarin.Forms 4.x, which Forms 5 dropped: a header that shows or hides its content.
using System;

[assembly: Xamarin.Forms.XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Xamarin.Forms.Expanders")]

namespace Xamarin.Forms.Expanders
{
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false,
            propertyChanged: (b, o, n) => ((Expander)b).Show());

        View header, content;

        public event EventHandler Tapped;

        readonly TapGestureRecognizer tap = new TapGestureRecognizer();

        public Expander()
        {
            tap.Tapped += (s, e) => { IsExpanded = !IsExpanded; Tapped?.Invoke(this, e); };
        }

        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }

        public View Header { get => header; set { header?.GestureRecognizers.Remove(tap); header = value; header?.GestureRecognizers.Add(tap); Show(); } }

        public View Content { get => content; set { content = value; Show(); } }

        /// <summary>
        /// Rebuilds the children at once with no animation, unlike the Forms 4.x Expander, which
        /// animates the content's height.
        /// </summary>
        void Show()
        {
            Children.Clear();
            if (header != null) Children.Add(header);
            if (content != null && IsExpanded) Children.Add(content);
        }
    }
}
