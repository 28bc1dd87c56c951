/*
 * Hosts the items of one layout or keyboard editor and turns mouse and drag-and-drop input into
 * edits on them. A drop is traced from the toolbox image's file name through createDroppedObject,
 * the enforced-layout check and a dispatch on the new object's type. Dropped items are then named
 * by nameLCTObject and placed through AddItemsToCanvas, which adds, selects and finally calls
 * Window1.saveBefore(SaveType.Add). Selection, deletion, moving and copy/cut/paste all work on the
 * SelectedItems query, and the static savedItems set is one clipboard shared by every canvas. Each
 * edit sets the changed property, which marks the owning tab header with an asterisk or reports to
 * Window1.tabChanged on a keyboard canvas.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Annotations;
using System.Windows.Annotations.Storage;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace DiagramDesigner
{
    /// <summary>
    /// A WPF Canvas whose CanvasItem children each carry an lctObject; one item may be the
    /// background, of type LCTType.Canvas, which the item queries and edits treat specially.
    /// </summary>
    public class DesignerCanvas : Canvas
    {
        /// <summary>
        /// Created in the constructor and bound to this canvas.
        /// </summary>
        public UndoRedo undoRedo;
        /// <summary>
        /// Where a left press on the bare canvas began; null means no rubber-band drag is in
        /// progress. OnMouseDown sets it and OnMouseMove clears it as soon as the left button is
        /// seen released.
        /// </summary>
        private Point? dragStart = null;
        /// <summary>
        /// Backing field of changed; it is public, so a direct write skips the tab-header update
        /// done by the setter.
        /// </summary>
        public bool _changed = false;
        /// <summary>
        /// When true, addItemToCanvas accepts only buttons and setting changed to true calls
        /// Window1.tabChanged instead of marking a tab header.
        /// </summary>
        public bool isKeyboardCanvas = false;

        public bool changed
        {
            get
            {
                return _changed;
            }
            set
            {
                // A layout's tab shows the change; the keyboard editor's canvas marks its layout.
                if (isKeyboardCanvas && value)
                    Window1.tabChanged();
                else
                    addRemoveChangeNotification(Window1.getWorkTabOf(this), value);
                // Assigned last because addRemoveChangeNotification compares the old value still
                // in _changed with the new one; assigning first would make every call look like no
                // change.
                _changed = value;
            }
        }

        /// <summary>
        /// Acts only when the flag really flips, so setting changed to true twice leaves one
        /// asterisk. Marking trims any asterisks and appends one, e.g. "Layout1*" becomes "Layout1"
        /// and then "Layout1*" again. Clearing trims the asterisks and also resets the changed flag
        /// of the tab's keyboard zone through its keyboard editor. The header is cast to string, so
        /// it must hold plain text.
        /// </summary>
        private void addRemoveChangeNotification(TabItem tab, bool wasChanged)
        {
            // No tab was found for this canvas, so there is no header to mark.
            if (tab == null)
            {
                return;
            }
            if (_changed!=wasChanged)
            {
                if (wasChanged == true)
                {
                    tab.Header = ((string)tab.Header).TrimEnd('*');
                    tab.Header = (string)tab.Header + "*";
                }
                else
                {
                    // Clearing casts the tab to WorkTab, so this branch expects the tab to be a
                    // work tab.
                    tab.Header = ((string)tab.Header).TrimEnd('*');
                    ((WorkTab)tab).keyboardEditor.getZone().changed = false;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }


        #region static
        public static HashSet<CanvasItem> canvasItems = new HashSet<CanvasItem>();
        /// <summary>
        /// Clipboard shared by every DesignerCanvas: copySelectedItems fills it with canvas items
        /// of clones, and pasteSelectedItems clones those again, so copying in one tab and pasting
        /// in another works and later edits to the originals do not reach the copies.
        /// </summary>
        private static HashSet<CanvasItem> savedItems = new HashSet<CanvasItem>();
        #endregion
        public HashSet<string> names = new HashSet<string>();
        #region constructor
        public DesignerCanvas()
        {
            this.undoRedo = new UndoRedo(this);
        }

        #endregion

        /// <summary>
        /// A lazy query over Children, evaluated again on each enumeration, so it always reflects
        /// the current IsSelected flags and the current children.
        /// </summary>
        public IEnumerable<CanvasItem> SelectedItems
        {
            get
            {
                // select all elements of type "CanvasItem" && IsSelected
                return this.Children.OfType<CanvasItem >().Where(item => item.IsSelected == true);
            }
        }
        public IEnumerable<CanvasItem> AlertedItems
        {
            get
            {
                // select all elements of type "CanvasItem" && Alerted
                return this.Children.OfType<CanvasItem>().Where(item => item.alerted == true);
            }
        }
        /// <summary>
        /// Every item except the background; SelectAll, the name check and the alert refresh after
        /// deletion go through it, so the background is never selected by them, never named against
        /// and never refreshed.
        /// </summary>
        public IEnumerable<CanvasItem> CurrentItems
        {
            get
            {
                //select items that are not the background canvas
                return this.Children.OfType<CanvasItem>().Where(item => item.lctObject.type != LCTType.Canvas);
            }
        }
        /// <summary>
        /// Deselect all of the elements on the designer canvas.
        /// </summary>
        public void DeselectAll()
        {
            // Setting IsSelected does not change Children, so enumerating the query while clearing
            // flags is fine.
            foreach (var selectedElement in this.SelectedItems)
                selectedElement.IsSelected = false;
            TabItem selectedTab = (TabItem)MyPropertyGrid.tabControl.SelectedItem;
            // The property grid is refreshed unless the selected tab is a WorkTab that belongs to
            // another canvas; a KeyboardEditor tab or this canvas's own WorkTab both reach the
            // refresh.
            if (selectedTab is WorkTab && ((WorkTab)selectedTab).workspace != this)
                return;
            MyPropertyGrid.setPropertGridToSelected();
        }

        /// <summary>
        /// Select all elements on the designer canvas.
        /// </summary>
        public void SelectAll()
        {
            // Uses CurrentItems, so the background item stays unselected.
            foreach (var currentItem in this.CurrentItems)
                currentItem.IsSelected = true;
            MyPropertyGrid.setPropertGridToSelected();
        }

        /// <summary>
        /// Handle the MouseDown event for the diagram
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Focus moves to the tab control and the property grid is cleared before any new
            // selection is made.
            Keyboard.Focus(MyPropertyGrid.tabControl);
            MyPropertyGrid.unsetGrid();


            // Initiate rubber-band selection if we are clicking on the canvas itself
            if (e.Source == this)
            {
                // Only a press on the canvas itself, not on a child item, starts a rubber band;
                // the selection is cleared at the same time.
                dragStart = e.GetPosition(this);
                DeselectAll();
                e.Handled = true;
            }
            //zoomed layout
            if (MyPropertyGrid.tabControl.SelectedItem is KeyboardEditor)
            {
                // For both tab types, only a left click inside the layout's width and height
                // counts; e.g. with a canvas of 800 by 600, a click at (820, 100) passes neither
                // test and changes nothing.
                KeyboardEditor ke = (KeyboardEditor)MyPropertyGrid.tabControl.SelectedItem;
                Point temp = e.GetPosition(this);
                if (e.ChangedButton == MouseButton.Left && temp.X < ke.workspace.canvas.width && temp.Y < ke.workspace.canvas.height)
                {
                    DeselectAll();
                }
            }
            else//base layout
            {
                // Any tab that is not a KeyboardEditor is cast to WorkTab here.
                WorkTab wt = (WorkTab)MyPropertyGrid.tabControl.SelectedItem;
                Point temp = e.GetPosition(this);
                if (e.ChangedButton == MouseButton.Left && temp.X < wt.workspace.canvas.width && temp.Y < wt.workspace.canvas.height)
                {
                    wt.workspace.selectCanvas();
                }
            }
        }

        /// <summary>
        /// Handle the MouseMove event for the diagram.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // if mouse button is not pressed we have no drag operation, ...
            if (e.LeftButton != MouseButtonState.Pressed)
                this.dragStart = null;

            //... but if mouse button is pressed and start
            // point value is set we do have one
            if (this.dragStart != null)
            {
                // create rubberband adorner
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                // GetAdornerLayer returns null when no adorner layer is found above the canvas;
                // then no band is shown but the move is still marked handled.
                if (adornerLayer != null)
                {
                    // The band is built from the stored start point and added to the adorner
                    // layer, which draws it over the canvas.
                    RubberbandAdorner adorner = new RubberbandAdorner(this, dragStart);
                    if (adorner != null)
                    {
                        adornerLayer.Add(adorner);
                    }
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Adds one item without selecting it; null input is ignored, and on a keyboard canvas any
        /// non-button is refused with a message box.
        /// </summary>
        public void addItemToCanvas(CanvasItem item)
        {
            if (item == null)
            {
                return;
            }
            if (isKeyboardCanvas && item.lctObject.type != LCTType.Button)
            {
                MessageBox.Show("An object of type "+item.lctObject.type+" can not be added to a keyboard");
                return;
            }
            try
            {
                //add the new item to the canvas
                this.Children.Add(item);
            }
            catch (ArgumentException)
            {
                // Children.Add throws ArgumentException when the item already has a visual parent;
                // the item is then left as it was and nothing after this point runs.
                return;
            }
            // The string location properties are filled from the numeric location before layout.
            item.HLProperty = item.horizontalLocation.ToString();
            item.VLProperty = item.verticalLocation.ToString();

            showTextSettings(item);

            // Layout is run, then Canvas.Top and Canvas.Left are set from the stored location and
            // layout is run again, so size and position are current before the item is shown.
            item.UpdateLayout();
            //force a update of all positions/sizes
            DesignerCanvas.SetTop(item, item.verticalLocation);
            DesignerCanvas.SetLeft(item, item.horizontalLocation);
            item.UpdateLayout();
            // Every added item ends deselected; AddItemsToCanvas selects the batch afterwards.
            DeselectAll();
        }
        /// <summary>
        /// Shows the item's line break and font, when it is added and when they are edited.
        /// </summary>
        public void showTextSettings(CanvasItem item)
        {
            // The flag sets wrapping on the item's text label; both branches reach it through
            // lctObject.getCanvasItem().
            if (item.lctObject.lineBreakFlag == true)
            {
                item.lctObject.getCanvasItem().textLabel.TextWrapping = TextWrapping.Wrap;
            }
            else
            {
                item.lctObject.getCanvasItem().textLabel.TextWrapping = TextWrapping.NoWrap;
            }

            //force a font change so designer can work with the type
            item.FontFamily = new FontFamily(new Uri(Window1.sys_fonts_dir + "\\"), Window1.sys_fonts_dir + "\\" + MyPropertyGrid.font_manager.getFontFileName(item.lctObject.font) + "#" + item.lctObject.font);
        }

        /// <summary>
        /// Wraps one item in a list so single items get the same add, select and save sequence as a
        /// batch.
        /// </summary>
        private void AddItemsToCanvas(CanvasItem item)
        {
            List<CanvasItem> temp = new List<CanvasItem>();
            temp.Add(item);
            AddItemsToCanvas(temp);
        }


        /// <summary>
        /// Two passes are needed because addItemToCanvas ends with DeselectAll; selecting inside
        /// the first loop would lose every earlier item's selection when the next one is added. An
        /// item refused by addItemToCanvas is still flagged here but is not in Children, so
        /// SelectedItems never returns it.
        /// </summary>
        private void AddItemsToCanvas(List<CanvasItem> items)
        {
            foreach (CanvasItem item in items)
            {
                addItemToCanvas(item);
            }
            foreach (CanvasItem item in items)
            {
                item.IsSelected = true;
            }
            // Called after the items are on the canvas and selected.
            Window1.saveBefore(SaveType.Add);
        }

        #region Drop
        /// <summary>
        /// Handler for drop event.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            // Only string data in the "DESIGNER_ITEM" format is handled; it is XAML parsed into an
            // element whose Image source names the dropped tool.
            base.OnDrop(e);
            Keyboard.Focus(MyPropertyGrid.tabControl);
            string xaml = e.Data.GetData("DESIGNER_ITEM") as string;
            if (!string.IsNullOrEmpty(xaml))
            {
                FrameworkElement dragElement = XamlReader.Load(XmlReader.Create(new StringReader(xaml))) as FrameworkElement;
                if (dragElement != null)
                {
                    // Only the last path segment of the image source is used, e.g.
                    // ".../images/b1.png" gives "b1.png", which createDroppedObject compares
                    // against LCTConstants.imagePath plus each known file name.
                    LCTObject newLCTObject = createDroppedObject(((Image)dragElement).Source.ToString().Split('/').Last(), e.GetPosition(this));

                    // createDroppedObject returns null after showing its own message, when a
                    // keyboard may not be added.
                    if (newLCTObject == null)
                    {
                        e.Handled = true;
                        return;
                    }

                    // In enforced mode the layout's flavor decides through Enforce.addAllowed; the
                    // work tab is taken from a KeyboardEditor when that is the selected tab. A
                    // refusal returns before changed is set.
                    if (Window1.isEnforced)
                    {
                        WorkTab wt = null;
                        if (MyPropertyGrid.tabControl.SelectedItem is WorkTab)
                        {
                            wt = (WorkTab)MyPropertyGrid.tabControl.SelectedItem;
                        }
                        else
                        {
                            wt = ((KeyboardEditor)MyPropertyGrid.tabControl.SelectedItem).workTab;
                        }
                        LCTLayout flav = null;
                        if (wt != null)
                        {
                            flav = wt.getLayoutFromWorkTab();
                            if (flav == null)
                            {
                                // Without a layout the drop is dropped silently, also before
                                // changed is set.
                                return;
                            }
                        }
                        Enforce addCondition = new Enforce(flav.flavor);
                        if(!addCondition.addAllowed(newLCTObject))
                        {
                            MessageBox.Show("An item of type " + newLCTObject.type + " can not be added to an enforced layout");
                            return;
                        }
                    }

                    // A keyboard zone is the workspace's own zone object, not a new item: it is
                    // not named or passed through AddItemsToCanvas, only its canvas item's
                    // position is refreshed from the drop point, and the method returns before
                    // changed is set.
                    if (newLCTObject.type == LCTType.keyboardZone)
                    {

                        e.Handled = true;


                        newLCTObject.getCanvasItem().HLProperty = newLCTObject.horizontalLocation.ToString();
                        newLCTObject.getCanvasItem().VLProperty = newLCTObject.verticalLocation.ToString();
                        newLCTObject.getCanvasItem().UpdateLayout();

                        //force a update of all positions/sizes
                        DesignerCanvas.SetTop(newLCTObject.getCanvasItem(), newLCTObject.verticalLocation);
                        DesignerCanvas.SetLeft(newLCTObject.getCanvasItem(), newLCTObject.horizontalLocation);
                        newLCTObject.getCanvasItem().UpdateLayout();
                        DeselectAll();
                        return;

                    }
                    else if (newLCTObject.type == LCTType.Button && MyPropertyGrid.tabControl.SelectedItem is KeyboardEditor)
                    {
                        ((KeyboardEditor)MyPropertyGrid.tabControl.SelectedItem).workTab.workspace.getKeyboardZone().selectedKeyboard.buttons.Add((LCTButton)newLCTObject);
                    }
                    // A keyboard is not added itself: its keys are laid out from the drop point.
                    else if (newLCTObject.type == LCTType.Keyboard)
                    {
                        // Each key is named and added on its own, so the dropped keyboard object
                        // itself never reaches the canvas.
                        createKeyboard(newLCTObject);
                        MyPropertyGrid.setPropertGridToSelected();
                        e.Handled = true;
                        changed = true;
                        return;
                    }

                    #region showRenderedImages

                    //show the rendered reresentations

                    var renderTargetBitmap =
                        new RenderTargetBitmap((int)this.RenderSize.Width, (int)this.RenderSize.Height, 96d, 96d, PixelFormats.Default);
                    renderTargetBitmap.Render(this);

                    // The region is kept inside a canvas smaller than 300x300, such as a small keyboard zone's.
                    int cropWidth = Math.Min(250, renderTargetBitmap.PixelWidth), cropHeight = Math.Min(250, renderTargetBitmap.PixelHeight);
                    var croppedBitmap = new CroppedBitmap(renderTargetBitmap, new Int32Rect(Math.Min(50, renderTargetBitmap.PixelWidth - cropWidth), Math.Min(50, renderTargetBitmap.PixelHeight - cropHeight), cropWidth, cropHeight));

                    var pngImage = new PngBitmapEncoder();
                    pngImage.Frames.Add(BitmapFrame.Create(croppedBitmap));

                    // The same file name is used on every drop, so each snapshot replaces the
                    // last.
                    using (Stream fileStream = File.Create(Window1.appdata_dir + "\\1.png"))
                    {
                        pngImage.Save(fileStream);
                    }
                    #endregion
                    // Naming runs before the item is added, so the name check sees only the items
                    // already on the canvas.
                    newLCTObject.getCanvasItem().lctObject = newLCTObject;
                    nameLCTObject(newLCTObject);
                    AddItemsToCanvas(newLCTObject.getCanvasItem());

                    MyPropertyGrid.setPropertGridToSelected();
                }
                e.Handled = true;
            }
            // Reached also when the drag carried no designer data.
            changed = true;
        }
        #endregion

        #region attempt to save one single tab 
        /// <summary>
        /// Returns null for a canvas with no width or height, so callers must handle that case
        /// before saving.
        /// </summary>
        public static RenderTargetBitmap GetImage(DesignerCanvas view)
        {
            Size size = new Size(view.ActualWidth, view.ActualHeight);
            // A canvas not laid out yet is 0 by 0, which IsEmpty does not catch.
            if (size.IsEmpty || (Int32)size.Width == 0 || (Int32)size.Height == 0)
                return null;

            // Width and height are truncated to whole pixels, e.g. 800.6 by 600.2 gives 800 by
            // 600; Pbgra32 keeps transparency.
            RenderTargetBitmap result = new RenderTargetBitmap(
                (Int32)size.Width, (Int32)size.Height, 96, 96, PixelFormats.Pbgra32);

            DrawingVisual drawingvisual = new DrawingVisual();
            using (DrawingContext context = drawingvisual.RenderOpen())
            {
                // Painting the canvas through a VisualBrush onto a DrawingVisual draws its content
                // into a rectangle at the origin, rather than rendering the canvas element itself
                // at its own offset.
                context.DrawRectangle(new VisualBrush(view), null, new Rect(new Point(), size));
                context.Close();
            }

            result.Render(drawingvisual);
            return result;
        }

        /// <summary>
        /// Writes one PNG frame to the given stream; the caller owns the stream.
        /// </summary>
        public static void SaveAsPng(RenderTargetBitmap src, Stream outputStream)
        {
            PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(src));
            pngEncoder.Save(outputStream);
        }
        #endregion

        #region keyboard creation
        /// <summary>
        /// The numeric pad is the only keyboard built here, at the dropped object's location.
        /// </summary>
        private void createKeyboard(LCTObject item)
        {
            LCTKeyboard_numpad(item);
        }
        #endregion

        #region object naming
        /// <summary>
        /// Gives the object the first free name of the form lowercased type, "_", counter; with
        /// "button_0" and "button_1" on this canvas a new button becomes "button_2". Only this
        /// canvas's CurrentItems are checked, so a removed name is reused. With no tab selected, or
        /// a work tab whose layout is missing, the object keeps whatever name it had.
        /// </summary>
        protected void nameLCTObject(LCTObject obj)
        {
            int n = 0;
            string name = obj.type.ToString().ToLower() + "_" + n;
            if (MyPropertyGrid.tabControl.SelectedItem == null)
            {
                return;
            }
            WorkTab wt;
            if (MyPropertyGrid.tabControl.SelectedItem is WorkTab)
            {
                wt = (WorkTab)MyPropertyGrid.tabControl.SelectedItem;
            }
            else
            {
                wt = ((KeyboardEditor)MyPropertyGrid.tabControl.SelectedItem).workTab;
            }
            if (wt!=null && wt.getLayoutFromWorkTab() == null)
            {
                return;
            }
            // The counter starts from 0 each time; an item already on the canvas counts against
            // its own name, so a pasted copy of "label_0" becomes "label_1" if that is free.
            while (nameExistsInCanvas(name))
            {
                n++;
                name = obj.type.ToString().ToLower() + "_" + n;
            }
            obj.name = name;
        }

        /// <summary>
        /// Compares against every item but the background; the names set is not consulted.
        /// </summary>
        public bool nameExistsInCanvas(string name)
        {
            foreach (CanvasItem thisItem in this.CurrentItems)
            {
                if (thisItem.lctObject.name == name)
                    return true;
            }
            return false;
        }
        #endregion


        #region creation of objects
        /// <summary>
        /// Applies the prototype of the dropped image in LCTObject
        /// </summary>
        private LCTObject createDroppedObject(String imageSource, Point location)
        {
            LCTObject newLCTObject = new LCTObject();
            if (imageSource == LCTConstants.imagePath + "b4.png")
            {
                newLCTObject = LCTLabel_large_text();
            }
            if (imageSource == LCTConstants.imagePath + "label_medium.png")
            {
                newLCTObject = LCTLabel_medium_text();
            }
            if (imageSource == LCTConstants.imagePath + "label_small.png")
            {
                newLCTObject = LCTLabel_small_text();
            }
            if (imageSource == LCTConstants.imagePath + "b3.png")
            {
                newLCTObject = LCTImage_empty();
            }
            if (imageSource == LCTConstants.imagePath + "back_released.png")
            {
                newLCTObject = LCTButton_back();
            }
            if (imageSource == LCTConstants.imagePath + "submit_released.png")
            {
                newLCTObject = LCTButton_submit();
            }

            if (imageSource == LCTConstants.imagePath + "backspace_released.png")
            {
                newLCTObject = LCTButton_backspace();
            }
            if (imageSource == LCTConstants.imagePath + "home_released.png")
            {
                newLCTObject = LCTButton_home();
            }
            if (imageSource == LCTConstants.imagePath + "close_released.png")
            {
                newLCTObject = LCTButton_close();
            }
            if (imageSource == LCTConstants.imagePath + "plus_released.png")
            {
                newLCTObject = LCTButton_plus();
            }
            if (imageSource == LCTConstants.imagePath + "login_released.png")
            {
                newLCTObject = LCTButton_login();
            }
            if (imageSource == LCTConstants.imagePath + "ok_released.png")
            {
                newLCTObject = LCTButton_ok();
            }
            if (imageSource == LCTConstants.imagePath + "check_released.png")
            {
                newLCTObject = LCTButton_check();
            }
            if (imageSource == LCTConstants.imagePath + "b1.png")
            {
                newLCTObject = LCTButton_button();
            }
            if (imageSource == LCTConstants.imagePath + "Input-03.png")
            {
                newLCTObject = LCTInput_box();
            }
            if (imageSource == LCTConstants.imagePath + "b2.png")
            {
                newLCTObject = LCTInput_transparent();
            }
            if (imageSource == LCTConstants.imagePath + "Input-02.png")
            {
                newLCTObject = LCTInput_line();
            }
            // The keyboard-zone tool adds a keyboard to the current work tab's zone and returns
            // the zone itself; it is refused in enforced mode and in the keyboard editor, where
            // null tells OnDrop to stop.
            if (imageSource == LCTConstants.imagePath + "b5.png")
            {
                if (Window1.isEnforced)
                {
                    MessageBox.Show("A keyboard can not be added to an enforced layout");
                    return null;
                }
                WorkTab wt;
                if (MyPropertyGrid.tabControl.SelectedItem is WorkTab)
                {
                    wt = ((WorkTab)MyPropertyGrid.tabControl.SelectedItem);
                }
                else
                {
                    MessageBox.Show("A new keyboard can not be added in the keyboard editor");
                    return null;
                }

                // Marks the zone present before it is fetched.
                wt.workspace.isKeyboardZonePresent = true;
                KeyboardZone kz = wt.workspace.getKeyboardZone(); 
                // At exactly ten keyboards none is added; the naming dialog below still runs and
                // applies to whichever keyboard is selected.
                if (kz.keyboards.Count() == 10)
                {
                    MessageBox.Show("maximum number of keyboards reached - 10");
                }
                else
                {
                    kz.addKeyboard();
                    // The new keyboard becomes the selected one, and the property grid's keyboard
                    // combo box is pointed at it.
                    kz.selectedKeyboard = kz.keyboards.Last();

                    MyPropertyGrid.setComboBoxKeyboardToKeyboardZone(kz.selectedKeyboard);

                }
                KeyboardNameDialog knd = new KeyboardNameDialog();
                bool? result = knd.ShowDialog();
                // Cancelling the dialog keeps the keyboard's default name.
                if (result == true)
                {
                    kz.selectedKeyboard.name = knd.name;
                }
                
                MyPropertyGrid.setKeyboardZoneProperties();
                
                // The zone is placed at the drop point through workspace.keyboardZone; the same
                // values are set again on the returned object below.
                wt.workspace.keyboardZone.horizontalLocation = Convert.ToInt32(location.X);
                wt.workspace.keyboardZone.verticalLocation = Convert.ToInt32(location.Y);

                newLCTObject = kz;
                newLCTObject.getCanvasItem().InvalidateVisual();
                wt.workspace.UpdateLayout();
            }
            // The numpad tool only marks the plain object as a keyboard, which OnDrop then hands
            // to createKeyboard instead of adding it.
            if (imageSource == LCTConstants.imagePath + "keyboard_numpad.png")
            {
                newLCTObject.type = LCTType.Keyboard;
            }
            // Convert.ToInt32 rounds to the nearest whole pixel with ties to even, e.g. 10.5 gives
            // 10 and 11.5 gives 12.
            newLCTObject.horizontalLocation = Convert.ToInt32(location.X);
            newLCTObject.verticalLocation = Convert.ToInt32(location.Y);
            return newLCTObject;
        }
        #region LCTObject generators
        /// <summary>
        /// Public and static, unlike the other generators; its text is aligned to the top left of
        /// the label.
        /// </summary>
        public static LCTLabel LCTLabel_large_text()
        {
            LCTLabel label = new LCTLabel
            {
                text = "Text",
                textSize = 48,
                bgColor = Brushes.Transparent.ToString(),
                height = 90,
                width = 300
            };
            label.getCanvasItem().textLabel.HorizontalAlignment = HorizontalAlignment.Left;
            label.getCanvasItem().textLabel.VerticalAlignment = VerticalAlignment.Top;
            return label;
        }
        /// <summary>
        /// Keeps the label's default text alignment.
        /// </summary>
        private LCTLabel LCTLabel_medium_text()
        {
            return new LCTLabel
            {
                text = "Medium Text",
                textSize = 42,
                bgColor = Brushes.Transparent.ToString(),
                height = 60,
                width = 300
            };
        }
        public static LCTLabel LCTLabel_small_text()
        {
            return new LCTLabel
            {
                text = "Small Text",
                textSize = 30,
                bgColor = Brushes.Transparent.ToString(),
                height = 40,
                width = 160
            };
        }
        /// <summary>
        /// An image placeholder with no source set, 150 by 150.
        /// </summary>
        private LCTImage LCTImage_empty()
        {
            return new LCTImage { width = 150, height = 150 };
        }
        /// <summary>
        /// Assignments follow each status in turn, pressed, released and disabled, and end on
        /// Released with render mode Image. Back, ok and submit name a separate pressed, released
        /// and disabled file; the other function buttons use their released file for all three.
        /// </summary>
        private LCTButton LCTButton_back()
        {

            LCTButton button = new LCTButton();
            button.renderMode = RenderMode.Color;
            button.status = ButtonStatus.Pressed;
            button.image = Window1.curr_project_images_path + "\\back_pressed.png";
            button.status = ButtonStatus.Released;
            button.image = Window1.curr_project_images_path + "\\back_released.png";
            button.status = ButtonStatus.Disabled;
            button.image = Window1.curr_project_images_path + "\\back_disabled.png";
            button.status = ButtonStatus.Released;
            button.renderMode = RenderMode.Image;
            // Back is the only button here given the Cancel function; backspace gets BackSpace and
            // the rest Enter.
            button.buttonType = ButtonType.Function;
            button.function = ButtonFunction.Cancel;
            button.width = 100;
            button.height = 70;
            return button;
        }
        private LCTButton LCTButton_backspace()
        {
            LCTButton button = new LCTButton();
            button.renderMode = RenderMode.Color;
            button.status = ButtonStatus.Pressed;
            button.image = Window1.curr_project_images_path + "\\backspace_released.png";
            button.status = ButtonStatus.Released;
            button.image = Window1.curr_project_images_path + "\\backspace_released.png";
            button.status = ButtonStatus.Disabled;
            button.image = Window1.curr_project_images_path + "\\backspace_released.png";
            button.status = ButtonStatus.Released;
            button.renderMode = RenderMode.Image;
            button.buttonType = ButtonType.Function;
            button.function = ButtonFunction.BackSpace;
            button.width = 130;
            button.height = 130;
            return button;
        }
        private LCTButton LCTButton_home()
        {
            LCTButton button = new LCTButton();
            button.renderMode = RenderMode.Color;
            button.status = ButtonStatus.Pressed;
            button.image = Window1.curr_project_images_path + "\\home_released.png";
            button.status = ButtonStatus.Released;
            button.image = Window1.curr_project_images_path + "\\home_released.png";
            button.status = ButtonStatus.Disabled;
            button.image = Window1.curr_project_images_path + "\\home_released.png";
            button.status = ButtonStatus.Released;
            button.renderMode = RenderMode.Image;
            button.buttonType = ButtonType.Function;
            button.function = ButtonFunction.Enter;
            button.width = 130;
            button.height = 130;
            return button;
        }
        private LCTButton LCTButton_close()
        {
            LCTButton button = new LCTButton();
            button.renderMode = RenderMode.Color;
            button.status = ButtonStatus.Pressed;
            button.image = Window1.curr_project_images_path + "\\close_released.png";
            button.status = ButtonStatus.Released;
            button.image = Window1.curr_project_images_path + "\\close_released.png";
            button.status = ButtonStatus.Disabled;
            button.image = Window1.curr_project_images_path + "\\close_released.png";
            button.status = ButtonStatus.Released;
            button.renderMode = RenderMode.Image;
            button.buttonType = ButtonType.Function;
            button.function = ButtonFunction.Enter;
            button.width = 130;
            button.height = 130;
            return button;
        }
        private LCTButton LCTButton_plus()
        {
            LCTButton button = new LCTButton();
            button.renderMode = RenderMode.Color;
            button.status = ButtonStatus.Pressed;
            button.image = Window1.curr_project_images_path + "\\plus_released.png";
            button.status = ButtonStatus.Released;
            button.image = Window1.curr_project_images_path + "\\plus_released.png";
            button.status = ButtonStatus.Disabled;
            button.image = Window1.curr_project_images_path + "\\plus_released.png";
            button.status = ButtonStatus.Released;
            button.renderMode = RenderMode.Image;
            button.buttonType = ButtonType.Function;
            button.function = ButtonFunction.Enter;
            button.width = 130;
            button.height = 130;
            return button;
        }
        private LCTButton LCTButton_check()
        {
            LCTButton button = new LCTButton();
            button.renderMode = RenderMode.Color;
            button.status = ButtonStatus.Pressed;
            button.image = Window1.curr_project_images_path + "\\check_released.png";
            button.status = ButtonStatus.Released;
            button.image = Window1.curr_project_images_path + "\\check_released.png";
            button.status = ButtonStatus.Disabled;
            button.image = Window1.curr_project_images_path + "\\check_released.png";
            button.status = ButtonStatus.Released;
            button.renderMode = RenderMode.Image;
            button.buttonType = ButtonType.Function;
            button.function = ButtonFunction.Enter;
            button.width = 130;
            button.height = 130;
            return button;
        }
        private LCTButton LCTButton_login()
        {
            LCTButton button = new LCTButton();
            button.renderMode = RenderMode.Color;
            button.status = ButtonStatus.Pressed;
            button.image = Window1.curr_project_images_path + "\\login_released.png";
            button.status = ButtonStatus.Released;
            button.image = Window1.curr_project_images_path + "\\login_released.png";
            button.status = ButtonStatus.Disabled;
            button.image = Window1.curr_project_images_path + "\\login_released.png";
            button.status = ButtonStatus.Released;
            button.renderMode = RenderMode.Image;
            button.buttonType = ButtonType.Function;
            button.function = ButtonFunction.Enter;
            button.width = 150;
            button.height = 50;
            return button;
        }
        private LCTButton LCTButton_ok()
        {

            LCTButton button = new LCTButton();
            button.renderMode = RenderMode.Color;
            button.status = ButtonStatus.Pressed;
            button.image = Window1.curr_project_images_path + "\\ok_pressed.png";
            button.status = ButtonStatus.Released;
            button.image = Window1.curr_project_images_path + "\\ok_released.png";
            button.status = ButtonStatus.Disabled;
            button.image = Window1.curr_project_images_path + "\\ok_disabled.png";
            button.status = ButtonStatus.Released;
            button.renderMode = RenderMode.Image;
            button.buttonType = ButtonType.Function;
            button.function = ButtonFunction.Enter;
            button.width = 130;
            button.height = 100;
            return button;
        }
        private LCTButton LCTButton_submit()
        {
            LCTButton button = new LCTButton();
            button.renderMode = RenderMode.Color;
            button.status = ButtonStatus.Pressed;
            button.image = Window1.curr_project_images_path + "\\submit_pressed.png";
            button.status = ButtonStatus.Released;
            button.image = Window1.curr_project_images_path + "\\submit_released.png";
            button.status = ButtonStatus.Disabled;
            button.image = Window1.curr_project_images_path + "\\submit_disabled.png";
            button.status = ButtonStatus.Released;
            button.renderMode = RenderMode.Image;
            button.buttonType = ButtonType.Function;
            button.function = ButtonFunction.Enter;
            button.width = 150;
            button.height = 50;
            return button;
        }
        /// <summary>
        /// A data button, unlike the function buttons above: white centred "Button" text of size 30
        /// on button2, button1 and button3 images for pressed, released and disabled.
        /// </summary>
        private LCTButton LCTButton_button()
        {

            LCTButton button = new LCTButton();
            button.renderMode = RenderMode.Color;
            button.status = ButtonStatus.Pressed;
            button.image = Window1.curr_project_images_path + "\\button2.png";
            button.text = "Button";
            button.textSize = 30;
            button.textColor = Brushes.White.ToString();
            button.status = ButtonStatus.Released;
            button.image = Window1.curr_project_images_path + "\\button1.png";
            button.text = "Button";
            button.textSize = 30;
            button.textColor = Brushes.White.ToString();
            button.status = ButtonStatus.Disabled;
            button.image = Window1.curr_project_images_path + "\\button3.png";
            button.text = "Button";
            button.textSize = 30;
            button.textColor = Brushes.White.ToString();
            button.status = ButtonStatus.Released;
            button.renderMode = RenderMode.Image;
            button.text = "Button";
            button.textSize = 30;
            button.textColor = Brushes.White.ToString();
            button.textVertical = VerticalAlignment.Center;
            button.textHorizontal = HorizontalAlignment.Center;
            button.width = 150;
            button.height = 150;
            //force background in the tools as well
            button.pressed.textColor = Brushes.White.ToString();
            button.released.textColor = Brushes.White.ToString();
            button.disabled.textColor = Brushes.White.ToString();
            button.buttonType = ButtonType.Data;
            return button;
        }
        #endregion



        #region keyboard support functions
        private void LCTkeyboardZone()
        {

        }
        /// <summary>
        /// Keys are 30 by 30 on a 40 pixel pitch, leaving 10 pixel gaps: digits 1 to 9 in a three
        /// by three grid, 0 in the middle of the fourth row between backspace on the left and check
        /// on the right. A drop at (100, 200) puts "5" at (140, 240), "0" at (140, 320) and check
        /// at (180, 320).
        /// </summary>
        private void LCTKeyboard_numpad(LCTObject initialItem)
        {
            setButton(initialItem.horizontalLocation + (40 * 0), initialItem.verticalLocation + (40 * 0), "1");
            setButton(initialItem.horizontalLocation + (40 * 1), initialItem.verticalLocation + (40 * 0), "2");
            setButton(initialItem.horizontalLocation + (40 * 2), initialItem.verticalLocation + (40 * 0), "3");

            setButton(initialItem.horizontalLocation + (40 * 0), initialItem.verticalLocation + (40 * 1), "4");
            setButton(initialItem.horizontalLocation + (40 * 1), initialItem.verticalLocation + (40 * 1), "5");
            setButton(initialItem.horizontalLocation + (40 * 2), initialItem.verticalLocation + (40 * 1), "6");

            setButton(initialItem.horizontalLocation + (40 * 0), initialItem.verticalLocation + (40 * 2), "7");
            setButton(initialItem.horizontalLocation + (40 * 1), initialItem.verticalLocation + (40 * 2), "8");
            setButton(initialItem.horizontalLocation + (40 * 2), initialItem.verticalLocation + (40 * 2), "9");

            setButton(initialItem.horizontalLocation + (40 * 1), initialItem.verticalLocation + (40 * 3), "0");

            // The backspace and check keys reuse the full-size generators and are shrunk to the
            // key size.
            LCTObject newLCTObject = LCTButton_backspace();
            newLCTObject.width = 30;
            newLCTObject.height = 30;
            newLCTObject.horizontalLocation = initialItem.horizontalLocation + (40 * 0);
            newLCTObject.verticalLocation = initialItem.verticalLocation + (40 * 3);
            newLCTObject.getCanvasItem().lctObject = newLCTObject;
            nameLCTObject(newLCTObject);
            AddItemsToCanvas(newLCTObject.getCanvasItem());


            newLCTObject = LCTButton_check();
            newLCTObject.width = 30;
            newLCTObject.height = 30;
            newLCTObject.horizontalLocation = initialItem.horizontalLocation + (40 * 2);
            newLCTObject.verticalLocation = initialItem.verticalLocation + (40 * 3);
            newLCTObject.getCanvasItem().lctObject = newLCTObject;
            nameLCTObject(newLCTObject);
            // Each of the twelve keys goes through AddItemsToCanvas separately, so saveBefore is
            // called twelve times and, since each add deselects everything, only this last key is
            // left selected.
            AddItemsToCanvas(newLCTObject.getCanvasItem());
        }
        /// <summary>
        /// A digit key: a function button with the Enter function, text set to the digit in white
        /// and centred, the same image for all three statuses, 30 by 30, named and added at the
        /// given location.
        /// </summary>
        private void setButton(double horizontalLocation, double verticalLocation, string str)
        {
            LCTButton newLCTObject = new LCTButton();
            newLCTObject.renderMode = RenderMode.Color;
            newLCTObject.status = ButtonStatus.Pressed;
            newLCTObject.image = Window1.curr_project_images_path + "\\LCTButton_button.png";
            newLCTObject.text = str;
            newLCTObject.textColor = Brushes.White.ToString();
            newLCTObject.status = ButtonStatus.Released;
            newLCTObject.image = Window1.curr_project_images_path + "\\LCTButton_button.png";
            newLCTObject.text = str;
            newLCTObject.textColor = Brushes.White.ToString();
            newLCTObject.status = ButtonStatus.Disabled;
            newLCTObject.image = Window1.curr_project_images_path + "\\LCTButton_button.png";
            newLCTObject.text = str;
            newLCTObject.textColor = Brushes.White.ToString();
            newLCTObject.status = ButtonStatus.Released;
            newLCTObject.renderMode = RenderMode.Image;
            newLCTObject.text = str;
            newLCTObject.textColor = Brushes.White.ToString();
            newLCTObject.textVertical = VerticalAlignment.Center;
            newLCTObject.textHorizontal = HorizontalAlignment.Center;
            newLCTObject.width = 30;
            newLCTObject.height = 30;
            //force background in the tools as well
            newLCTObject.pressed.textColor = Brushes.White.ToString();
            newLCTObject.released.textColor = Brushes.White.ToString();
            newLCTObject.disabled.textColor = Brushes.White.ToString();
            newLCTObject.buttonType = ButtonType.Function;
            newLCTObject.function = ButtonFunction.Enter;
            //set loacation
            newLCTObject.horizontalLocation = horizontalLocation;
            newLCTObject.verticalLocation = verticalLocation;
            newLCTObject.getCanvasItem().lctObject = newLCTObject;
            nameLCTObject(newLCTObject);
            AddItemsToCanvas(newLCTObject.getCanvasItem());
        }

        #endregion



        /// <summary>
        /// A white box with the text "enter data", 300 by 30.
        /// </summary>
        private LCTInput LCTInput_box()
        {
            LCTInput input = new LCTInput();
            input.text = "OK";

            input.bgColor = Brushes.White.ToString();
            input.width = 300;
            input.height = 30;
            input.text = "enter data";
            return input;
        }
        /// <summary>
        /// Transparent, with its text aligned to the top left.
        /// </summary>
        private LCTInput LCTInput_transparent()
        {
            LCTInput input = new LCTInput
            {
                bgColor = Brushes.Transparent.ToString(),
                width = 300,
                height = 30,
                text = "enter data"
            };
            input.getCanvasItem().textLabel.HorizontalAlignment = HorizontalAlignment.Left;
            input.getCanvasItem().textLabel.VerticalAlignment = VerticalAlignment.Top;
            return input;
        }
        /// <summary>
        /// Transparent and underlined, with the same size and text as the box.
        /// </summary>
        private LCTInput LCTInput_line()
        {
            LCTInput input = new LCTInput();
            input.text = "OK";

            input.bgColor = Brushes.Transparent.ToString();
            input.width = 300;
            input.height = 30;
            input.underlined = true;
            input.text = "enter data";
            return input;
        }
        #endregion

        #region deleting objects on the canvas
        /// <summary>
        /// Works on the current SelectedItems throughout.
        /// </summary>
        private void removeItemsFromCanvas(IEnumerable<CanvasItem> items)
        {
            if (Window1.isEnforced)
            {
                WorkTab wt;
                if (MyPropertyGrid.tabControl.SelectedItem is WorkTab)
                {
                    wt = (WorkTab)MyPropertyGrid.tabControl.SelectedItem;
                }
                else
                {
                    wt = ((KeyboardEditor)MyPropertyGrid.tabControl.SelectedItem).workTab;
                }
                LCTLayout flav = null;
                if (wt != null)
                {
                    flav = wt.getLayoutFromWorkTab();
                    if (flav == null)
                    {
                        return;
                    }
                }
                // In enforced mode, if any selected item is one the layout's flavor requires, the
                // whole removal stops with a message and nothing is removed.
                Enforce addCondition = new Enforce(flav.flavor);
                foreach (CanvasItem thisItem in this.SelectedItems)
                {
                    if (addCondition.contains(thisItem.lctObject.name, thisItem.lctObject.type))
                    {
                        MessageBox.Show("Item must be present in layout and therefore can not be removed");
                        return;
                    }
                }
            }
            // SelectedItems is queried again on every pass because each pass removes a child;
            // deselecting the background drops it from the query, which also ends the loop for it.
            while (this.SelectedItems.Count() != 0)
            {
                CanvasItem selectedItem = this.SelectedItems.First();
                if (selectedItem.lctObject.type == LCTType.Canvas)
                {
                    selectedItem.IsSelected = false;
                }
                else
                {
                    // Removing the keyboard zone asks first; answering No stops the rest of the
                    // removal, while items removed on earlier passes stay removed. Yes clears the
                    // keyboards of both the workspace's zone and the layout's zone and its
                    // selected keyboard.
                    if (selectedItem.lctObject.type == LCTType.keyboardZone)
                    {
                        //popup Yes/No
                        if (MessageBox.Show("Are you sure you want to permanently remove all the keyboards in the layout?", "Remove Keyboard Zone", MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            return;
                        }
                        // Assumes the selected tab is a WorkTab.
                        WorkTab workTab = (WorkTab)MyPropertyGrid.tabControl.SelectedItem;
                        //empty the ditionary
                        workTab.workspace.isKeyboardZonePresent = false;
                        workTab.workspace.keyboardZone.keyboards.Clear();
                        workTab.getLayoutFromWorkTab().keyboardZone.keyboards.Clear();
                        workTab.getLayoutFromWorkTab().keyboardZone._selectedKeyboard = null;

                    }
                    if (selectedItem.lctObject.type == LCTType.Button && MyPropertyGrid.tabControl.SelectedItem is KeyboardEditor)
                    {
                        ((KeyboardEditor)MyPropertyGrid.tabControl.SelectedItem).workTab.workspace.getKeyboardZone().selectedKeyboard.buttons.Remove((LCTButton)selectedItem.lctObject);
                    }
                    names.Remove(selectedItem.lctObject.name);
                    this.Children.Remove(selectedItem);
                }
            }
            // updateAlerts is called once, on the first remaining item only.
            if (this.CurrentItems.Count() != 0)
            {
                foreach(CanvasItem item in this.CurrentItems)
                {
                    item.updateAlerts();
                    break;
                }
            }
        }
        /// <summary>
        /// Removes all currently selected Items from the canvas
        /// </summary>
        public void deleteSelectedItems()
        {
            MyPropertyGrid.unsetGrid();
            Window1.saveBefore(SaveType.Remove);
            removeItemsFromCanvas(this.SelectedItems);
            changed = true;
        }
        #endregion

        #region moving an object on the screen
        /// <summary>
        /// Move all currently selected LCTObjects by a delta
        /// </summary>
        public void moveSelectedItems(double horizontalDelta, double verticalDelta)
        {
            foreach (CanvasItem item in this.SelectedItems)
            {
                // The background can be selected through selectCanvas but is never moved.
                // moveCanvasItem moves the whole selection, so it is called once.
                if (item.lctObject.type != LCTType.Canvas)
                {
                    item.moveCanvasItem(horizontalDelta, verticalDelta);
                    break;
                }
            }
            // Set even when nothing was selected.
            changed = true;
        }
        #endregion

        #region Copy/Paste/Cut
        /// <summary>
        /// copies currently selected items into the workspace class atribute savedItems
        /// </summary>
        public void copySelectedItems()
        {
            // Each copy replaces the whole clipboard; if only the background or the keyboard zone
            // is selected, the clipboard ends empty.
            savedItems.Clear();

            foreach (CanvasItem item in this.SelectedItems)
            {
                if (item.lctObject.type == LCTType.keyboardZone)
                {
                    MessageBox.Show("A keyboard Zone can not be copied");
                    continue;
                }
                //Cannot copy background
                else if (item.lctObject.type != LCTType.Canvas)
                {
                    // A clone is stored, so the saved item does not follow later edits to the
                    // original.
                    savedItems.Add(item.lctObject.Clone().getCanvasItem());
                }
            }
        }

        /// <summary>
        /// Paste from the workspace's atribute savedItems
        /// </summary>
        public void pasteSelectedItems()
        {
            this.DeselectAll();
            HashSet<CanvasItem> pasted = new HashSet<CanvasItem>();

            // The smallest saved locations are collected so the pasted group can keep its layout
            // while moving to the top left; 999999 only serves as a start value larger than any
            // location.
            double minVert = 999999, minHoriz = 999999;
            LCTObject newLCTObject = new LCTObject();
            List<CanvasItem> copiedItems = new List<CanvasItem>();
            foreach (CanvasItem item in savedItems)
            {
                // In enforced mode the first saved item that pasteAllowed refuses stops the whole
                // paste before anything is added, silently.
                if (Window1.isEnforced)
                {
                    WorkTab wt;
                    if (MyPropertyGrid.tabControl.SelectedItem is WorkTab)
                    {
                        wt = (WorkTab)MyPropertyGrid.tabControl.SelectedItem;
                    }
                    else
                    {
                        wt = ((KeyboardEditor)MyPropertyGrid.tabControl.SelectedItem).workTab;
                    }
                    LCTLayout flav = null;
                    if (wt != null)
                    {
                        flav = wt.getLayoutFromWorkTab();
                        if (flav == null)
                        {
                            return;
                        }
                    }
                    Enforce pasteCondition = new Enforce(flav.flavor);
                    if(!pasteCondition.pasteAllowed(item.lctObject))
                    {
                        return;
                    }
                }
                // Each paste clones the saved item again, so pasting twice gives two separate
                // objects.
                newLCTObject = item.lctObject.Clone();
                newLCTObject.getCanvasItem().lctObject = newLCTObject;
                if (newLCTObject.type == LCTType.Button && MyPropertyGrid.tabControl.SelectedItem is KeyboardEditor)
                {
                    ((KeyboardEditor)MyPropertyGrid.tabControl.SelectedItem).workTab.workspace.getKeyboardZone().selectedKeyboard.buttons.Add((LCTButton)newLCTObject);
                }
                CanvasItem copiedItem = newLCTObject.getCanvasItem();
                copiedItems.Add(copiedItem);
                pasted.Add(copiedItem);
                if (item.verticalLocation < minVert)
                {
                    minVert = item.verticalLocation;
                }
                if (item.horizontalLocation < minHoriz)
                {
                    minHoriz = item.horizontalLocation;
                }
            }
            // The copies have no canvas yet, so their stored locations are set; adding them
            // places them there.
            foreach (CanvasItem i in pasted)
            {
                // This flag is cleared again by addItemToCanvas; AddItemsToCanvas selects the
                // batch afterwards.
                i.IsSelected = true;
                i.verticalLocation = i.verticalLocation - minVert;
                i.horizontalLocation = i.horizontalLocation - minHoriz;
            }
            // With an empty clipboard nothing is added, but saveBefore is still called with an
            // empty list and changed is still set.
            AddItemsToCanvas(copiedItems);
            // Naming runs after adding, so each name is checked against everything on the canvas,
            // including items pasted earlier in this batch and the item itself.
            foreach (CanvasItem i in copiedItems)
            {
                nameLCTObject(i.lctObject);
            }
            changed = true;
        }

        /// <summary>
        /// Cut currently selected Items and stores them in the workspace atribute savedItems
        /// </summary>
        public void cutSelectedItems()
        {
            // Copy must run first, because deleteSelectedItems removes the selection it reads.
            this.copySelectedItems();
            this.deleteSelectedItems();
            changed = true;
        }
        #endregion
    }
}
