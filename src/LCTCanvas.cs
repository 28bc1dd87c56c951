/*
 * An image object tagged as the canvas type, with everything else from LCTImage.
 */
using System.Windows;

namespace DiagramDesigner
{
    public class LCTCanvas : LCTImage
    {
        public LCTCanvas() {
            this.type = LCTType.Canvas;
        }
    }
}
