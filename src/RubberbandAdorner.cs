using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace DiagramDesigner
{
    /// <summary>
    /// The selection rectangle dragged over a canvas: while the left button is held it follows the
    /// mouse and selects the canvas's items that lie wholly inside it; on release it removes itself.
    /// </summary>
    public class RubberbandAdorner : Adorner
    {
        private Point? startPoint;
        private Point? endPoint;
        private DesignerCanvas designerCanvas;
        private Pen rubberbandPen = new Pen(Brushes.LightSlateGray, 1) { DashStyle = new DashStyle(new double[] { 2 }, 1) };

        public RubberbandAdorner(DesignerCanvas designerCanvas, Point? dragStartPoint)
            : base(designerCanvas)
        {
            this.designerCanvas = designerCanvas;
            this.startPoint = dragStartPoint;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!IsMouseCaptured)
                {
                    CaptureMouse();
                    // The canvas may have added more than one rectangle before this one took the mouse.
                    removeRubberbands(this);
                }
                endPoint = e.GetPosition(this);
                updateSelection();
                InvalidateVisual();
            }
            else
            {
                removeRubberbands(null);
            }
            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (IsMouseCaptured)
                ReleaseMouseCapture();
            removeRubberbands(null);
            e.Handled = true;
        }

        private void removeRubberbands(Adorner keep)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(designerCanvas);
            Adorner[] adorners = adornerLayer == null ? null : adornerLayer.GetAdorners(designerCanvas);
            if (adorners == null)
                return;
            foreach (Adorner adorner in adorners)
                if (adorner is RubberbandAdorner && adorner != keep)
                    adornerLayer.Remove(adorner);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // A transparent background over the whole canvas keeps the mouse events on the adorner.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            if (startPoint.HasValue && endPoint.HasValue)
                drawingContext.DrawRectangle(Brushes.Transparent, rubberbandPen, new Rect(startPoint.Value, endPoint.Value));
        }

        private void updateSelection()
        {
            Rect rubberBand = new Rect(startPoint.Value, endPoint.Value);
            foreach (CanvasItem item in designerCanvas.CurrentItems)
            {
                Rect itemBounds = new Rect(Canvas.GetLeft(item), Canvas.GetTop(item), item.ActualWidth, item.ActualHeight);
                bool inside = rubberBand.Contains(itemBounds);
                if (item.IsSelected != inside)
                    item.IsSelected = inside;
            }
        }
    }
}
