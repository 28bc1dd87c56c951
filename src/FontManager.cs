/*
 * Manages the custom fonts kept as .otf files in the shared system fonts folder and shows them in
 * the window's list. Reading fontFilesCollection rescans that folder. When the file count has
 * changed, it reloads every file into private_font_collection and registers each one with GDI.
 * fontNamesCollection then reads family names from that collection by position. Adding copies a
 * chosen .ttf into the folder under an .otf extension, and into the project fonts folder, after
 * checking its family name; selecting a name maps it back to its file so that deleting can remove
 * it.
 */
namespace DiagramDesigner
{
    using System;
    using System.Collections.ObjectModel;
    using System.Drawing.Text;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class FontManager : Window
    {
        /// <summary>
        /// Win32 call that registers a font file with GDI for the current session; it returns the
        /// number of fonts added, or zero on failure.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "AddFontResourceW", SetLastError = true)]
        public static extern int AddFontResource([In] [MarshalAs(UnmanagedType.LPWStr)] string lpFileName);

        /// <summary>
        /// Number of files that loaded during the latest rebuild of the file list.
        /// </summary>
        public int font_count = 0;
        /// <summary>
        /// Holds the families of every listed file, loaded in file order; it is replaced on each
        /// rebuild.
        /// </summary>
        public PrivateFontCollection private_font_collection = new PrivateFontCollection();

        private ObservableCollection<FileInfo> _fontFilesCollection = new ObservableCollection<FileInfo>();
        /// <summary>
        /// Family names shown for selection; names are only appended here, never removed.
        /// </summary>
        private ObservableCollection<string> _fontNamesCollection = new ObservableCollection<string>();
        /// <summary>
        /// Set when the list selection changes and read by the delete handler; null when no listed
        /// file matches.
        /// </summary>
        public FileInfo SelectedFont { get; set; }

        public FontManager()
        {
            this.InitializeComponent();
            // Makes the window's bindings resolve against this object's properties, such as the
            // two collections.
            this.DataContext = this;

            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        }

        public ObservableCollection<FileInfo> fontFilesCollection
        {
            get
            {
                try
                {
                    // A missing folder throws DirectoryNotFoundException, which is caught below,
                    // so the current list is returned unchanged.
                    DirectoryInfo fonts_folder = new DirectoryInfo(Window1.sys_fonts_dir);
                    FileInfo[] fonts_arr = fonts_folder.GetFiles("*.otf");

                    // The cached list is kept only while its size equals the number of .otf files.
                    // A swap that keeps the count, e.g. one file deleted and another copied in,
                    // returns the old list. A file that fails to load keeps the counts apart, so
                    // later reads rebuild again.
                    if (this._fontFilesCollection.Count == fonts_arr.Count())
                    {
                        return this._fontFilesCollection;
                    }

                    // Clearing and recounting together keeps font_count equal to the number of
                    // files that loaded without throwing; the families are loaded anew as well.
                    this._fontFilesCollection.Clear();
                    // Disposing releases the families loaded by the previous scan before a fresh
                    // collection takes its place.
                    this.private_font_collection.Dispose();
                    this.private_font_collection = new PrivateFontCollection();

                    this.font_count = 0;

                    foreach (FileInfo fileDataRow in fonts_arr)
                    {
                        try
                        {
                            // Loading into a throwaway collection first means a file that cannot
                            // be read as a font throws before it reaches the main collection, GDI
                            // or the list.
                            using (PrivateFontCollection temp_collection = new PrivateFontCollection())
                            {
                                temp_collection.AddFontFile(fileDataRow.FullName);

                                FontFamily x = new FontFamily(new Uri(Window1.sys_fonts_dir + "\\"), (fileDataRow.FullName + "#" + FontManager.getFontName(temp_collection.Families[0])));
                            }
                            // fontNamesCollection relies on private_font_collection's family order
                            // lining up with this file order.
                            this.private_font_collection.AddFontFile(fileDataRow.FullName);
                            // Also registers the file with GDI for the session, besides loading it
                            // into the private collection.
                            AddFontResource(fileDataRow.FullName);

                            this._fontFilesCollection.Add(fileDataRow);
                            this.font_count += 1;
                        }
                        catch (Exception)
                        {
                            
                        }
                    }
                }
                catch (DirectoryNotFoundException)
                {

                }

                return this._fontFilesCollection;
            }
        }

        public static String getFontName(System.Drawing.FontFamily family)
        {            
            // Reads the family name in the en-US language (LCID 1033), so the result does not
            // follow the current UI culture; a font with localized names still yields its English
            // name.
            return family.GetName(new CultureInfo("en-US").LCID);
        }

        public ObservableCollection<string> fontNamesCollection
        {
            get
            {
                // Reading fontFilesCollection here can rebuild the file list and the private
                // collection before any names are read; i walks the families up to the file count.
                for (int i = 0; i < this.fontFilesCollection.Count(); i++)
                {
                    string font_name = "";
                    
                    try
                    {
                        font_name = getFontName(this.private_font_collection.Families[i]);
                    }
                    catch (IndexOutOfRangeException)
                    {
                        // When the collection holds fewer families than there are files, e.g. two
                        // files of one family, the higher indexes throw and are skipped.
                        continue;
                    }

                    // Skips names already present, so repeated reads add no duplicate entries.
                    if (this._fontNamesCollection.Contains(font_name))
                    {
                        continue;
                    }

                    this._fontNamesCollection.Add(font_name);
                }
                return this._fontNamesCollection;
            }
        }

        public string getFontFileName(string font_name)
        {
            // A null name, e.g. from an empty selection, yields an empty string.
            if (font_name == null)
                return "";

            foreach (FileInfo fileDataRow in this.fontFilesCollection)
            {
                using (PrivateFontCollection pfc = new PrivateFontCollection())
                {
                    try
                    {
                        // Each file is loaded afresh in its own collection so its first family's
                        // name can be read; a file gone since the list was built throws
                        // FileNotFoundException and is skipped.
                        pfc.AddFontFile(Window1.sys_fonts_dir + @"\" + fileDataRow.Name);
                    }
                    catch (FileNotFoundException)
                    {
                        continue;
                    }
                    // Spaces and underscores count as equal, so "Open Sans" matches "Open_Sans";
                    // the first matching file's short name is returned.
                    if (FontManager.getFontName(pfc.Families[0]).Replace(' ', '_') == font_name.Replace(' ', '_'))
                    {
                        return fileDataRow.Name;
                    }
                }
            }

            return "";
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Font Files (*.ttf)|*.ttf";
            fileDialog.RestoreDirectory = true;

            // The Windows Forms dialog result is compared by its name, OK.
            if (fileDialog.ShowDialog().ToString() == "OK")
            {
                try
                {
                    // font_exists loads the chosen file, so a file that is not a loadable font
                    // throws here and is reported as illegal instead.
                    if (this.font_exists(fileDialog.FileName))
                    {
                        System.Windows.MessageBox.Show("This font already exists");
                        return;
                    }
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("Illegal font file, it can not be loaded as a font");
                    return;
                }

                // Destination in the system fonts folder, keeping only the chosen file's name.
                string path = Window1.sys_fonts_dir + @"\" + fileDialog.SafeFileName;

                PrivateFontCollection pfc = new PrivateFontCollection();
                pfc.AddFontFile(fileDialog.FileName);

                // Family names may hold only letters, digits, hyphens, underscores and spaces,
                // e.g. "My-Font 2" passes while "Font.Bold" fails.
                string pattern = @"^[-a-zA-Z0-9_ ]+$";
                if (!System.Text.RegularExpressions.Regex.IsMatch(FontManager.getFontName(pfc.Families[0]), pattern))
                {
                    System.Windows.MessageBox.Show("Illegal font file, check that the font name is valid");
                    return;
                }

                string project_fonts_path = Window1.curr_project_fonts_path + @"\" + fileDialog.SafeFileName;

                // File.Copy does not overwrite, so an existing target throws and is reported as a
                // duplicate; a .ttf is stored with an .otf extension because the list scans only
                // *.otf.
                try
                {
                    // copy to system path
                    if (Path.GetExtension(fileDialog.FileName) == ".ttf" || Path.GetExtension(fileDialog.FileName) == ".TTF")
                        System.IO.File.Copy(fileDialog.FileName, System.IO.Path.ChangeExtension(path, ".otf"));
                    else
                        System.IO.File.Copy(fileDialog.FileName, path);
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("This font already exists");
                    return;
                }

                // A failed copy into the project fonts folder is ignored, so the font stays added
                // to the system folder.
                try
                {
                    // copy to project path
                    System.IO.File.Copy(fileDialog.FileName, project_fonts_path);
                }
                catch (Exception)
                {

                }
                
                this.fontsList.Items.Refresh();

                // Enumerating the property runs its getter, which rescans the folder and appends
                // the new family name to the names collection.
                foreach (string fontName in this.fontNamesCollection)
                {

                }
            }
        }

        /// <summary>
        /// Compares the chosen file's family name with that of each listed file; loading either
        /// file can throw, which the caller reports as an illegal file.
        /// </summary>
        private bool font_exists(string path)
        {
            PrivateFontCollection new_font = new PrivateFontCollection();
            new_font.AddFontFile(path);

            foreach (FileInfo fileDataRow in this.fontFilesCollection)
            {
                using (PrivateFontCollection old_font = new PrivateFontCollection())
                {
                    old_font.AddFontFile(fileDataRow.FullName);

                    if (FontManager.getFontName(new_font.Families[0]) == FontManager.getFontName(old_font.Families[0]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedFont == null)
            {
                System.Windows.MessageBox.Show("Select a font to remove");
                return;
            }

            // The file is deleted only after the user answers Yes.
            if (System.Windows.MessageBox.Show("Are you sure you want to remove this font? (file will be deleted permanently from the file system)", "Some Title", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
            {
                try
                {
                    // SelectedFont is a FileInfo, so this removes the file itself from the fonts
                    // folder.
                    this.SelectedFont.Delete();
                }
                catch (UnauthorizedAccessException)
                {
                    System.Windows.MessageBox.Show("No permissions to delete file, please try to delete manually");
                }
                catch (IOException)
                {
                    // A font loaded into the font collections and registered with GDI keeps its file open.
                    System.Windows.MessageBox.Show("The font file is in use, please try to delete manually");
                }
                
            }
        }

        /// <summary>
        /// The file of the font chosen in the list, or null.
        /// </summary>
        private void fontsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is a family name string; the cast yields null for anything else, which
            // getFontFileName treats as no match.
            string file_name = this.getFontFileName(this.fontsList.SelectedItem as string);
            // Looks the short file name up in the list; when nothing matches, SelectedFont becomes
            // null and delete asks for a selection.
            this.SelectedFont = this.fontFilesCollection.FirstOrDefault(font => font.Name == file_name);
        }

        private void btnShowInFolder_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Window1.sys_fonts_dir);
        }

        public static void addProjectFonts(string project_fonts_path)
	    {
            // Reading the shared font_manager's list may reload the folder first; each listed file
            // is then registered with GDI.
            foreach (FileInfo fileDataRow in MyPropertyGrid.font_manager.fontFilesCollection)
            {
		AddFontResource(fileDataRow.FullName);
            }
	    }


        #region handler_events

        // for exiting dialog
        private void closeWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // dragging the window
        private void dragWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is pressed, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        #endregion
    }
}
