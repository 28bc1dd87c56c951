/*
 * Shows a keyboard zone's workspace full-size in the tab's scroll viewer for editing, and hands it
 * back afterwards. setKeyboards detaches the workspace from the zone, sizes it from the zone's
 * canvas item and makes its items clickable; unsetKeyboards empties the viewer so the zone can
 * take the workspace back.
 */
using System.Windows;
using System.Windows.Media;

/*
* 
* Keyboards edit pane
* 
*/

namespace DiagramDesigner
{
    class KeyboardEditor : LCTTab
    {
        public WorkTab workTab;
        public LCTWorkSpace workspace;

        public KeyboardEditor(WorkTab tab) {
            this.workTab = tab;
            // The editor works on the same workspace object the zone holds, so edits made here are
            // what the zone later saves into its keyboards.
            setWorkspace(workTab.workspace.keyboardZone.getZone());

        }
        public LCTWorkSpace getZone() {
            return this.workspace;
        }

        public void setWorkspace(LCTWorkSpace canvas) {
            this.workspace = canvas;
            this.workspace.isKeyboardCanvas = true;
        }

        public void setKeyboards() {
            // This must come first, because the workspace is still a child of the zone's grid and
            // a WPF element can have only one parent at a time.
            this.workTab.workspace.keyboardZone.unsetZone();

            this.scrollViewer.Content = this.workspace;
            this.scrollViewer.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
            this.scrollViewer.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            this.workspace.Background = Brushes.DarkGray;
            
            this.workspace.Width = this.workTab.workspace.keyboardZone.getCanvasItem().width;
            this.workspace.Height = this.workTab.workspace.keyboardZone.getCanvasItem().height;
            this.workspace.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            this.workspace.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            this.workspace.AllowDrop = true;
            
            // Reverses KeyboardZone.setZone, which turns hit testing off for these items.
            foreach (CanvasItem c in this.workspace.Children) {
                c.IsHitTestVisible = true;
            }
        }

        public void unsetKeyboards() {

            scrollViewer.Content = null;
            this.workspace.Background = Brushes.Transparent;
        }
    }
}
