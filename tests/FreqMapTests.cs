/*
 * Writes a temporary map whose first line is skipped and reads the given number of lines after it,
 * each line's characters in order.
 */
using System.IO;
using Xunit;

namespace DiagramDesigner.Tests
{
    public class FreqMapTests
    {
        [Fact]
        public void TheSizeLineIsSkippedAndTheCountOfLinesHonoured()
        {
            string map = Path.GetTempFileName();
            File.WriteAllText(map, "4\ne\nab\nt\no\n");
            try
            {
                // Count 2 reads "e" and "ab", giving e, a, b; count 10 stops at the four lines and
                // gives five characters.
                Assert.Equal(new[] { (int)'e', 'a', 'b' }, FreqMap.getFreqMapCharacters(map, 2));
                Assert.Empty(FreqMap.getFreqMapCharacters(map, 0));
                Assert.Equal(5, FreqMap.getFreqMapCharacters(map, 10).Count);
            }
            finally
            {
                File.Delete(map);
            }
        }
    }
}
