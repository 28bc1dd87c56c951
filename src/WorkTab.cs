using System.Linq;
using System.Windows.Media;

namespace DiagramDesigner
{
    /// <summary>
    /// The tab of one layout: its workspace in the tab's scroll viewer, and the editor of the
    /// workspace's keyboard zone.
    /// </summary>
    class WorkTab : LCTTab
    {
        public LCTWorkSpace workspace;
        public KeyboardEditor keyboardEditor;

        /// <summary>
        /// The header is the layout's name. A layout read from a project file brings its background
        /// canvas, items and keyboard zone; a new layout starts with the workspace's own.
        /// </summary>
        public WorkTab(string name, LCTLayout layout = null)
        {
            Header = name;
            workspace = new LCTWorkSpace();
            workspace.AllowDrop = true;
            // Without a background the canvas gets no mouse or drop events.
            workspace.Background = Brushes.LightGray;
            scrollViewer.Content = workspace;

            if (layout != null)
            {
                workspace.Children.Remove(workspace.canvas.getCanvasItem());
                workspace.canvas = layout.canvas;
                workspace.addItemToCanvas(layout.canvas.getCanvasItem());
                workspace.canvas.getCanvasItem().IsHitTestVisible = false;
                foreach (LCTObject item in layout.items)
                    workspace.addItemToCanvas(item.getCanvasItem());
                workspace.keyboardZone = layout.keyboardZone;
                workspace.isKeyboardZonePresent = layout.isKeyboardZonePresent;
            }

            workspace.keyboardZone.setZone(new LCTWorkSpace());
            keyboardEditor = new KeyboardEditor(this);

            if (layout != null)
            {
                KeyboardZone zone = workspace.keyboardZone;
                zone.selectedKeyboard = zone.keyboards.FirstOrDefault(k => k.isSelected) ?? zone.keyboards.FirstOrDefault();
            }
            // Shown in the zone once its selected keyboard's buttons are on the zone's canvas.
            workspace.keyboardZone.setZone();
        }

        /// <summary>
        /// The project's layout named as this tab's header, without the mark of a change, or null.
        /// </summary>
        public LCTLayout getLayoutFromWorkTab()
        {
            if (Window1.curr_project == null)
                return null;
            string name = ((string)Header).TrimEnd('*');
            return Window1.curr_project.layouts.FirstOrDefault(l => l.Name == name);
        }
    }
}
