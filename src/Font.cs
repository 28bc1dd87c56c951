using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DiagramDesigner {
   
   /// <summary>
   /// Manages font related data.
   /// </summary>
   class Font {

      private List<int> _characters;

      public List<int> characters {
         get { return this._characters;}
         set { this._characters = value; }
      }
      private string _name;
      public string name { get { return this._name; } }

      private string _orig_name;
      public string orig_name { get { return this._orig_name; } }

      private int _size;
      public int size { get { return this._size; } }

      private string _const_name;
      public string const_name { get { return this._const_name; } }

      private string _full_name;
      public string full_name { get { return this._full_name; } }

      private string _func_name;
      public string func_name { get { return this._func_name; } }

      private FontType _type;
      public FontType type { get { return this._type; } set { this._type = value;} }

      public Dictionary<int, CharacterSize> character_sizes = new Dictionary<int, CharacterSize>();

      private string _dynamic_name;
      public string dynamic_name { get { return this._dynamic_name; } }

      private string _frequency_map;
      public string frequency_map { get { return _frequency_map; } }

      private bool hasCharacterTable = false;

      private int max_width_char;
      private int max_height_char;

      public Font(string project_name, string name, int size, FontType type, List<int> characterSet) {
         // Spaces and hyphens become underscores so the name can be used inside generated
         // identifiers and file names.
         this._name = name.Replace(" ", "_").Replace("-", "_");
         this._orig_name = name;
         this._size = size;
         // For name "Sans Bold" and size 12 this gives FONT_SANS_BOLD_12, full_name
         // Sans_Bold_12_prop and the size file gdfontsans_bold12prop_sizes.txt.
         this._const_name = "FONT_" + this.name.ToUpper() + "_" + size;
         this._full_name = this.name + "_" + size + "_prop";
         this._func_name = "&gdFontgdfont" + this.name.ToLower() + size + "propRep";
         this._type = type;
         this._dynamic_name = project_name + "_" + this._name + "_" + size + ".bin";
         this._characters = new List<int>();
         this._characters.AddRange(characterSet);
      }
      public void addCharactersToFont(List<int> characterSet) {
         this._characters.AddRange(characterSet);
      }
      public int areCharactersAvailableInFont(List<int> characterSet) {
         string file_name = Window1.sys_fonts_dir + "\\" + MyPropertyGrid.font_manager.getFontFileName(this.name);
         System.Windows.Media.Fonts.GetFontFamilies(file_name);
         System.Windows.Media.FontFamily font_family = new System.Windows.Media.FontFamily(new Uri(Window1.sys_fonts_dir + "\\"), file_name + "#" + orig_name);
         var typefaces = font_family.GetTypefaces();
         int missing_chars = 0;
         foreach (var typeface in typefaces) {
            System.Windows.Media.GlyphTypeface glyph;
            // A typeface whose glyphs can't be read has none of the characters.
            if (!typeface.TryGetGlyphTypeface(out glyph)) {
               missing_chars += characterSet.Count;
               continue;
            }
            System.Collections.Generic.IDictionary<int, ushort> charMap = glyph.CharacterToGlyphMap;
            foreach (int charindex in characterSet) {
               if (!charMap.ContainsKey(charindex))
                  missing_chars++;
            }

         }
         // The missing count is summed over every typeface, so dividing by the typeface count
         // gives the average per face; with no typefaces this divides by zero.
         return missing_chars / System.Linq.Enumerable.Count(typefaces);
      }

      public CharacterSize get_font_box() {
         CharacterSize cs = new CharacterSize();
         cs.width = max_width_char;
         cs.height = max_height_char;
         return cs;
      }
      
      /// <summary>
      /// Parse in character sizes accordingly to the names.
      /// </summary>
      /// <returns></returns>
      public bool generate_character_sizes() {
         // The flag is set once the file is open, so a missing file is looked for again on the
         // next call.
         if (this.hasCharacterTable) return true;

         System.IO.StreamReader file;
         try {
            file = new System.IO.StreamReader(Window1.gd_sizes_dir + "\\" + "gdfont" + this.name.ToLower() + this.size + "prop_sizes.txt");
         } catch (Exception) {
            return false;
         }
         this.hasCharacterTable = true;

         string line;
         // The reader is released even when a line below throws.
         using (file)
         while ((line = file.ReadLine()) != null) {
            CharacterSize cs = new CharacterSize();

            // Each line must read "code,width,height" in decimal; a short or non-numeric line
            // throws.
            string[] splits = line.Split(',');
            int character = Convert.ToInt32(splits[0]);
            cs.width = Convert.ToInt32(splits[1]);
            // The running maxima feed get_font_box, which stays 0 by 0 until a table is read.
            if (cs.width > max_width_char) max_width_char = cs.width;
            cs.height = Convert.ToInt32(splits[2]);
            if (cs.height > max_height_char) max_height_char = cs.height;
            // Dictionary.Add throws on a duplicate character code, which stops the load partway
            // through.
            this.character_sizes.Add(character, cs);
         }
         return true;
      }
      
      /// <summary>
      /// Return the size of a character.
      /// </summary>
      /// <param name="character"></param>
      /// <returns></returns>
      public CharacterSize get_char_size(Char character) {
         // An empty table returns null so callers fail with NullReferenceException; a character
         // missing from a loaded table throws KeyNotFoundException instead.
         if (this.character_sizes.Count() == 0) {
            return null;
         }
         return this.character_sizes[(int)character];
      }
      /// <summary>
      /// Calculate the total width an string has given the sizes of the characters.
      /// </summary>
      /// <param name="str"></param>
      /// <returns></returns>
      public int get_string_width(string str) {
         int res = 0;
         foreach (Char character in str) {
            res += get_char_size(character).width;
         }
         return res;
      }
      /// <summary>
      /// Get the height of a string, given the height of its first character.
      /// </summary>
      /// <param name="str"></param>
      /// <returns></returns>
      public int get_string_height(string str) {
         try {
            // Only the first character's height is used, so every line is taken to be that tall;
            // an empty string throws IndexOutOfRangeException, which is not turned into
            // ArgumentException.
            return get_char_size(str[0]).height;
         } catch (NullReferenceException) {
            // Give up when no character sizes are loaded.
            throw new ArgumentException();
         }
      }
      /// <summary>
      /// Check whether the string fits in the area.
      /// </summary>
      /// <param name="text"></param>
      /// <param name="width"></param>
      /// <param name="height"></param>
      /// <param name="margin"></param>
      /// <returns></returns>
      public bool string_fits_in_rectangle(StringBuilder sb, LCTObject obj, string text, int width, int height, int margin, bool lineBreak) 
      {
         // Get the the size of a character.
         int char_height;
         //here we can check whether the string fits
         int num_lines = 0;
         int max_num_lines;
         // The margin is taken off both sides, so width 100 with margin 5 leaves 90 pixels per
         // line.
         int x_dist = width - 2 * margin;
         int y_dist = height - 2 * margin;

         // Input fields only need room for one character of the largest box in the font, not for
         // their text.
         if (obj.type == LCTType.Input) {
            CharacterSize size = get_font_box();
            if (y_dist < size.height || x_dist < size.width) {
               return false;
            }
            else
               return true;
         }
         else {
            try {
               // Any failure to measure, including no loaded sizes or a character missing from
               // them, counts as not fitting.
               char_height = get_string_height(text);
               get_string_width(text);
            } catch (Exception) {
               return false;
            }

            // Check whether the label fits in the rectangle.
            max_num_lines = y_dist / char_height;
            // Sanity check that we have at least one line in our label.
            if (max_num_lines == 0)
               return false;
            // Don't create more lines that we can possibly handle.
            if (max_num_lines > max_lines_in_label)
               return false;

            // Split string into words.
            string[] words = text.Split(' ');
            // Consecutive spaces give empty words, which still count toward the total.
            int total_length = words.Count();
            int start = 0;
            int end = 0;
            string res;

            // Split the labels into lines and check whether it fits in the rectangle.
            for (num_lines=0;num_lines < max_num_lines; num_lines++) {
               bool go_on = true;
               while (go_on) {
                  res = "";
                  // Words from start to end are joined with single spaces; the space is skipped
                  // for the first word of the line.
                  for (int i = start; i <= end; i++) {
                     if (i != start)
                        res = res + " " + words[i];
                     else
                        res = res + words[i];
                  }
                  // The test is strictly less than, so text exactly x_dist wide is treated as not
                  // fitting.
                  if (get_string_width(res) < x_dist) {
                     end = end + 1;
                     if (end == total_length)
                        return true;
                  }
                  else {
                     // The for loop advances num_lines, so each wrapped line uses one step of the
                     // line budget.
                     go_on = false;
                     // The next line starts at the word that overflowed; a single word wider than
                     // the line keeps overflowing until the budget runs out and false is returned.
                     start = end;
                  }
               }
            }
            return false;
         }
         
      }

      public int Get_label_text_length_for_rectangle(StringBuilder sb, LCTObject obj, string text, int width, int height, int margin, bool lineBreak) {
      // Get the the size of a character.
      int char_height;
      //here we can check whether the string fits
      int max_num_lines;
      int return_width = 0;
      int y_dist = height - 2 * margin;

      // Only labels are measured; every other object type reports width 0.
      if (obj.type != LCTType.Label) {
         return return_width;
      }
      else {
         try {
            char_height = get_string_height(text);
         } catch (Exception) {
            return 0;
         }

         // Check whether the label fits in the rectangle.
         max_num_lines = y_dist / char_height;
         // Sanity check that we have at least one line in our label.
         if (max_num_lines == 0)
            return 0;
         // Don't create more lines that we can possibly handle.
         if (max_num_lines > max_lines_in_label)
            return 0;

         // Split string into words.
         string[] words = text.Split(' ');
         int total_length = words.Count();
         int start = 0;
         string res= "";
         // The words are joined back into a single line, so the result is the width of the whole
         // text without wrapping.
         for (int i = start; i < total_length; i++) {
            if (i != 0)
               res = res + " " + words[i];
            else
               res = res + words[i];
         }
         return_width = get_string_width(res);
      }
      return return_width;
      }
      /// <summary>
      /// Stores the character size.
      /// </summary>
      public class CharacterSize {
         public int width;
         public int height;
      }

      /// <summary>
      /// Upper bound on lines a label may hold; taller rectangles are rejected instead of wrapped.
      /// </summary>
      public const int max_lines_in_label = 100;
   }
}
