/*
 * A named set of buttons with selection and shift flags, kept by KeyboardZone.
 */
using System.Collections.Generic;
using System.Windows;

namespace DiagramDesigner
{
    public class LCTKeyboard : LCTObject
    {
        public string name { get; set; }
        public bool isSelected = false;
        public bool hasShift = false;
        public HashSet<LCTButton> buttons = new HashSet<LCTButton>();
    }
}
