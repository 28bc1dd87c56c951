/*
 * Stores the keyboards of a keyboard-zone image and shows one of them at a time on a shared
 * workspace. Selecting a keyboard first writes the workspace's current items back into the
 * outgoing keyboard, then clears the workspace and fills it with the incoming keyboard's buttons.
 * setZone(LCTWorkSpace) must supply the workspace before any selecting, saving or attaching
 * happens. setZone() and unsetZone() attach the workspace to the zone's grid and detach it, and
 * attaching also makes its items unclickable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;


namespace DiagramDesigner
{
    public class KeyboardZone : LCTImage
    {

        public LCTKeyboard _selectedKeyboard;
        public List<LCTKeyboard> keyboards = new List<LCTKeyboard>();
        /*
         * 
         * initialize keyboard zone
         * 
         */
        private void initializeZone()
        {
            this.type = LCTType.keyboardZone;
            // The zone starts as a 300 by 300 square, with its background picture stretched to
            // fill it.
            this.canvasItem.height = 300;
            this.canvasItem.width = 300;
            this.getCanvasItem().lctObject.image = Window1.curr_project_images_path + @"\" + "kbzone.png";
            this.canvasItem.bgImage.Stretch = Stretch.Fill;
        }

        public KeyboardZone()
        {
            initializeZone();
        }

        private LCTWorkSpace zone;
        /*
         * 
         * Returns the keyboard zone object
         * 
         */
        public LCTWorkSpace getZone()
        {
            return zone;
        }

        /// <summary>
        /// Names the new keyboard with the smallest positive integer not yet used as a name: with
        /// keyboards "1" and "3", count 1 is taken and count 2 is free, which gives "2". Each pass
        /// rescans the whole list.
        /// </summary>
        public void addKeyboard()
        {
            LCTKeyboard kb = new LCTKeyboard();
            int count = 0;
            bool loop = true;

            while (loop)
            {
                count += 1;
                loop = false;

                foreach (LCTKeyboard m in keyboards) {

                    if (m.name == count.ToString())
                    {
                        loop = true;
                    }
                }
            }

            
            kb.name = count.ToString();
            this.keyboards.Add(kb);
            MyPropertyGrid.setKeyboardstoComboBox(this);
        }

        public LCTKeyboard selectedKeyboard {

            get { return _selectedKeyboard; }

            set 
            {
                // Matching is by name, so the stored instance from keyboards is selected rather
                // than value itself; a name that is not in the list changes nothing.
                if (value == null)
                {
                    this.setSelectedKeyboard(null);
                    return;
                }

                foreach (LCTKeyboard k in this.keyboards)
                {
                    if (k.name == value.name)
                    {
                        this.setSelectedKeyboard(k);
                        return;
                    }
                }
            }
        }

        private void setSelectedKeyboard(LCTKeyboard kb)
        {
            if (this.selectedKeyboard != null)
            {
                this.saveSelectedKeyboard();

                // Re-selecting the current keyboard stops right after the save and leaves the
                // workspace as it is.
                if (kb != null && kb.name == this.selectedKeyboard.name)
                    return;

                this.selectedKeyboard.isSelected = false;
                this._selectedKeyboard = null;

            }

            if (kb != null)
            {
                this._selectedKeyboard = kb;
                kb.isSelected = true;
                // The workspace only ever holds the selected keyboard's items, so it is emptied
                // before the new buttons are loaded.
                zone.Children.Clear();
                foreach (LCTButton b in kb.buttons)
                {
                    zone.addItemToCanvas(b.getCanvasItem());
                    b.getCanvasItem().IsSelected = false;
                }
                 
            }
        }

        public void saveSelectedKeyboard() {
            if (this.selectedKeyboard == null) {
                return;
            }

            this.selectedKeyboard.buttons.Clear();
            foreach (CanvasItem c in zone.Children) {
                // Every workspace child is cast to LCTButton, and the cast throws for any other
                // kind. Buttons deleted on the canvas drop out of the set here.
                this.selectedKeyboard.buttons.Add((LCTButton)c.lctObject);
            }

        }
        /*
         * 
         * removes the zone from the canvas item
         * 
         */
        public void unsetZone()
        {
            // Pins the size the workspace was laid out at, so it keeps those dimensions after it
            // leaves the grid.
            zone.Height = zone.ActualHeight;
            zone.Width = zone.ActualWidth;

            this.canvasItem.grid.Children.Remove(zone);
        }

        public void setZone() {
            // Guards against adding the workspace twice, which WPF rejects.
            if (!this.canvasItem.grid.Children.Contains(zone))
                this.canvasItem.grid.Children.Add(zone);


            zone.AllowDrop = false;
            
            foreach (CanvasItem c in zone.Children)
                c.IsHitTestVisible = false;
            
        }

       

        public void setZone(LCTWorkSpace newZone) {
            this.zone = newZone;
        }

        

        public void removeSelectedKeyboard() {
            if (selectedKeyboard == null)
                return;

            this.keyboards.Remove(selectedKeyboard);
            // Goes through the setter with null, which saves the workspace into the keyboard that
            // was just removed and clears that keyboard's isSelected flag.
            this.selectedKeyboard = null;
            
        }

        public static HashSet<string> checkKeyboardsInZone(CanvasItem item)
        {
            double vl = item.verticalLocation;
            double hl = item.horizontalLocation;
            // Button locations are relative to the zone, so both are shifted by the zone's origin.
            // For example, a zone at left 10 with width 300 has its right edge at 310, and a
            // button at 250 with width 80 ends at 340 and flags its keyboard. Only the bottom and
            // right edges are tested.
            double zoneBottom = vl + item.height;
            double zoneRight = hl + item.width;

            HashSet<string> kbs = new HashSet<string>();

            foreach (LCTKeyboard kb in ((KeyboardZone)item.lctObject).keyboards)
            {
                foreach (LCTButton button in kb.buttons)
                {
                    double buttonTop = vl + button.verticalLocation;
                    double buttonLeft = hl + button.horizontalLocation;
                    double buttonBottom = buttonTop + button.height;
                    double buttonRight = buttonLeft + button.width;

                    if (zoneBottom < buttonBottom || zoneRight < buttonRight)
                    {
                        if (!kbs.Contains(kb.name))
                            kbs.Add(kb.name);
                    }

                }
            }
            return kbs;
        }
    }
}
