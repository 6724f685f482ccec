using System;
using Xamarin.Forms;

namespace torsaTro.Layout
{
    /// <summary>
    /// Layout that docks each child to one side (attached property Dock, Left by default) in the
    /// order of the children; the last child fills the space that is left.
    /// </summary>
    public class DockLayout : Xamarin.Forms.Layout<View>
    {
        public static readonly BindableProperty DockProperty =
            BindableProperty.CreateAttached("Dock", typeof(Dock), typeof(DockLayout), Dock.Left,
                propertyChanged: (bindable, oldValue, newValue) => ((bindable as View)?.Parent as DockLayout)?.InvalidateLayout());

        public static Dock GetDock(BindableObject view)
        {
            return (Dock)view.GetValue(DockProperty);
        }

        public static void SetDock(BindableObject view, Dock value)
        {
            view.SetValue(DockProperty, value);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            double left = x, top = y, right = x + width, bottom = y + height;
            for (int i = 0; i < Children.Count; i++)
            {
                View child = Children[i];
                if (!child.IsVisible)
                    continue;
                double w = Math.Max(0, right - left), h = Math.Max(0, bottom - top);
                if (i == Children.Count - 1)
                {
                    LayoutChildIntoBoundingRegion(child, new Rectangle(left, top, w, h));
                    break;
                }
                SizeRequest size = child.Measure(w, h, MeasureFlags.IncludeMargins);
                switch (GetDock(child))
                {
                    case Dock.Left:
                        LayoutChildIntoBoundingRegion(child, new Rectangle(left, top, Math.Min(size.Request.Width, w), h));
                        left += Math.Min(size.Request.Width, w);
                        break;
                    case Dock.Right:
                        LayoutChildIntoBoundingRegion(child, new Rectangle(right - Math.Min(size.Request.Width, w), top, Math.Min(size.Request.Width, w), h));
                        right -= Math.Min(size.Request.Width, w);
                        break;
                    case Dock.Top:
                        LayoutChildIntoBoundingRegion(child, new Rectangle(left, top, w, Math.Min(size.Request.Height, h)));
                        top += Math.Min(size.Request.Height, h);
                        break;
                    case Dock.Bottom:
                        LayoutChildIntoBoundingRegion(child, new Rectangle(left, bottom - Math.Min(size.Request.Height, h), w, Math.Min(size.Request.Height, h)));
                        bottom -= Math.Min(size.Request.Height, h);
                        break;
                }
            }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Docked sides add up along their direction; the other direction takes the largest.
            double width = 0, height = 0, usedW = 0, usedH = 0;
            foreach (View child in Children)
            {
                if (!child.IsVisible)
                    continue;
                SizeRequest size = child.Measure(Math.Max(0, widthConstraint - usedW), Math.Max(0, heightConstraint - usedH), MeasureFlags.IncludeMargins);
                Dock dock = GetDock(child);
                if (dock == Dock.Left || dock == Dock.Right)
                {
                    height = Math.Max(height, usedH + size.Request.Height);
                    usedW += size.Request.Width;
                }
                else
                {
                    width = Math.Max(width, usedW + size.Request.Width);
                    usedH += size.Request.Height;
                }
            }
            return new SizeRequest(new Size(Math.Max(width, usedW), Math.Max(height, usedH)));
        }
    }
}
