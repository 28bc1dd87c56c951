/*
 * Wraps a single string in a settable property, with no other behavior.
 */
namespace DiagramDesigner
{
    class ComboBoxItemString
    {
        public string ValueString { get; set; }
    }
}
