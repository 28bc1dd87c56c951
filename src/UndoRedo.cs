/*
 * Records undo steps for one canvas and replays them. The canvas calls saveBefore to open a step
 * from its current selection, and for a Change step it calls saveAfter once the properties are
 * set. undo and redo move whole steps between two stacks and replay each one through apply, which
 * adds, removes or sets properties on the same CanvasItem objects that were recorded. Property
 * values are read and written by reflection on each item's lctObject, so every name passed in must
 * be a public property of that object's type.
 */
using System.Collections.Generic;
using System.Linq;

namespace DiagramDesigner
{
    /// <summary>
    /// One item of an undo step, with the values of the step's properties before and after it.
    /// </summary>
    public class ItemSave
    {
        public CanvasItem item;
        /// <summary>
        /// Both maps are keyed by property name: saveBefore fills before, saveAfter fills after,
        /// and apply writes back whichever side the direction calls for.
        /// </summary>
        public Dictionary<string, object> before = new Dictionary<string, object>();
        public Dictionary<string, object> after = new Dictionary<string, object>();

        public ItemSave(CanvasItem item)
        {
            this.item = item;
        }
    }

    /// <summary>
    /// The undo and redo history of one canvas. A step is taken of the selected items: Add just after
    /// they were added, Remove just before they are removed, Change before and after a property change.
    /// </summary>
    public class UndoRedo
    {
        private DesignerCanvas canvas;
        private Stack<CanvasSave> undoSteps = new Stack<CanvasSave>();
        private Stack<CanvasSave> redoSteps = new Stack<CanvasSave>();

        public UndoRedo(DesignerCanvas canvas)
        {
            this.canvas = canvas;
        }

        public void saveBefore(SaveType type, string[] properties)
        {
            CanvasSave step = new CanvasSave() { type = type };
            // The canvas item itself is never part of a step, so a selection that holds only it
            // records nothing.
            foreach (CanvasItem item in canvas.SelectedItems.Where(i => i.lctObject.type != LCTType.Canvas))
            {
                ItemSave itemSave = new ItemSave(item);
                if (properties != null)
                    foreach (string property in properties)
                        itemSave.before[property] = getValue(item, property);
                step.items.Add(itemSave);
            }
            // An empty step is dropped without clearing the redo stack, so an action on no items
            // keeps redo available.
            if (step.items.Count == 0)
                return;
            undoSteps.Push(step);
            // Any newly recorded step makes the undone steps unreachable.
            redoSteps.Clear();
        }

        /// <summary>
        /// Completes the Change step that saveBefore began.
        /// </summary>
        public void saveAfter(string[] properties)
        {
            // Only the top step is completed, so saveAfter must follow its saveBefore with no
            // other step pushed in between; if the top step is not a Change step, nothing is
            // recorded.
            if (undoSteps.Count == 0 || undoSteps.Peek().type != SaveType.Change)
                return;
            foreach (ItemSave itemSave in undoSteps.Peek().items)
                foreach (string property in properties)
                    itemSave.after[property] = getValue(itemSave.item, property);
        }

        public void undo()
        {
            // A Remove step whose items all stayed (the removal was refused) has nothing to undo.
            while (undoSteps.Count > 0 && undoSteps.Peek().type == SaveType.Remove && undoSteps.Peek().items.All(i => canvas.Children.Contains(i.item)))
                undoSteps.Pop();
            if (undoSteps.Count == 0)
                return;
            CanvasSave step = undoSteps.Pop();
            apply(step, true);
            redoSteps.Push(step);
        }

        public void redo()
        {
            if (redoSteps.Count == 0)
                return;
            CanvasSave step = redoSteps.Pop();
            apply(step, false);
            undoSteps.Push(step);
        }

        private void apply(CanvasSave step, bool undoing)
        {
            // Deselecting first leaves selected only the items that add puts back; after a Change
            // step or a removal, nothing is selected.
            canvas.DeselectAll();
            foreach (ItemSave itemSave in step.items)
            {
                if (step.type == SaveType.Change)
                {
                    foreach (KeyValuePair<string, object> value in (undoing ? itemSave.before : itemSave.after))
                        itemSave.item.lctObject.GetType().GetProperty(value.Key).SetValue(itemSave.item.lctObject, value.Value, null);
                }
                else if ((step.type == SaveType.Add) == undoing)
                    remove(itemSave.item);
                else
                    add(itemSave.item);
            }
            canvas.changed = true;
        }

        private void add(CanvasItem item)
        {
            // Skipping items that are already present keeps a child from being added twice.
            if (canvas.Children.Contains(item))
                return;
            // A workspace's keyboard zone is not re-added as a child; only the workspace's flag
            // for it is set.
            if (item.lctObject.type == LCTType.keyboardZone && canvas is LCTWorkSpace)
                ((LCTWorkSpace)canvas).isKeyboardZonePresent = true;
            else
                canvas.addItemToCanvas(item);
            item.IsSelected = true;
        }

        private void remove(CanvasItem item)
        {
            if (item.lctObject.type == LCTType.keyboardZone && canvas is LCTWorkSpace)
                ((LCTWorkSpace)canvas).isKeyboardZonePresent = false;
            else
                canvas.Children.Remove(item);
            item.IsSelected = false;
        }

        private static object getValue(CanvasItem item, string property)
        {
            return item.lctObject.GetType().GetProperty(property).GetValue(item.lctObject, null);
        }
    }
}
