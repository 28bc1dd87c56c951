namespace DiagramDesigner
{
    public enum LCTType { Canvas, Label, Image, Button, Input, keyboardZone, Keyboard }

    public enum RenderMode { Color, Image }

    /// <summary>
    /// ShowAll shows an input's text; HideAll shows hiddenChar in place of each character.
    /// </summary>
    public enum VisibilityMode { ShowAll, HideAll }

    /// <summary>
    /// Static: a gd font compiled into the terminal; Dynamic: a .bin font loaded from the dynamic fonts path.
    /// </summary>
    public enum FontType { Static, Dynamic }

    public enum ButtonStatus { Released, Pressed, Disabled }

    public enum ButtonType { Function, Data }

    public enum ButtonFunction { BackSpace, Cancel, Enter, Clear, F1, F2, F3, Shift }

    public enum InputState { Normal, Focused }

    public enum InputDisplayMode { Default }

    /// <summary>
    /// What one undo step holds: items just added, items about to be removed, or changed properties.
    /// </summary>
    public enum SaveType { Add, Remove, Change }
}
