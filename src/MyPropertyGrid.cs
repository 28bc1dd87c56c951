using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace DiagramDesigner
{
    /// <summary>
    /// The property panel: a Windows Forms PropertyGrid showing the lctObjects of the current canvas's
    /// selected items, edited through their own setters. Its statics are the main window's parts that
    /// the canvases reach: the layout tabs, the keyboards ComboBox and a font manager kept for look-ups.
    /// </summary>
    public class MyPropertyGrid : WindowsFormsHost
    {
        public static TabControl tabControl;
        public static FontManager font_manager;
        public static ComboBox keyboards;

        private static System.Windows.Forms.PropertyGrid grid;

        public MyPropertyGrid()
        {
            grid = new System.Windows.Forms.PropertyGrid();
            grid.PropertyValueChanged += (sender, e) =>
            {
                // A new font or line break is shown as when the item was added.
                DesignerCanvas canvas = Window1.getCurrentCanvas();
                if (canvas != null)
                    foreach (CanvasItem item in canvas.SelectedItems)
                        canvas.showTextSettings(item);
                Window1.tabChanged();
            };
            Child = grid;
        }

        /// <summary>
        /// Shows the selection of the current canvas; does nothing while there is no tab.
        /// </summary>
        public static void setPropertGridToSelected()
        {
            DesignerCanvas canvas = Window1.getCurrentCanvas();
            if (grid == null || canvas == null)
                return;
            grid.SelectedObjects = canvas.SelectedItems.Select(item => item.lctObject).ToArray();
        }

        public static void unsetGrid()
        {
            if (grid != null)
                grid.SelectedObjects = new object[0];
        }

        /// <summary>
        /// Fills the ComboBox with the zone's keyboards and selects the zone's selected keyboard.
        /// </summary>
        public static void setKeyboardstoComboBox(KeyboardZone zone)
        {
            keyboards.Items.Clear();
            if (zone == null)
                return;
            foreach (LCTKeyboard keyboard in zone.keyboards)
                keyboards.Items.Add(keyboard);
            keyboards.SelectedItem = zone.selectedKeyboard;
        }

        /// <summary>
        /// Selects the keyboard in the ComboBox, whose selection sets it on the zone.
        /// </summary>
        public static void setComboBoxKeyboardToKeyboardZone(LCTKeyboard kb)
        {
            keyboards.SelectedItem = kb;
        }

        /// <summary>
        /// Shows the current layout's keyboard zone again: its keyboards, with their names as they are
        /// now, and its selected keyboard.
        /// </summary>
        public static void setKeyboardZoneProperties()
        {
            WorkTab tab = Window1.getCurrentWorkTab();
            setKeyboardstoComboBox(tab == null ? null : tab.workspace.keyboardZone);
            setPropertGridToSelected();
        }
    }
}
