/*
 * Defines the layout and design-object model. A layout holds sets of objects, its own canvas and a
 * keyboard zone. Each LCTObject wraps a CanvasItem, builds that item's visual parts, and reads and
 * writes most of its own properties through them. Position, size, text, font size, alignment and
 * frame are kept on the canvas item, not on the object. Whether the background shows an image or a
 * colour depends on renderMode together with type, and CopyFromTo copies properties in an order
 * that relies on this. The XmlInclude list lets XmlSerializer handle those subclasses through the
 * base type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using DiagramDesigner;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using System.IO;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace DiagramDesigner
{
    public class LCTLayout
    {
        public string Name { get; set; }
        public LayoutFlavor flavor { get; set; }
        public bool enforced { get; set; }
        public bool toGenerate; //keeps track of the generate action of this specific layout in case of a "generate all" event

        public bool isKeyboardZonePresent;

        /// <summary>
        /// LCTObject does not override equality, so these sets hold objects by reference, and a
        /// Clone counts as a separate entry.
        /// </summary>
        public HashSet<LCTObject> items;
        public HashSet<LCTObject> keyboardItems;

        public LCTCanvas canvas;

        public KeyboardZone keyboardZone;

        public string projName { get; set; }

        public LCTLayout()
        {
            items = new HashSet<LCTObject>();
            keyboardItems = new HashSet<LCTObject>();

            canvas = new LCTCanvas();

            keyboardZone = new KeyboardZone();
            // Fill stretches the keyboard zone's picture over its whole bounds, ignoring the
            // picture's aspect ratio.
            keyboardZone.getCanvasItem().bgImage.Stretch = Stretch.Fill;

            // enforced defaults to true; the three-argument constructor overwrites it.
            enforced = true;
        }

        public LCTLayout(string name, LayoutFlavor flavor, bool enforced) : this()
        {
            this.Name = name;
            this.flavor = flavor;
            this.enforced = enforced;
        }

        /// <summary>
        /// trvMenu is not used. The entry goes under the given project node and is marked as a
        /// layout, so MenuItem.IconUri gives it the layout icon.
        /// </summary>
        public void addToProjectExplorer(System.Windows.Controls.TreeView trvMenu, MenuItem root)
        {
            MenuItem layout = new MenuItem() { Title = Name };
            layout.isProject = false;
            root.Items.Add(layout);
        }

        public enum LayoutFlavor { Custom, Message_single, Message_double, Message_triple, Pin, Login_single_input, Login_double_input, credit_card };
        public enum LayoutResolution { res_1600x2560, res_1080x1960, res_1080x2160, res_1080x2248, res_1080x2340, res_1440x2560 };
    }

    [XmlInclude(typeof(LCTLabel))]
    [XmlInclude(typeof(LCTInput))]
    [XmlInclude(typeof(LCTImage))]
    [XmlInclude(typeof(LCTCanvas))]
    [XmlInclude(typeof(LCTButton))]
    [XmlInclude(typeof(KeyboardZone))]
    public class LCTObject
    {
        public bool hasImage;
        protected bool imageSet = false;
        private RenderMode _renderMode = RenderMode.Color;
        private string _font;
        private string _fontPath;
        private FontType _fontType;
        private VisibilityMode _visibility = VisibilityMode.ShowAll;
        private bool _lineBreakFlag = false;
        private LCTType _type;
        public bool imageResized = false; // only use this for image type items
        public bool overLapping = false;

        public CanvasItem getCanvasItem()
        {
            return canvasItem;
        }

        /// <summary>
        /// The link goes both ways: the item's lctObject points back here, and the name setter and
        /// setBackgroundToImage depend on that.
        /// </summary>
        public void setCanvasItem(CanvasItem item)
        {
            this.canvasItem = item;
            item.lctObject = this;
        }

        /// <summary>
        /// These four are stored on the canvas item, so replacing it with setCanvasItem also
        /// replaces the position and size.
        /// </summary>
        public double verticalLocation
        {
            get { return canvasItem.verticalLocation; }
            set { canvasItem.verticalLocation = value; }
        }

        public double horizontalLocation
        {
            get { return canvasItem.horizontalLocation; }
            set { canvasItem.horizontalLocation = value; }
        }

        public double width
        {
            get { return canvasItem.width; }
            set { canvasItem.width = value; }
        }

        public double height
        {
            get { return canvasItem.height; }
            set { canvasItem.height = value; }
        }

        public string name
        {
            get { return _name; }
            // If the visual parent passes the LCTWorkSpace type check, names stay unique through
            // its names collection. A value already present is refused silently, and _name keeps
            // its old value. Otherwise the old name in that collection is swapped for the new one.
            // Without such a parent, the name is set with no check.
            set
            {
                var parent = VisualTreeHelper.GetParent(canvasItem);
                if (parent != null && parent.GetType().IsAssignableFrom(typeof(LCTWorkSpace)))
                {
                    var par = (LCTWorkSpace)parent;
                    if (par.names.Contains(value))
                        return;
                    par.names.Remove(_name);
                    par.names.Add(value);
                }
                _name = value;
            }
        }

        public string bgColor
        {
            get { return brushToString(_bgColor); }
            // Stored as a brush and painted on bgLabel at once, in either render mode. The getter
            // casts to SolidColorBrush, so only solid colours round-trip.
            set { _bgColor = stringToBrush(value); canvasItem.bgLabel.Background = _bgColor; }
            
        }

        protected void setBackgroundToImage()
        {
            // Only the file name is compared, so any path ending in the placeholder's file name
            // shows the system placeholder image rather than the stored path.
            if (System.IO.Path.GetFileName(image) != emptyImageIcon)
            {
                canvasItem.bgImage.Source = new BitmapImage(new Uri(_image, UriKind.RelativeOrAbsolute));
                canvasItem.bgImage.Stretch = Stretch.Fill;

                // Items with these two exact names keep their aspect ratio; every other image is
                // stretched to fill.
                if ((canvasItem.lctObject.name == "image_1") || (canvasItem.lctObject.name == "image_0"))
                    canvasItem.bgImage.Stretch = Stretch.Uniform;
            }

            else
            {
                // The placeholder is shown at its natural size instead of being stretched.
                canvasItem.bgImage.Source = new BitmapImage(new Uri(Window1.sys_images_dir + "\\empty_image_icon.png"));
                canvasItem.bgImage.Stretch = Stretch.None;
            }
        }

        public string image
        {
            get { return _image; }
            set {
                _image = value;
                // The path is always stored, but it is displayed now only for image and canvas
                // types or in image mode. Otherwise it appears when renderMode is switched to
                // Image.
                if (this.type == LCTType.Image || this.type == LCTType.Canvas || this.renderMode == RenderMode.Image)
                {
                    setBackgroundToImage();
                } 
            }
        }

        public RenderMode renderMode
        {
            get { return _renderMode; }
            set
            {
                // The visual is applied before _renderMode is stored. Switching to Image leaves
                // the colour label underneath the picture, and switching to Color repaints that
                // label.
                switch(value)
                {
                    case RenderMode.Image:
                        setBackgroundToImage();
                        break;
                    case RenderMode.Color:
                        canvasItem.bgLabel.Background = _bgColor;
                        // The picture would cover the colour; images and canvases show theirs in every mode.
                        if (this.type != LCTType.Image && this.type != LCTType.Canvas)
                            canvasItem.bgImage.Source = null;
                        break;
                    default:
                        // Any other value throws before _renderMode changes, so the stored mode
                        // stays the old one.
                        throw new System.Exception("LCT)bject: unknown RenderMode type: " + value.ToString());
                }
                _renderMode = value;
            }
        }

        public string font
        {
            get { return _font; }
            set { _font = value; }
        }

        public string fontPath
        {
            get { return _fontPath; }
            set { _fontPath = value; }
        }

        public FontType fontType
        {
            get { return _fontType; }
            set { _fontType = value; }
        }

        public string textColor
        {
            get { return brushToString(this.canvasItem.textLabel.Foreground); }
            set { this.canvasItem.textLabel.Foreground = this.stringToBrush(value); }
        }

        public double textSize
        {
            get { return this.canvasItem.textLabel.FontSize; }
            set 
            { 
                // Exceptions from setting FontSize, such as one for an invalid value, are
                // swallowed and the previous size stays.
                try { 
                    this.canvasItem.textLabel.FontSize = value; 
                } catch (Exception) { }
            }
        }

        public HorizontalAlignment textHorizontal
        {
            get { return this.canvasItem.textLabel.HorizontalAlignment; }
            set { this.canvasItem.textLabel.HorizontalAlignment = value; }
        }

        public VerticalAlignment textVertical
        {
            get { return canvasItem.textLabel.VerticalAlignment; }
            set { canvasItem.textLabel.VerticalAlignment = value; }
        }

        public string text
        {
            get { return canvasItem.textLabel.Text; }
            set { canvasItem.textLabel.Text = value; }
        }

        public VisibilityMode visibility
        {
            get { return _visibility; }
            set { _visibility = value; }
        }

        public string hiddenChar
        {
            get { return _hiddenChar; }
            set { _hiddenChar = value; }
        }

        public bool lineBreakFlag
        {
            get { return _lineBreakFlag; }
            set { _lineBreakFlag = value; }
        }


        public double frameWidth
        {
            get 
            { 
                // Only the top edge is read. The setter always writes the same value to all four
                // edges, so they agree unless the border is set elsewhere.
                return canvasItem.textBorder.BorderThickness.Top; 
            }
            set 
            {
                canvasItem.textBorder.BorderThickness = new Thickness(value, value, value, value); 
            }
        }

        public string frameColor
        {
            get 
            {
                // A null brush is swapped for transparent before reading because brushToString
                // needs a SolidColorBrush. As a result, this getter changes the item.
                if (canvasItem.textBorder.BorderBrush == null)
                    canvasItem.textBorder.BorderBrush = new SolidColorBrush(Colors.Transparent);
                return brushToString(canvasItem.textBorder.BorderBrush);
            }
            set 
            { 
                canvasItem.textBorder.BorderBrush = stringToBrush(value);
            }
        }

        public bool showFlag
        {
            get { return _showFlag; }
            set { _showFlag = value; }
        }

        /// <summary>
        /// Each object creates its own canvas item when it is built; setCanvasItem can replace it
        /// later.
        /// </summary>
        protected CanvasItem canvasItem = new CanvasItem();
        private string _name = "";
        private Brush _bgColor = Brushes.Transparent;
        protected string emptyImageIcon = "empty_image_icon.png";
        protected string default_canvas_img = "default_canvas_bg.png";
        /// <summary>
        /// Starts as the system placeholder, whose file name setBackgroundToImage recognises.
        /// </summary>
        private string _image = Window1.sys_images_dir + "\\empty_image_icon.png";
        private string _hiddenChar = "·";
        private bool _showFlag = true;

        /// <summary>
        /// Builds the item's visual tree. The grid stacks bgLabel, bgImage, textBorder (holding
        /// textLabel) and error in that order, so later children draw over earlier ones and the
        /// picture covers the colour. Hit testing is switched off on the container and labels so
        /// these inner visuals take no mouse hits.
        /// </summary>
        private void initializeLCTObject()
        {
            canvasItem.lctObject = this;
            canvasItem.grid.VerticalAlignment = VerticalAlignment.Stretch;
            canvasItem.grid.HorizontalAlignment = HorizontalAlignment.Stretch;

            canvasItem.textBorder.Child = canvasItem.textLabel;
            canvasItem.grid.Children.Add(canvasItem.bgLabel);
            canvasItem.grid.Children.Add(canvasItem.bgImage);
            canvasItem.grid.Children.Add(canvasItem.textBorder);
            canvasItem.grid.Children.Add(canvasItem.error);

            canvasItem.container.Padding = new System.Windows.Thickness(0, 0, 0, 0);
            canvasItem.container.Content = canvasItem.grid;
            canvasItem.container.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            canvasItem.container.VerticalContentAlignment = VerticalAlignment.Stretch;

            canvasItem.Content = canvasItem.container;

            canvasItem.container.IsHitTestVisible = false;
            canvasItem.textLabel.IsHitTestVisible = false;
            canvasItem.bgLabel.IsHitTestVisible = false;

            canvasItem.container.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);
            canvasItem.textLabel.Background = Brushes.Transparent;

            // Set through the property rather than the field, so the transparent default colour is
            // actually painted on bgLabel.
            renderMode = RenderMode.Color;
            _visibility = VisibilityMode.ShowAll;
            text = "";
        }

        public LCTObject()
        {
            initializeLCTObject();
        }

        public LCTObject(LCTObject obj)
        {
            initializeLCTObject();
            CopyFromTo(obj, this);
        }

        public LCTType type
        {
            get { return _type; }
            set { _type = value; }
        }


        /// <summary>
        /// The new object has no visual parent yet, so the name setter copies the name without the
        /// uniqueness check.
        /// </summary>
        public virtual LCTObject Clone()
        {
            LCTObject new_object = new LCTObject();
            return CopyFromTo(this, new_object);
        }

        /// <summary>
        /// Order matters: type and renderMode are copied before image, so an image-mode target shows
        /// the image as soon as it is set, and a color-mode one does not.
        /// </summary>
        protected LCTObject CopyFromTo(LCTObject source, LCTObject target)
        {
            target.getCanvasItem().lctObject = target;
            target.name = source.name;
            target.type = source.type;
            target.renderMode = source.renderMode;
            target.bgColor = source.bgColor;
            target.image = source.image;
            target.font = source.font;
            target.textColor = source.textColor;
            target.textSize = source.textSize;

            
            target.textHorizontal = source.textHorizontal;
            target.textVertical = source.textVertical;
            target.text = source.text;
            target.visibility = source.visibility;
            target.hiddenChar = source.hiddenChar;
            target.lineBreakFlag = source.lineBreakFlag;
            target.frameWidth = source.frameWidth;
            target.frameColor = source.frameColor;
            target.showFlag = source.showFlag;

            target.height = source.height;
            target.width = source.width;
            target.verticalLocation = source.verticalLocation;
            target.horizontalLocation = source.horizontalLocation;

            target.fontType = source.fontType;
        
            return target;
        }

        protected Brush stringToBrush(string str)
        {
            // Returns null if the result is not a SolidColorBrush. ConvertFromString throws on
            // text it cannot parse.
            return new BrushConverter().ConvertFromString(str) as SolidColorBrush;
        }

        protected string brushToString(Brush brush)
        {
            // The cast throws for a brush that is not solid. Color.ToString gives the #AARRGGBB
            // form, which stringToBrush reads back.
            return ((System.Windows.Media.SolidColorBrush)brush).Color.ToString();
        }

        /// <summary>
        /// The picture the item shows (bgImage); throws while it shows none. imageName is not used.
        /// </summary>
        public byte[] getBGImageBuffer(string imageName)
        {
            byte[] buffer;
            // Re-encodes whatever bgImage currently shows as JPEG, so any transparency in the
            // picture is lost.
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)this.canvasItem.bgImage.Source));
            using (MemoryStream memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);
                buffer = memoryStream.ToArray();
            }
            return buffer;
        }

        public static byte[] getImageBuffer(string imageName)
        {
           // Returns the file's raw bytes without decoding them; a missing file throws.
           return File.ReadAllBytes(imageName);

        }

        /// <summary>
        /// These four pass straight through to the canvas item. MoveThumb records HLProperty and
        /// VLProperty before and after a drag.
        /// </summary>
        public string HLProperty
        {
            get { return this.getCanvasItem().HLProperty; }
            set { this.getCanvasItem().HLProperty = value; }
        }

        public string VLProperty
        {
            get { return this.getCanvasItem().VLProperty; }
            set { this.getCanvasItem().VLProperty = value; }
        }

        public string HeightProperty
        {
            get { return this.getCanvasItem().HeightProperty; }
            set { this.getCanvasItem().HeightProperty = value; }
        }

        public string WidthProperty
        {
            get { return this.getCanvasItem().WidthProperty; }
            set { this.getCanvasItem().WidthProperty = value; }
        }
    }
}
