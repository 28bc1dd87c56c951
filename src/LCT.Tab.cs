/*
 * Tab page that puts a scroll viewer inside a grid and keeps the view's zoom and scroll offsets in
 * its info struct. The x and y offsets are refreshed every time the viewer scrolls.
 */
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Windows;

namespace DiagramDesigner
{
    internal class LCTTab : TabItem
    {
        public struct tabInfo
        {
            public double zoom;
            public double x;
            public double y;
        }

        public bool IsUpdated { get; set; }
        /// <summary>
        /// Zoom starts at 100 and the offsets at 0; scrollChanged keeps x and y equal to the
        /// viewer's offsets.
        /// </summary>
        public tabInfo info;
        public ScrollViewer scrollViewer = new ScrollViewer();
        public Grid grid = new Grid();

        public LCTTab()
            : base()
        {
            scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            scrollViewer.ScrollChanged += scrollChanged;

            IsUpdated = true;
            grid.Children.Add(scrollViewer);

            this.AddChild(grid);

            info.zoom = 100;
            info.x = 0;
            info.y = 0;
        }

        private void scrollChanged(object sender,  ScrollChangedEventArgs e)
        {
            info.x = this.scrollViewer.HorizontalOffset;
            info.y = this.scrollViewer.VerticalOffset;
            // Marks the event handled so the scroll change does not bubble on to parent elements.
            e.Handled = true;
        }

    }
}
