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
        /// Icons load from the Images folder in the program's folder, wherever the working directory
        /// is.
        /// </summary>
        public string IconUri
        {
            get
            {
                if (isProject)
                    return Window1.sys_images_dir + "\\project.png";
                return Window1.sys_images_dir + "\\layout.png";
            }
        }

        public ObservableCollection<MenuItem> Items { get; set; }
    }
}
