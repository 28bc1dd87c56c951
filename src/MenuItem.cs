using System.Collections.ObjectModel;
using System.IO;

namespace DiagramDesigner
{
    public class MenuItem
    {
        public MenuItem()
        {
            this.Items = new ObservableCollection<MenuItem>();
        }

        public bool isProject { get; set; }
        public bool IsSelected { get; set; }
        public bool generateItem { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Icons load from the Images folder under the current working directory, so they break if
        /// the working directory changes.
        /// </summary>
        public string IconUri
        {
            get
            {
                if (isProject)
                    return Directory.GetCurrentDirectory() + "\\Images\\project.png";
                return Directory.GetCurrentDirectory() + "\\Images\\layout.png";
            }
        }

        public ObservableCollection<MenuItem> Items { get; set; }
    }
}
