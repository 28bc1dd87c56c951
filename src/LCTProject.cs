/*
 * Project model holding a set of layouts, two frequency-map lists and project settings. The name
 * is "default" until the two-argument constructor sets both name and path.
 */
using DiagramDesigner;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DiagramDesigner
{
    public class LCTProject
    {
        public HashSet<LCTLayout> layouts;

        public string Name { get; set; }
        public string Path { get; set; }
        public string Target { get; set; }
        
        public bool enableDynamicFonts;
        public bool enableUnrestrictedLayouts;
        
        /// <summary>
        /// major_version starts at 3 and minor_version at 0.
        /// </summary>
        public int major_version = 3;
        public int minor_version;

        public List<FreqMap> FreqMaps;
        public List<SizedFreqMap> freqMapHashTable;

        public LCTProject()
        {
            this.layouts = new HashSet<LCTLayout>();
            this.FreqMaps = new List<FreqMap>();
            this.freqMapHashTable = new List<SizedFreqMap>();
            Name = "default";
        }

        public LCTProject(string name, string path) : this()
        {
            this.Name = name;
            this.Path = path;
        }

        /// <summary>
        /// Adds a top-level project node to the tree view and returns it, so
        /// LCTLayout.addToProjectExplorer can attach layout nodes under it.
        /// </summary>
        public MenuItem addToProjectExplorer(System.Windows.Controls.TreeView trvMenu)
        {
            MenuItem project = new MenuItem() { Title = Name };
            project.isProject = true;
            trvMenu.Items.Add(project); 
            return project;
        }
    }
}
