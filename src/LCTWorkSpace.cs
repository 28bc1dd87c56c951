/*
 * Designer surface for one layout. It owns a canvas object placed at the origin and selected at
 * start. It also owns a keyboard zone, which isKeyboardZonePresent adds to or removes from the
 * children and setKeyboardZone replaces. Focused inputs are found by scanning the children for
 * input items that have isFocused set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace DiagramDesigner
{
    public class LCTWorkSpace : DesignerCanvas
    {

        public LCTCanvas canvas = new LCTCanvas();
        public KeyboardZone keyboardZone = new KeyboardZone();

        private bool _isKeyboardZonePresent;
        public bool isKeyboardZonePresent
        {
            get { return _isKeyboardZonePresent; }
            set
            {
                // The zone's item is changed in the children first, and the flag is stored
                // afterwards.
                if (value == true)
                {
                    addItemToCanvas(keyboardZone.getCanvasItem());
                }
                else
                {
                    Children.Remove(keyboardZone.getCanvasItem());
                }
                _isKeyboardZonePresent = value;
            }
        }

        public LCTWorkSpace()
            : base()
        {

            // The workspace is 2560 wide by 1600 high, while the canvas inside it is 448 wide by
            // 680 high at the top-left corner.
            Height = 1600;
            Width = 2560;

            nameLCTObject(canvas);

            canvas.height = 680;
            canvas.width = 448;
            canvas.horizontalLocation = 0;
            canvas.verticalLocation = 0;
            canvas.image = Window1.curr_project_images_path + "\\default_canvas_bg.png";
            // The canvas item takes no mouse hits, so the user cannot click or drag it directly;
            // selectCanvas selects it instead.
            canvas.getCanvasItem().IsHitTestVisible = false;

            addItemToCanvas(canvas.getCanvasItem());

            //Select it
            canvas.getCanvasItem().IsSelected = true;

            keyboardZone.verticalLocation = 0;
            keyboardZone.horizontalLocation = 0;
        }

        public void selectCanvas() 
        {
            
            DeselectAll();
            canvas.getCanvasItem().IsSelected = true;

            System.Windows.Input.Keyboard.Focus(MyPropertyGrid.tabControl);
        }

        public LCTCanvas getCanvas()
        {
            return canvas;
        }

        public KeyboardZone getKeyboardZone()
        {
            return keyboardZone;
        }

        public void setKeyboardZone(KeyboardZone kbZone)
        {
            // A null zone is ignored and the current one stays. Otherwise the old zone's item is
            // removed and the new one is added, whatever isKeyboardZonePresent holds.
            if (kbZone == null)
                return;
            Children.Remove(keyboardZone.getCanvasItem());
            keyboardZone = kbZone;
            addItemToCanvas(keyboardZone.getCanvasItem());
        }

        public int numOfFocusedInputs()
        {
            // The cast is safe because the filter admits only items whose type is Input.
            return Children.OfType<CanvasItem>().Where(item => item.lctObject.type == LCTType.Input && ((LCTInput)item.lctObject).isFocused == true).Count();
        }

        public LCTInput getFocusedInput()
        {
            IEnumerable<CanvasItem> inputs = Children.OfType<CanvasItem>().Where(item => item.lctObject.type == LCTType.Input && ((LCTInput)item.lctObject).isFocused == true);

            // Returns null unless exactly one input is focused: with none, and also with two or
            // more.
            if (inputs.Count() != 1)
                return null;
            return (LCTInput) inputs.First().lctObject;
        }
    }
}
