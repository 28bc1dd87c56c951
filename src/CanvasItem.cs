/*
 * A WPF content control that sits on a DesignerCanvas and keeps its own position, size and overlap
 * state. Every change to size or position goes through setters that re-run the overlap check
 * across all items on the parent canvas. String properties for the property grid clamp typed
 * values to the canvas bounds before applying them. Mouse handlers manage selection,
 * moveCanvasItem shifts the whole selection as one group, and the Loaded handler picks the drag
 * thumb template from the hosted content.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DiagramDesigner
{
    public class CanvasItem : ContentControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Writing this field directly skips the icon update that the alerted setter performs.
        /// </summary>
        public bool _alerted = false;

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the error image's layout space, so toggling the alert
        /// does not re-measure the item.
        /// </summary>
        public bool alerted
        {
            get { return _alerted; }
            set
            {
                _alerted = value;
                if (value == true)
                {
                    this.error.Visibility = Visibility.Visible;
                }
                else
                {
                    this.error.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// updateAlerts and alertPerItem dereference this on every item of the canvas, so it must
        /// be set before the item is sized or moved there; its overLapping flag mirrors alerted.
        /// </summary>
        public LCTObject lctObject;

        public Border textBorder = new Border();
        public TextBlock textLabel = new TextBlock() { TextWrapping = TextWrapping.NoWrap };
        public Label bgLabel = new Label();
        public Image error = new Image();
        public Image bgImage = new Image();
        public Label container = new Label();
        public Grid grid = new Grid();
        public double minHeight;
        public double minWidth;

        /// <summary>
        /// Registered under the name IsSelected with a default of false; the IsSelected wrapper
        /// reads and writes it.
        /// </summary>
        public static readonly DependencyProperty selectedProp =
            DependencyProperty.Register("IsSelected",
                                            typeof(bool),
                                            typeof(CanvasItem),
                                            new FrameworkPropertyMetadata(false));

        /// <summary>
        /// These fields hold the logical position; Canvas.Left and Canvas.Top are set separately,
        /// by the HLProperty and VLProperty setters only.
        /// </summary>
        private double _verticalLocation;
        private double _horizontalLocation;

        /// <summary>
        /// Only flags the parent DesignerCanvas as changed, and does nothing when the direct visual
        /// parent is not a DesignerCanvas.
        /// </summary>
        public void changed(double? i = 0, double? j = 0)
        {
            DesignerCanvas hold = null;
            try
            {
                hold = VisualTreeHelper.GetParent(this) as DesignerCanvas;
                if (hold == null) { return; }          //error if parent not correct 
                hold.changed = true;
            }
            catch (Exception e) {/* do nothing*/ }
        }

        /// <summary>
        /// Flags center when it falls outside the valid zone, or when it intersects another item
        /// that is not yet flagged. The zone is looked up through the same parent cast to
        /// LCTWorkSpace; if that lookup throws, validZone stays null and the zone test is skipped.
        /// </summary>
        void alertPerItem(CanvasItem center)
        {
            DesignerCanvas hold = VisualTreeHelper.GetParent(this) as DesignerCanvas;
            Rect bounds = new Rect();
            bounds.Location = new Point(center.horizontalLocation, center.verticalLocation);
            bounds.Height = center.height;
            bounds.Width = center.width;

            CanvasItem validZone = null;
            try { validZone = (VisualTreeHelper.GetParent(this) as LCTWorkSpace).getCanvas().getCanvasItem(); }
            catch (Exception e) {/*also do nothing*/ }
            Rect boundsValid = new Rect();
            if (validZone != null && validZone.Parent == center.Parent)
            {
                boundsValid.Location = new Point(validZone.horizontalLocation, validZone.verticalLocation);
                boundsValid.Height = validZone.height;
                boundsValid.Width = validZone.width;
                // Rect.Contains counts shared edges as inside, so an item flush with the zone
                // border is not flagged.
                if (!boundsValid.Contains(bounds))
                {
                    center.alerted = true;
                    center.lctObject.overLapping = true;
                }
            }
            // Rect.IntersectsWith treats touching edges as intersecting: an item at x 0 with width
            // 50 and one at x 50 are both flagged.
            foreach (CanvasItem item in hold.CurrentItems)
            {
                if (!item.alerted && item != center)
                {
                    if (bounds.IntersectsWith(new Rect
                    {
                        Location = new Point(item.horizontalLocation, item.verticalLocation),
                        Height = item.height,
                        Width = item.width
                    }))
                    {
                        center.alerted = true;
                        center.lctObject.overLapping = true;
                        item.alerted = true;
                        item.lctObject.overLapping = true;
                    }
                }
            }
        }
        /// <summary>
        /// Two passes: every flag is cleared first, because alertPerItem skips partners that are
        /// already flagged and so stale flags would hide real overlaps.
        /// </summary>
        public void updateAlerts()
        {
            DesignerCanvas hold = VisualTreeHelper.GetParent(this) as DesignerCanvas;
            if (hold == null) { return; }
            foreach (CanvasItem item in hold.CurrentItems)
            {
                item.alerted = false;
                item.lctObject.overLapping = false;
            }
            foreach (CanvasItem item in hold.CurrentItems)
            {
                alertPerItem(item);
            }
        }

        /// <summary>
        /// The getter forces a layout pass before reading Height; an unset Height reads as NaN.
        /// </summary>
        public double height
        {
            get
            {
                this.UpdateLayout();
                return this.Height;
            }
            set
            {
                this.Height = value;
                this.UpdateLayout();
                this.updateAlerts();
                // Holding Shift leaves the stored ratio alone, so the last ratio survives a Shift
                // resize; otherwise, for example, height 100 and width 50 give a ratio of 2.
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == 0)
                {
                    ratio = height / width;
                }
            }
        }
        public double width
        {
            get
            {
                this.UpdateLayout();
                return this.Width;
            }
            set
            {
                this.Width = value;
                this.UpdateLayout();
                this.updateAlerts();
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == 0)
                {
                    ratio = height / width;
                }
            }
        }

        /// <summary>
        /// Setting this stores the value and recomputes alerts but does not move the element;
        /// HLProperty also calls Canvas.SetLeft.
        /// </summary>
        public double horizontalLocation
        {
            get
            {
                return _horizontalLocation;
            }
            set
            {
                _horizontalLocation = value;
                this.updateAlerts();
            }
        }
        public double verticalLocation
        {
            get
            {
                return _verticalLocation;
            }
            set
            {
                _verticalLocation = value;
                this.updateAlerts();
            }
        }

        public string HLProperty
        {
            get { return ((int)horizontalLocation).ToString(); }
            set
            {
                try
                {
                    DesignerCanvas hold = VisualTreeHelper.GetParent(this) as DesignerCanvas;
                    if (hold != null)
                    {
                        hold.UpdateLayout();
                        if (value == "") { value = "0"; }
                        double j = Convert.ToDouble(value);
                        if (j < 0)
                        {
                            j = 0;
                        }
                        // Keeps the right edge on the canvas: on an 800-wide canvas a 100-wide
                        // item typed at 750 ends at 700.
                        if (j > hold.Width - this.Width)
                        {
                            j = hold.Width - this.Width;
                        }
                        horizontalLocation = j;
                        Canvas.SetLeft(this, horizontalLocation);
                    }
                }
                catch (Exception ex)
                {
                }
                // Raised even when the input was rejected or no canvas parent exists, so a binding
                // re-reads the getter and shows the real position.
                OnPropertyChanged("HLProperty");
            }
        }
        /// <summary>
        /// The vertical twin of HLProperty, clamped between 0 and the canvas height minus the item
        /// height.
        /// </summary>
        public string VLProperty
        {
            get { return ((int)verticalLocation).ToString(); }
            set
            {
                try
                {
                    DesignerCanvas hold = VisualTreeHelper.GetParent(this) as DesignerCanvas;
                    if (hold != null)
                    {
                        hold.UpdateLayout();
                        if (value == "") { value = "0"; }
                        double j = Convert.ToDouble(value);
                        if (j < 0)
                        {
                            j = 0;
                        }
                        if (j > hold.Height - this.Height)
                        {
                            j = hold.Height - this.Height;
                        }
                        verticalLocation = j;
                        Canvas.SetTop(this, verticalLocation);
                    }
                }
                catch (Exception ex)
                {
                }
                OnPropertyChanged("VLProperty");
            }
        }
        /// <summary>
        /// Clamps against the space below the current top rather than the whole canvas: with a
        /// 600-high canvas, a top of 450 and an input of 200 the height becomes 150.
        /// </summary>
        public string HeightProperty
        {
            get { return ((int)height).ToString(); }
            set
            {
                try
                {
                    DesignerCanvas hold = VisualTreeHelper.GetParent(this) as DesignerCanvas;
                    if (hold != null)
                    {
                        if (value == "") { value = "0"; }
                        double j = Convert.ToDouble(value);
                        if (j < 0)
                        {
                            j = 0;
                        }
                        if (j > hold.Height - verticalLocation)
                        {
                            j = hold.Height - verticalLocation;
                        }
                        height = j;
                    }
                }
                catch (Exception ex)
                {
                }
                OnPropertyChanged("HeightProperty");
            }
        }
        /// <summary>
        /// Clamps against the space right of the current left edge, so width plus left never
        /// exceeds the canvas width.
        /// </summary>
        public string WidthProperty
        {
            get { return ((int)width).ToString(); }
            set
            {
                try
                {
                    DesignerCanvas hold = VisualTreeHelper.GetParent(this) as DesignerCanvas;
                    if (hold != null)
                    {
                        if (value == "") { value = "0"; }
                        double j = Convert.ToDouble(value);
                        if (j < 0)
                        {
                            j = 0;
                        }
                        if (j > hold.Width - horizontalLocation)
                        {
                            j = hold.Width - horizontalLocation;
                        }
                        width = j;
                    }
                }
                catch (Exception ex)
                {
                }
                OnPropertyChanged("WidthProperty");
            }
        }

        // gets/set current item selected
        public bool IsSelected
        {
            get { return (bool)GetValue(selectedProp); }
            set
            {
                // The property grid is refreshed on every assignment, including when the value
                // does not change.
                SetValue(selectedProp, value);
                MyPropertyGrid.setPropertGridToSelected();
            }
        }
        
        // moves the selected items, keeping them within the canvas bounds
        public void moveCanvasItem(double horizontalDelta, double verticalDelta)
        {
            // Moves the whole selection but the background by one shared offset, clamped so the
            // group's bounding box stays on the canvas.
            DesignerCanvas hold = VisualTreeHelper.GetParent(this) as DesignerCanvas;
            double minLeft, minTop, maxRight, maxBottom;
            minLeft = double.MaxValue;
            minTop = double.MaxValue;
            maxRight = 0;
            maxBottom = 0;

            // Background items of type Canvas are left out of both the bounds and the move.
            // Positions come from Canvas.Left and Canvas.Top, not the logical fields. With nothing
            // to move the bounds keep their start values and the second loop does nothing.
            foreach (CanvasItem item in hold.SelectedItems.Where(i => i.lctObject.type != LCTType.Canvas))
            {
                minLeft = Math.Min(Canvas.GetLeft(item), minLeft);
                minTop = Math.Min(Canvas.GetTop(item), minTop);
                maxRight = Math.Max(Canvas.GetLeft(item) + item.width, maxRight);
                maxBottom = Math.Max(Canvas.GetTop(item) + item.height, maxBottom);
            }

            // With a leftmost edge at 10 and a requested offset of -30, the offset becomes -10.
            double deltaH = Math.Min(Math.Max(-minLeft, horizontalDelta), hold.Width - maxRight);
            // For example, with a bottom edge at 580 on a 600-high canvas, a requested +50 becomes
            // +20.
            double deltaV = Math.Min(Math.Max(-minTop, verticalDelta), hold.Height - maxBottom);

            foreach (CanvasItem item in hold.SelectedItems.Where(i => i.lctObject.type != LCTType.Canvas))
            {
                // Going through updateLocation means each item is clamped again by the HL and VL
                // setters and alerts are recomputed once per changed axis.
                item.updateLocation(Canvas.GetLeft(item) + deltaH, Canvas.GetTop(item) + deltaV);
            }
        }
        /// <summary>
        /// A null argument skips that axis. An equal value skips the setter, so no alert pass or
        /// notification happens. The value travels as a string and is parsed back by the property
        /// setter.
        /// </summary>
        public void updateLocation(double? horizontal, double? vertical)
        {
            if (horizontal != null)
            {
                if (horizontal != this.horizontalLocation)
                {
                    this.HLProperty = horizontal.ToString();
                }
            }
            if (vertical != null)
            {
                if (vertical != this.verticalLocation)
                {
                    this.VLProperty = vertical.ToString();
                }
            }
        }
        /// <summary>
        /// Reading height and width here forces a layout pass before comparing; changed values go
        /// through the clamping string properties.
        /// </summary>
        public void updateSize(double? newHeight, double? newWidth)
        {
            if (newHeight != null)
            {
                if (this.height != newHeight)
                {
                    this.HeightProperty = newHeight.ToString();
                }
            }

            if (newWidth != null)
            {
                if (this.width != newWidth)
                {
                    this.WidthProperty = newWidth.ToString();
                }
            }
        }

        
        /// <summary>
        /// Height divided by width as of the last size change made without Shift; before both sizes
        /// are set it is NaN.
        /// </summary>
        public Double ratio;
        
        static CanvasItem()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CanvasItem), new FrameworkPropertyMetadata(typeof(CanvasItem)));
        }

        /// <summary>
        /// The position assignments run updateAlerts, which returns at once because the item has no
        /// parent yet. FindResource throws when the CanvasItemStyle resource is missing.
        /// </summary>
        public CanvasItem()
        {
            this.Style = Application.Current.FindResource("CanvasItemStyle") as Style;
            Loaded += new RoutedEventHandler(DesignerItem_Loaded);
            verticalLocation = 0;
            horizontalLocation = 0;
            // The alert icon is read from the program's folder, wherever the working directory is.
            error.Source = new BitmapImage(new Uri(Window1.sys_images_dir + "\\alert.png"));
            error.VerticalAlignment = VerticalAlignment.Top;
            error.HorizontalAlignment = HorizontalAlignment.Right;
            error.Stretch = Stretch.None;
            // Runs the alerted setter so the freshly loaded alert icon starts hidden.
            alerted = false;
            ratio = this.Height / this.Width;
        }

        /// <summary>
        /// Builds a fully styled item, then copies only size and position.
        /// </summary>
        public CanvasItem(CanvasItem item)
            : this()
        {
            this.CopyFromTo(item, this);
        }

        /// <summary>
        /// Skips the parameterless constructor, so no style is applied and the error image gets no
        /// source. Size is set before location, and ratio ends as nheight divided by nwidth unless
        /// Shift is held.
        /// </summary>
        public CanvasItem(double vertical, double horizontal , double nheight, double nwidth)
        {
            Loaded += new RoutedEventHandler(DesignerItem_Loaded);
            this.height = nheight;
            this.width = nwidth;
            this.verticalLocation = vertical;
            this.horizontalLocation = horizontal;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            DesignerCanvas designer = VisualTreeHelper.GetParent(this) as DesignerCanvas;

            if (designer != null)
            {
                // Ctrl or Shift toggles this item alone and leaves the rest of the selection
                // intact.
                if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0)
                {
                    if (this.IsSelected)
                    {
                        this.IsSelected = false;
                    }
                    else
                    {
                        this.IsSelected = true;
                    }
                }
                else
                {
                    // A plain click on an item that is already selected keeps the group, which
                    // moveCanvasItem can then move together.
                    if (!this.IsSelected)
                    {
                        designer.DeselectAll();
                        this.IsSelected = true;
                    }
                }
            }
            // The property grid takes keyboard focus even when the item has no DesignerCanvas
            // parent.
            Keyboard.Focus(MyPropertyGrid.tabControl);
            MyPropertyGrid.setPropertGridToSelected();
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            DesignerCanvas designer = VisualTreeHelper.GetParent(this) as DesignerCanvas;
            base.OnPreviewMouseDoubleClick(e);
            // For a keyboard zone with no chosen keyboard, the workspace zone of the current tab
            // gets one keyboard if it has none, and the first is selected before the editor opens.
            if (lctObject.type == LCTType.keyboardZone)
            {
                if (((KeyboardZone)lctObject).selectedKeyboard == null)
                {
                    KeyboardZone zone = ((WorkTab)MyPropertyGrid.tabControl.SelectedItem).workspace.getKeyboardZone();
                    if (zone.keyboards.Count == 0) { zone.addKeyboard(); MyPropertyGrid.keyboards.SelectedItem = MyPropertyGrid.keyboards.Items.GetItemAt(0); }
                }
                Window1.openKeyboardEditor();
            }
            // Every double click ends with an empty selection and is marked handled, so it goes no
            // further up the tree.
            if (designer != null)
                designer.DeselectAll();
            e.Handled = true;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// The copy gets the style and size but not lctObject or content, and only has a position
        /// once it is placed on a canvas.
        /// </summary>
        public virtual object Clone()
        {
            return CopyFromTo(this, new CanvasItem());
        }

        /// <summary>
        /// Size is copied before location. Each setter on the target re-runs the alert check, which
        /// returns early while the target has no DesignerCanvas parent.
        /// </summary>
        protected CanvasItem CopyFromTo(CanvasItem source, CanvasItem target)
        {
            target.height = source.height;
            target.width = source.width;
            target.horizontalLocation = source.horizontalLocation;
            target.verticalLocation = source.verticalLocation;

            return target;
        }

        
        // gets/set attached property MoveThumb Template
        public static readonly DependencyProperty MoveThumbTemplateProperty =
            DependencyProperty.RegisterAttached("MoveThumbTemplate", typeof(ControlTemplate), typeof(CanvasItem));

        /// <summary>
        /// Reads the attached template that hosted content uses to supply its own drag thumb look.
        /// </summary>
        public static ControlTemplate getMoveThumbTemplate(UIElement element)
        {
            return (ControlTemplate)element.GetValue(MoveThumbTemplateProperty);
        }

        /// <summary>
        /// A null element is ignored rather than raising an error.
        /// </summary>
        public static void SetMoveThumbTemplate(UIElement element, ControlTemplate val)
        {
            if (element == null)
                return;

            element.SetValue(MoveThumbTemplateProperty, val);
        }

        /// <summary>
        /// Looks up the content presenter and the move thumb in the applied template. If the first
        /// visual child of the presenter carries a MoveThumbTemplate, the thumb uses it. GetChild
        /// throws when the presenter has no children, and that is swallowed, so the default thumb
        /// stays.
        /// </summary>
        protected void DesignerItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (Template != null)
            {
                var contentPresenter = Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
                var moveThumb = Template.FindName("PART_MoveThumb", this) as MoveThumb;
                if (moveThumb != null && contentPresenter != null)
                {
                    try
                    {
                        var contentVisual = VisualTreeHelper.GetChild(contentPresenter, 0) as UIElement;
                        if (contentVisual != null)
                        {
                            ControlTemplate moveThumbTemplate = DiagramDesigner.CanvasItem.getMoveThumbTemplate(contentVisual);
                            if (moveThumbTemplate != null)
                            {
                                moveThumb.Template = moveThumbTemplate;
                            }
                        }
                    }
                    catch (Exception E) {/* not valid Canvasitem       */}
                }
            }
        }
    }
}
