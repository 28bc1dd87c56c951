/*
 * Puts character sizes into character_sizes by hand and checks Font's string measures against
 * them: width is the sum over the characters, height is the first character's, and with nothing
 * loaded measuring throws.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace DiagramDesigner.Tests
{
    public class FontTests
    {
        private static Font font()
        {
            return new Font("project", "Open Sans", 12, FontType.Static, new List<int>());
        }

        [Fact]
        public void AStringIsAsWideAsItsCharactersAndAsTallAsItsFirst()
        {
            Font sans = font();
            sans.character_sizes.Add('a', new Font.CharacterSize() { width = 5, height = 10 });
            sans.character_sizes.Add('W', new Font.CharacterSize() { width = 9, height = 14 });
            sans.character_sizes.Add(' ', new Font.CharacterSize() { width = 3, height = 10 });

            // 'a', space, 'W', 'a' give 5 + 3 + 9 + 5 = 22; the space counts, and each repeat
            // counts again.
            Assert.Equal(5 + 3 + 9 + 5, sans.get_string_width("a Wa"));
            Assert.Equal(14, sans.get_string_height("Wa"));
            // The same two letters swapped give 10 instead of 14, since only the first counts.
            Assert.Equal(10, sans.get_string_height("aW"));
        }

        [Fact]
        public void MeasuringWithoutLoadedSizesFails()
        {
            Font sans = font();

            Assert.Throws<ArgumentException>(() => sans.get_string_height("a"));
        }
    }
}
