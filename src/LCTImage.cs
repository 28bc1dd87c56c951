/*
 * Base for picture-based objects: new ones render as images with an empty text label, and a helper
 * checks a bitmap file for transparency.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace DiagramDesigner
{
    public class LCTImage : LCTObject
    {
        public LCTImage() {
            this.type = LCTType.Image;

            this.renderMode = RenderMode.Image;
    
            this.canvasItem.textLabel.Text = "";
            
        }

        /// <summary>
        /// Sets neither type nor render mode, so whatever base(obj) leaves stays in place.
        /// </summary>
        public LCTImage(LCTObject obj)
            : base(obj)
        {
        }

        public override LCTObject Clone()
        {
            var o = new LCTImage(base.Clone());
            return CopyTo(o);
        }

        protected LCTImage CopyTo(LCTImage target)
        {
            return target;
        }

        /// <summary>
        /// Scans rows from top to bottom and returns true at the first pixel whose alpha is below
        /// 255, so a fully opaque image is read pixel by pixel to the end.
        /// </summary>
        public static bool isImageTransparent(String path) {
            using (var image = new System.Drawing.Bitmap(path))
            {
                for (var i = 0; i < image.Height; i++)
                {
                    for (var j = 0; j < image.Width; j++)
                    {
                        if (image.GetPixel(j, i).A != 255)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
            
        }
    }
}
