/*
 * Records a frequency map file's path, name and size, and reads character codes from such files.
 * The lookup by name searches the current project's FreqMaps list, so that list must be filled
 * before the lookup is used.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DiagramDesigner
{
    public class FreqMap
    {
        protected string _map_name;
        protected string _map_file_name;
        protected int _map_size;

        public FreqMap()
        {
        }

        public FreqMap(string filename, string name, int size)
        {
            _map_name = name;
            _map_file_name = filename;
            _map_size = size;
        }

        public string map_name
        {
            get { return _map_name; }
            set { _map_name = value; }
        }

        public string map_file_name
        {
            get { return _map_file_name; }
        }

        public int map_size
        {
            get { return _map_size; }
        }

        /// <summary>
        /// Returns the first map whose name matches exactly, or null when none does.
        /// </summary>
        public static FreqMap getFreqMapByName(string name)
        {
            foreach (FreqMap freqMap in Window1.curr_project.FreqMaps)
            {
                if (freqMap.map_name == name)
                    return freqMap;
            }
            return null;
        }

        public static List<int> getFreqMapCharacters(string freqMap, int number_of_characters)
        {
            List<int> characters = new List<int>();
            int count = 0;
            // the first line of a frequency map holds its size
            foreach (string line in File.ReadLines(freqMap).Skip(1))
            {
                // The limit counts lines, not characters: with lines "ab" and "c" and a limit of
                // 2, the result is 97, 98, 99.
                if (count == number_of_characters)
                    break;
                characters.AddRange(line.ToCharArray().Select(x => (int)x));
                count++;
            }
            return characters;
        }
    }
}
