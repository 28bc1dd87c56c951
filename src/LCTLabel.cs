/*
 * Label object: a new label starts with Label type in image mode, while the copy constructor takes
 * both from the object it copies. Clone adds nothing beyond the base copy.
 */
using DiagramDesigner;
using System.Xml.Serialization;

namespace DiagramDesigner
{
    public class LCTLabel : LCTObject
    {
        public LCTLabel() : base()
        {
            renderMode = RenderMode.Image;
            this.type = LCTType.Label;
        }

        public LCTLabel(LCTObject obj) : base(obj) { }

        public override LCTObject Clone()
        {
            LCTLabel new_label = new LCTLabel(base.Clone());
            return CopyTo(new_label);
        }

        protected LCTLabel CopyTo(LCTLabel target)
        {
            return target;
        }
    }
}
