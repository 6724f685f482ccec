/*
 * Builds a list item template in which each item shows a rounded light-blue frame holding a blue
 * label bound to the item's Name.
 */
using Xamarin.Forms;

namespace torsaTro.Popups
{
    public partial class PopupBD
    {
        private DataTemplate CreateRecentItemTemplate()
        {
            // The factory runs once per displayed item, so each item gets its own grid, frame and
            // label.
            return new DataTemplate(() =>
            {
                Grid grid = new Grid();
                CompressedLayout.SetIsHeadless(grid, true);

                Frame frame = new Frame
                {
                    Padding = new Thickness(5),
                    CornerRadius = 5,
                    Margin = new Thickness(15, 3),
                    BackgroundColor = Color.AliceBlue
                };

                Label label = new Label
                {
                    TextColor = Color.Blue
                };
                // The "Name" path is resolved against each item's binding context.
                label.SetBinding(Label.TextProperty, "Name");

                frame.Content = label;
                grid.Children.Add(frame);
                return grid;
            });
        }
    }
}
