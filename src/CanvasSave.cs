/*
 * Holds a save kind plus a list of item records, which starts empty.
 */
using System.Collections.Generic;

namespace DiagramDesigner
{
    public class CanvasSave
    {
        public SaveType type;
        public List<ItemSave> items = new List<ItemSave>();

        public CanvasSave()
        {
        }
    }
}
