using System.Collections.Generic;

namespace DiagramDesigner
{
    /// <summary>
    /// The frequency map chosen for one font (found by the font's hash) and how many of its characters
    /// that font uses. Kept in LCTProject.freqMapHashTable, so every value has a setter for the XML file.
    /// </summary>
    public class SizedFreqMap : FreqMap
    {
        public int used_size { get; set; }
        public string hash { get; set; }

        // FreqMap's file name and size are read-only there; these carry them through a saved project.
        public string saved_file_name { get { return _map_file_name; } set { _map_file_name = value; } }
        public int saved_size { get { return _map_size; } set { _map_size = value; } }

        public SizedFreqMap()
        {
        }

        public SizedFreqMap(string filename, string name, int size, int used_size, string hash)
            : base(filename, name, size)
        {
            this.used_size = used_size;
            this.hash = hash;
        }

        public static bool SizedFreqMapExists(List<SizedFreqMap> list, string hash)
        {
            return GetFreqMapByHash(list, hash) != null;
        }

        /// <summary>
        /// The first map of the list kept for this hash, or null.
        /// </summary>
        public static SizedFreqMap GetFreqMapByHash(List<SizedFreqMap> list, string hash)
        {
            foreach (SizedFreqMap map in list)
            {
                if (map.hash == hash)
                    return map;
            }
            return null;
        }
    }
}
