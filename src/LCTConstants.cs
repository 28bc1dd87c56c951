/*
 * Holds shared static values: a settable image path and the PNG extension.
 */
namespace DiagramDesigner
{
    public class LCTConstants
    {
        public static string imagePath = "";
        public const string png = ".png";
    }
}
