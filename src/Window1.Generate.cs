/*
 * Turns the layouts marked for generation into one C source file. Generate_Click copies each
 * chosen tab into its layout. checkLayout and checkDynamicFonts then collect every problem into
 * one message, sharing a dictionary of fonts and an ImagesTable that gather the characters and
 * image files the layouts use. Only if no error was found does generateSource write the file,
 * reading back those same fonts and images. The output holds the struct definitions below, one
 * byte array per image, one declaration per font, and for each layout an object array, an array
 * for each keyboard and an lct_layout record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace DiagramDesigner
{
    /// <summary>
    /// File > Generate: the layouts chosen in GenerateDialog are checked, then written as one C source
    /// file for the terminal.
    /// </summary>
    public partial class Window1
    {
        /// <summary>
        /// These C declarations are written verbatim into every generated file; the field order of
        /// lct_object must match the order in which writeObjects writes each initializer.
        /// </summary>
        private const string objectTypes = @"
typedef struct {
    const unsigned char *image;     /* NULL: drawn from the colours */
    unsigned int image_size;
    int image_transparent;
    unsigned int bg_color, text_color, frame_color;   /* 0xAARRGGBB */
    int frame_width;
} lct_look;

typedef struct {
    const char *name;
    int type;                       /* LCT_CANVAS ... LCT_KEYBOARD */
    int x, y, width, height;
    lct_look look;
    const char *text;
    int text_size;
    int text_width;                 /* labels: the text's width in its font */
    int line_break;
    const void *font;               /* a gd font, or the path of a dynamic font; NULL: none */
    int font_dynamic;
    int button_type, button_function;
    char button_data;
    lct_look button_states[3];      /* released, pressed, disabled */
    int visibility;                 /* inputs: 0 shows the text, 1 shows hidden_char for each character */
    const char *hidden_char;
} lct_object;

typedef struct {
    const char *name;
    const lct_object *objects;
    int count;
    const lct_object *focused_input;    /* NULL: none */
} lct_layout;
";

        private void Generate_Click(object sender, RoutedEventArgs e)
        {
            if (curr_project == null)
            {
                MessageBox.Show("Please create or open a project first");
                return;
            }
            GenerateDialog dialog = new GenerateDialog() { Owner = this };
            // ShowDialog returns a nullable bool, so both a closed dialog (null) and Cancel
            // (false) end here.
            if (dialog.ShowDialog() != true)
                return;

            List<WorkTab> tabs = new List<WorkTab>();
            foreach (WorkTab tab in layoutTabs.Items.OfType<WorkTab>())
            {
                LCTLayout layout = tab.getLayoutFromWorkTab();
                if (layout != null && layout.toGenerate)
                {
                    // Each chosen tab is copied into its layout before any check, because the
                    // checks and most of generateSource read the layout rather than the tab.
                    copyTabToLayout(tab);
                    tabs.Add(tab);
                }
            }

            StringBuilder errors = new StringBuilder();
            HashSet<string> missingTables = new HashSet<string>();
            Dictionary<string, Font> fonts = new Dictionary<string, Font>();
            ImagesTable images = new ImagesTable();
            foreach (WorkTab tab in tabs)
                checkLayout(tab.getLayoutFromWorkTab(), errors, fonts, missingTables, images);
            // Dynamic fonts are checked only after every layout passes, because this check may
            // open a FreqMapDialog for each font that has no map.
            if (errors.Length == 0)
                checkDynamicFonts(fonts.Values, errors);
            // Any error at all means nothing is written, so no file is produced from layouts that
            // failed a check.
            if (errors.Length > 0)
            {
                MessageBox.Show("Nothing was generated:\n" + errors);
                return;
            }

            // The file is named after the dialog's model, so a model named X writes X.c in the
            // chosen folder and overwrites any file of that name.
            string file = Path.Combine(dialog.Path, dialog.model + ".c");
            File.WriteAllText(file, generateSource(tabs, fonts, images, dialog.dynamicFontsPath));
            string report = "Generated " + file;
            // A missing size table is only reported, not treated as an error; the fit check was
            // skipped for texts in that font.
            if (missingTables.Count > 0)
                report += "\nNo gd size table in " + gd_sizes_dir + " for " + string.Join(", ", missingTables) + ": their texts were not measured.";
            MessageBox.Show(report);
        }

        /// <summary>
        /// The items of a layout and the buttons of its keyboards.
        /// </summary>
        private static IEnumerable<LCTObject> layoutObjects(LCTLayout layout)
        {
            // The canvas comes first and keyboard buttons come last; keyboard buttons are checked
            // through this list but written in arrays of their own.
            IEnumerable<LCTObject> objects = new LCTObject[] { layout.canvas }.Concat(layout.items);
            if (layout.isKeyboardZonePresent)
                objects = objects.Concat(layout.keyboardZone.keyboards.SelectMany(keyboard => keyboard.buttons));
            return objects;
        }

        /// <summary>
        /// The font an item is written with, one for each name, size and kind; null for an item without one.
        /// </summary>
        private static Font fontOf(LCTObject item, Dictionary<string, Font> fonts)
        {
            if (string.IsNullOrEmpty(item.font))
                return null;
            // When the project does not enable dynamic fonts, every font is treated as static,
            // whatever the item asks for.
            FontType type = curr_project.enableDynamicFonts ? item.fontType : FontType.Static;
            Font font = new Font(curr_project.Name, item.font, (int)item.textSize, type, new List<int>());
            // Keying on name and kind makes items with the same font share one Font object. The
            // characters each item adds therefore accumulate on it, and writeObjects later finds
            // the same object.
            string key = font.full_name + type;
            if (!fonts.ContainsKey(key))
                fonts[key] = font;
            return fonts[key];
        }

        private static void checkLayout(LCTLayout layout, StringBuilder errors, Dictionary<string, Font> fonts, HashSet<string> missingTables, ImagesTable images)
        {
            string name = "Layout " + layout.Name + ": ";
            if (layout.flavor != LCTLayout.LayoutFlavor.Custom)
            {
                Enforce enforce = new Enforce(layout.flavor);
                if (!enforce.areFunctionButtonsValid(layout))
                    errors.AppendLine(name + "its function buttons are not those its flavor " + layout.flavor + " needs");
                if (!enforce.checkSecureIndicatorPresent(layout))
                    errors.AppendLine(name + "the secure indicator image image_0 is missing");
            }
            foreach (LCTObject item in layout.items.Where(item => item.overLapping))
                errors.AppendLine(name + item.name + " overlaps another item or leaves the canvas");
            if (layout.isKeyboardZonePresent)
                foreach (string keyboard in KeyboardZone.checkKeyboardsInZone(layout.keyboardZone.getCanvasItem()))
                    errors.AppendLine(name + "keyboard " + keyboard + " has a button outside the keyboard zone");

            foreach (LCTObject item in layoutObjects(layout))
            {
                // A found image is registered in images, which gives it the buffer name used when
                // the arrays are written; a missing image is an error.
                foreach (string image in imagesOf(item))
                {
                    if (File.Exists(image))
                        images.addImage(image);
                    else
                        errors.AppendLine(name + item.name + ": its image " + image + " is missing");
                }
                Font font = fontOf(item, fonts);
                // Items without a font, and non-input items with no text, are skipped; an input is
                // measured even when its text is empty.
                if (font == null || (item.type != LCTType.Input && string.IsNullOrEmpty(item.text)))
                    continue;
                // Every character of the text is added to the font, so a dynamic font ends up
                // carrying the characters of all its texts.
                font.addCharactersToFont(item.text.Select(c => (int)c).ToList());
                // The table is read once a font; an empty table is a missing one.
                font.generate_character_sizes();
                if (font.character_sizes.Count == 0)
                {
                    missingTables.Add("gdfont" + font.name.ToLower() + font.size + "prop_sizes.txt");
                    continue;
                }
                if (!font.string_fits_in_rectangle(null, item, item.text, (int)item.width, (int)item.height, (int)item.frameWidth, item.lineBreakFlag))
                    errors.AppendLine(name + "the text of " + item.name + " does not fit it in font " + item.font + " " + font.size);
            }
        }

        /// <summary>
        /// A dynamic font carries its texts' characters and the most frequent characters of its map,
        /// chosen in FreqMapDialog the first time; the font file must hold them all.
        /// </summary>
        private static void checkDynamicFonts(IEnumerable<Font> fonts, StringBuilder errors)
        {
            foreach (Font font in fonts.Where(f => f.type == FontType.Dynamic))
            {
                // The map is looked up by the font's full name. If none is kept, the dialog is
                // shown and the list is searched again, so closing the dialog without a choice
                // ends as an error.
                if (!SizedFreqMap.SizedFreqMapExists(curr_project.freqMapHashTable, font.full_name))
                    new FreqMapDialog(font.full_name).ShowDialog();
                SizedFreqMap map = SizedFreqMap.GetFreqMapByHash(curr_project.freqMapHashTable, font.full_name);
                if (map == null)
                {
                    errors.AppendLine("Font " + font.full_name + ": no frequency map was chosen");
                    continue;
                }
                font.addCharactersToFont(FreqMap.getFreqMapCharacters(map.map_file_name, map.used_size));
                // The texts and the map can supply the same character twice, so duplicates are
                // dropped and the codes sorted before they are written as the font's character
                // array.
                font.characters = font.characters.Distinct().OrderBy(c => c).ToList();
                int missing = font.areCharactersAvailableInFont(font.characters);
                // The returned number counts characters that the font file lacks; any non-zero
                // count is an error.
                if (missing > 0)
                    errors.AppendLine("Font " + font.full_name + ": " + missing + " of its characters are not in its font file");
            }
        }

        /// <summary>
        /// The images an item is drawn from: its own, and a button's three states.
        /// </summary>
        private static IEnumerable<string> imagesOf(LCTObject item)
        {
            // Only items drawn from images have any; a button in colour mode contributes none of
            // its state images either.
            if (item.renderMode != RenderMode.Image)
                return new string[0];
            LCTButton button = item as LCTButton;
            if (button != null)
                return new[] { item.image, button.released.image, button.pressed.image, button.disabled.image };
            return new[] { item.image };
        }

        private static string generateSource(List<WorkTab> tabs, Dictionary<string, Font> fonts, ImagesTable images, string dynamicFontsPath)
        {
            StringBuilder source = new StringBuilder();
            source.AppendLine("/*");
            source.AppendLine(" * Generated by the LCT designer.");
            source.AppendLine(" * Project: " + curr_project.Name);
            source.AppendLine(" * Version: " + curr_project.major_version + "." + curr_project.minor_version);
            source.AppendLine(" * Target: " + curr_project.Target);
            source.AppendLine(" */");
            source.AppendLine("#include <stddef.h>");
            source.AppendLine("#include \"gd.h\"");
            source.AppendLine();
            // One define is written per LCTType, valued by its position in the enum: LCT_CANVAS is
            // 0, LCT_KEYBOARDZONE is 5 and LCT_KEYBOARD is 6, so the C side depends on the enum's
            // order.
            foreach (LCTType type in Enum.GetValues(typeof(LCTType)))
                source.AppendLine("#define LCT_" + type.ToString().ToUpper() + " " + (int)type);
            source.AppendLine(objectTypes);

            // Each image once, by its buffer, with whether it is transparent.
            Dictionary<string, bool> transparent = new Dictionary<string, bool>();
            foreach (WorkTab tab in tabs)
                foreach (LCTObject item in layoutObjects(tab.getLayoutFromWorkTab()))
                    foreach (string image in imagesOf(item))
                    {
                        string buffer = images.getImageBuffer(image);
                        // An image used by several items is written once, keyed by the buffer name
                        // that images assigned to it.
                        if (transparent.ContainsKey(buffer))
                            continue;
                        // Transparency is recorded here so that look can read it for every item
                        // using this buffer; look finds an entry because it asks only for images
                        // that imagesOf yields, and all of those pass through this loop.
                        transparent[buffer] = LCTImage.isImageTransparent(image);
                        byte[] bytes = LCTObject.getImageBuffer(image);
                        source.AppendLine("/* " + Path.GetFileName(image) + (transparent[buffer] ? ", transparent" : "") + " */");
                        source.AppendLine("static const unsigned char " + buffer + "[" + bytes.Length + "] = {");
                        // Bytes are written sixteen per line: a 20-byte image gives one line of 16
                        // and one of 4, each ending in a comma, which C accepts after the last
                        // initializer.
                        for (int i = 0; i < bytes.Length; i += 16)
                            source.AppendLine("    " + string.Join(", ", bytes.Skip(i).Take(16).Select(b => "0x" + b.ToString("x2"))) + ",");
                        source.AppendLine("};");
                    }
            source.AppendLine();

            foreach (Font font in fonts.Values)
            {
                if (font.type == FontType.Dynamic)
                {
                    // A dynamic font becomes the path of its file under the dynamic fonts path
                    // given in the dialog, plus the sorted list of character codes it must hold.
                    source.AppendLine("#define " + fontName(font) + " " + cString(Path.Combine(dynamicFontsPath ?? "", font.dynamic_name)));
                    source.AppendLine("const unsigned short " + fontName(font) + "_characters[] = { " + string.Join(", ", font.characters) + " };");
                }
                else
                {
                    // Any leading '&' is removed for the extern declaration, while the define
                    // keeps func_name exactly as it is.
                    source.AppendLine("extern gdFont " + font.func_name.TrimStart('&') + ";");
                    source.AppendLine("#define " + font.const_name + " " + font.func_name);
                }
            }
            source.AppendLine();

            foreach (WorkTab tab in tabs)
            {
                LCTLayout layout = tab.getLayoutFromWorkTab();
                // Function buttons are renamed on the layout itself before its arrays are written.
                new Enforce(layout.flavor).renameFunctionButtonsInLayout(layout);
                string layoutName = identifier(layout.Name);
                // The layout's array holds the canvas at index 0 and its items after it; keyboard
                // buttons are not part of it.
                List<LCTObject> objects = new List<LCTObject>() { layout.canvas };
                objects.AddRange(layout.items);
                writeObjects(source, "layout_" + layoutName + "_objects", objects, fonts, images, transparent);
                if (layout.isKeyboardZonePresent)
                    foreach (LCTKeyboard keyboard in layout.keyboardZone.keyboards)
                        writeObjects(source, "layout_" + layoutName + "_keyboard_" + identifier(keyboard.name), keyboard.buttons.Cast<LCTObject>().ToList(), fonts, images, transparent);
                // The index refers to that array, so the item at position 2 of layout.items is
                // element 3; when the focused input is not found there, the result is -1 and NULL
                // is written.
                int focused = objects.IndexOf(tab.workspace.getFocusedInput());
                source.AppendLine("const lct_layout layout_" + layoutName + " = { " + cString(layout.Name) + ", layout_" + layoutName + "_objects, " + objects.Count + ", "
                    + (focused < 0 ? "NULL" : "&layout_" + layoutName + "_objects[" + focused + "]") + " };");
                source.AppendLine();
            }
            return source.ToString();
        }

        /// <summary>
        /// A font's name in the C file: a dynamic font's is marked, so a font used both ways has two.
        /// </summary>
        private static string fontName(Font font)
        {
            return font.const_name + (font.type == FontType.Dynamic ? "_DYNAMIC" : "");
        }

        private static void writeObjects(StringBuilder source, string array, List<LCTObject> objects, Dictionary<string, Font> fonts, ImagesTable images, Dictionary<string, bool> transparent)
        {
            // Standard C has no zero-length arrays, so an empty list still declares one element
            // and fills it with zeros below.
            source.AppendLine("const lct_object " + array + "[" + Math.Max(objects.Count, 1) + "] = {");
            foreach (LCTObject item in objects)
            {
                Font font = fontOf(item, fonts);
                string fontValue = font == null ? "NULL" : fontName(font);
                // This is the text's width as the font measures it within the item's rectangle,
                // frame and line-break setting; an item without a font gets 0.
                int textWidth = font == null ? 0 : font.Get_label_text_length_for_rectangle(null, item, item.text, (int)item.width, (int)item.height, (int)item.frameWidth, item.lineBreakFlag);
                LCTButton button = item as LCTButton;
                LCTInput input = item as LCTInput;
                source.AppendLine("    { " + cString(item.name) + ", LCT_" + item.type.ToString().ToUpper() + ", "
                    + (int)item.horizontalLocation + ", " + (int)item.verticalLocation + ", " + (int)item.width + ", " + (int)item.height + ",");
                // An item's own image is used only in image mode; in colour mode look writes NULL
                // and only the colours.
                source.AppendLine("      " + look(item.renderMode == RenderMode.Image ? item.image : null, item.bgColor, item.textColor, item.frameColor, item.frameWidth, images, transparent) + ",");
                source.AppendLine("      " + cString(item.text) + ", " + (int)item.textSize + ", " + textWidth + ", " + (item.lineBreakFlag ? 1 : 0) + ", "
                    + fontValue + ", " + (font != null && font.type == FontType.Dynamic ? 1 : 0) + ",");
                if (button != null)
                {
                    string[] states = new[] { button.released, button.pressed, button.disabled }
                        .Select(state => look(button.renderMode == RenderMode.Image ? state.image : null, state.bgColor, state.textColor, state.frameColor, state.frameWidth, images, transparent)).ToArray();
                    // Type, function and data are written as integers, so a data character 'A' is
                    // written as 65.
                    source.AppendLine("      " + (int)button.buttonType + ", " + (int)button.function + ", " + (int)button.data + ", { " + string.Join(", ", states) + " },");
                }
                else
                    source.AppendLine("      0, 0, 0, { { 0 } },");
                source.AppendLine("      " + (input == null ? "0, NULL" : (int)input.visibility + ", " + cString(input.hiddenChar)) + " },");
            }
            if (objects.Count == 0)
                source.AppendLine("    { 0 }");
            source.AppendLine("};");
        }

        private static string look(string image, string bgColor, string textColor, string frameColor, double frameWidth, ImagesTable images, Dictionary<string, bool> transparent)
        {
            string buffer = image == null ? null : images.getImageBuffer(image);
            // A missing buffer writes NULL and a size of zero; otherwise sizeof on the byte array
            // gives the size, and the transparency comes from the dictionary that generateSource
            // filled.
            return "{ " + (buffer == null ? "NULL, 0, 0" : buffer + ", sizeof(" + buffer + "), " + (transparent[buffer] ? 1 : 0)) + ", "
                + color(bgColor) + ", " + color(textColor) + ", " + color(frameColor) + ", " + (int)frameWidth + " }";
        }

        /// <summary>
        /// "#AARRGGBB" as 0xAARRGGBB.
        /// </summary>
        private static string color(string value)
        {
            // The leading '#' is removed, so #FF102030 becomes 0xFF102030; an empty or null colour
            // becomes all zeros.
            return string.IsNullOrEmpty(value) ? "0x00000000" : "0x" + value.TrimStart('#');
        }

        private static string identifier(string name)
        {
            // Every character other than an ASCII letter or digit becomes an underscore, so "Main
            // menu-2" becomes Main_menu_2.
            return new string(name.Select(c => char.IsLetterOrDigit(c) && c < 128 ? c : '_').ToArray());
        }

        /// <summary>
        /// A C string literal of the text in UTF-8, other than printable ASCII written as octal escapes.
        /// </summary>
        private static string cString(string text)
        {
            // A null text becomes the C NULL pointer rather than an empty string.
            if (text == null)
                return "NULL";
            StringBuilder literal = new StringBuilder("\"");
            // The text is escaped byte by byte in its UTF-8 form, so é (bytes 0xC3 0xA9) is
            // written as \303\251.
            foreach (byte b in Encoding.UTF8.GetBytes(text))
            {
                // Quote and backslash get a backslash. Other bytes outside printable ASCII become
                // three-digit octal escapes, because a C octal escape ends after three digits,
                // while a hex escape would absorb a following letter such as 'a'. A newline, for
                // example, becomes \012.
                if (b == '"' || b == '\\')
                    literal.Append('\\').Append((char)b);
                else if (b < 32 || b > 126)
                    literal.Append('\\').Append(Convert.ToString(b, 8).PadLeft(3, '0'));
                else
                    literal.Append((char)b);
            }
            return literal.Append('"').ToString();
        }
    }
}
