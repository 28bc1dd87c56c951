/*
 * Lets the user drag every selected canvas item together by one thumb while keeping the group
 * inside the designer canvas. When a drag starts, the thumb finds its item through DataContext and
 * its canvas as that item's visual parent. It also records HLProperty and VLProperty through
 * Window1.saveBefore. Each drag delta clamps one shared offset and moves every selected item that
 * is not of canvas type. When the drag completes, Window1.tabChanged and saveAfter are called with
 * the same property names; the delta handler does nothing until the start handler has set both
 * fields.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DiagramDesigner
{
    //------------------------------------------------------
    //
    //  Class: MoveThumb
    //  Description: 整个Item的拖动，包括背景图片，...
    //
    //------------------------------------------------------
    #region MoveThumb

    public class MoveThumb : Thumb
    {
        private CanvasItem designerItem;
        private DesignerCanvas designerCanvas;

        public MoveThumb()
        {
            DragDelta += new DragDeltaEventHandler(this.MoveThumb_DragDelta);
            DragStarted += new DragStartedEventHandler(this.MoveThumb_Init);
            DragCompleted += new DragCompletedEventHandler(this.MoveThumb_Finish);
        }

        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Only a drag on a selected item moves the group; a drag on an unselected item changes
            // nothing.
            if ((this.designerItem != null) && (this.designerCanvas != null) && this.designerItem.IsSelected)
            {
                double minLeft, minTop;

                // Minimum bounds start at MaxValue and maximum bounds at 0, so the first
                // non-canvas item sets them all.
                minLeft = minTop = double.MaxValue;
                double maxRight = 0;
                double maxBottom = 0;

                // calculate the minimum Left and minimal Top
                foreach (CanvasItem item in designerCanvas.SelectedItems)
                {
                    if (item.lctObject.type != LCTType.Canvas)
                    {
                        maxRight = Math.Max(Canvas.GetLeft(item) + item.ActualWidth, maxRight);
                        maxBottom = Math.Max(Canvas.GetTop(item) + item.ActualHeight, maxBottom);

                        minLeft = Math.Min(Canvas.GetLeft(item), minLeft);
                        minTop = Math.Min(Canvas.GetTop(item), minTop);
                    }
                }

                // Clamps the offset so the group's bounding box stays inside the canvas. Example:
                // with minTop 10 and maxBottom 590 on a 600-high canvas, a drag of -30 gives
                // Max(-10, -30) = -10, and a drag of +25 gives Min(25, 600 - 590) = 10.
                double deltaVertical = Math.Min(Math.Max(-minTop, e.VerticalChange), designerCanvas.ActualHeight - maxBottom);
                double deltaHorizontal = Math.Min(Math.Max(-minLeft, e.HorizontalChange), designerCanvas.ActualWidth - maxRight);

                foreach (CanvasItem item in designerCanvas.SelectedItems)
                {
                    if (item.lctObject.type != LCTType.Canvas)
                    {
                        // The same clamped offset goes to each item, so the items keep their
                        // spacing.
                        item.updateLocation(Canvas.GetLeft(item) + deltaHorizontal, Canvas.GetTop(item) + deltaVertical);

                    }

                }

                // Asks the canvas to measure again now that its children have moved.
                designerCanvas.InvalidateMeasure();
                e.Handled = true;
            }

        }

        private void MoveThumb_Init(object sender, DragStartedEventArgs e)
        {
            // These fields are set here and read by the delta handler. designerCanvas is looked up
            // only when the DataContext is a CanvasItem.
            designerItem = this.DataContext as CanvasItem;
            if (this.designerItem != null)
            {
                string[] arguments = new string[] { "HLProperty", "VLProperty" };
                // The same two property names go to saveAfter when the drag completes, so the two
                // calls bracket the move.
                Window1.saveBefore(SaveType.Change, arguments);
                designerCanvas = VisualTreeHelper.GetParent(this.designerItem) as DesignerCanvas;
            }
        }

        private void MoveThumb_Finish(object sender, DragCompletedEventArgs e)
        {
            //Parameters to be saved
            string[] arguments = new string[] { "HLProperty", "VLProperty" };
            Window1.tabChanged();
            Window1.saveAfter(arguments);
        }
            
    #endregion
    }
}
