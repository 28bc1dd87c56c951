using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml.Serialization;

namespace DiagramDesigner
{
    /// <summary>
    /// The main window: menus, toolbox, project explorer, layout tabs and property panel, and the
    /// program's state that the other classes reach through its statics.
    /// </summary>
    public partial class Window1 : Window
    {
        public static LCTProject curr_project;
        public static string curr_project_images_path;
        public static string curr_project_fonts_path;
        public static string sys_images_dir;
        public static string sys_fonts_dir;
        public static string gd_sizes_dir;
        public static string frequency_maps_dir;
        public static string appdata_dir;
        public static TreeView trv;

        private static MenuItem projectNode;
        private static XmlSerializer serializer;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetShortPathName(string longPath, StringBuilder shortPath, int bufferSize);

        public Window1()
        {
            InitializeComponent();
            trv = projectExplorer;
            MyPropertyGrid.tabControl = layoutTabs;
            MyPropertyGrid.keyboards = keyboardsComboBox;
            MyPropertyGrid.font_manager = new FontManager();

            foreach (LCTLayout.LayoutFlavor flavor in Enum.GetValues(typeof(LCTLayout.LayoutFlavor)))
            {
                System.Windows.Controls.MenuItem item = new System.Windows.Controls.MenuItem() { Header = flavor.ToString().Replace("_", "__") };
                item.Click += (sender, e) => addLayout(flavor);
                layoutMenu.Items.Add(item);
            }
        }

        /// <summary>
        /// The program's folders, under the working directory (the program's folder) and %APPDATA%;
        /// those that are missing are created. The shipped Images folder is read from here even after a
        /// file dialog moves the working directory.
        /// </summary>
        public static void setAppFolders()
        {
            string current = Directory.GetCurrentDirectory();
            sys_images_dir = current + "\\Images";
            sys_fonts_dir = current + "\\otf_fonts";
            gd_sizes_dir = current + "\\gd_sizes";
            frequency_maps_dir = current + "\\freq_maps";
            appdata_dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\LCT";
            foreach (string folder in new[] { sys_fonts_dir, gd_sizes_dir, frequency_maps_dir, appdata_dir })
                Directory.CreateDirectory(folder);
            getAppProjectsPath();
        }

        #region statics used across the program

        /// <summary>
        /// The selected tab's layout is enforced; the keyboard editor counts as its layout's tab.
        /// </summary>
        public static bool isEnforced
        {
            get
            {
                WorkTab tab = getCurrentWorkTab();
                LCTLayout layout = tab == null ? null : tab.getLayoutFromWorkTab();
                return layout != null && layout.enforced;
            }
        }

        /// <summary>
        /// The selected layout tab, or the layout tab of the selected keyboard editor.
        /// </summary>
        internal static WorkTab getCurrentWorkTab()
        {
            if (MyPropertyGrid.tabControl == null)
                return null;
            object selected = MyPropertyGrid.tabControl.SelectedItem;
            if (selected is KeyboardEditor)
                return ((KeyboardEditor)selected).workTab;
            return selected as WorkTab;
        }

        /// <summary>
        /// The selected tab's canvas: a layout's workspace, or the keyboard zone in the keyboard editor.
        /// </summary>
        public static DesignerCanvas getCurrentCanvas()
        {
            WorkTab tab = getCurrentWorkTab();
            if (tab == null)
                return null;
            if (MyPropertyGrid.tabControl.SelectedItem is KeyboardEditor)
                return ((KeyboardEditor)MyPropertyGrid.tabControl.SelectedItem).workspace;
            return tab.workspace;
        }

        public static void saveBefore(SaveType type, string[] properties = null)
        {
            DesignerCanvas canvas = getCurrentCanvas();
            if (canvas != null)
                canvas.undoRedo.saveBefore(type, properties);
        }

        public static void saveAfter(string[] properties)
        {
            DesignerCanvas canvas = getCurrentCanvas();
            if (canvas != null)
                canvas.undoRedo.saveAfter(properties);
        }

        /// <summary>
        /// Marks the current layout changed.
        /// </summary>
        public static void tabChanged()
        {
            WorkTab tab = getCurrentWorkTab();
            if (tab != null)
                tab.workspace.changed = true;
        }

        /// <summary>
        /// The layout tab whose workspace is this canvas, or null.
        /// </summary>
        internal static WorkTab getWorkTabOf(DesignerCanvas canvas)
        {
            if (MyPropertyGrid.tabControl == null)
                return null;
            return MyPropertyGrid.tabControl.Items.OfType<WorkTab>().FirstOrDefault(tab => tab.workspace == canvas);
        }

        /// <summary>
        /// Opens the keyboard editor of the selected layout tab in a tab of its own.
        /// </summary>
        public static void openKeyboardEditor()
        {
            WorkTab tab = MyPropertyGrid.tabControl.SelectedItem as WorkTab;
            if (tab == null)
                return;
            if (!MyPropertyGrid.tabControl.Items.Contains(tab.keyboardEditor))
            {
                tab.keyboardEditor.setKeyboards();
                tab.keyboardEditor.Header = ((string)tab.Header).TrimEnd('*') + " keyboards";
                MyPropertyGrid.tabControl.Items.Add(tab.keyboardEditor);
            }
            MyPropertyGrid.tabControl.SelectedItem = tab.keyboardEditor;
        }

        public static string GetShortPath(string path)
        {
            try
            {
                StringBuilder shortPath = new StringBuilder(260);
                int length = GetShortPathName(path, shortPath, shortPath.Capacity);
                if (length > 0 && length < shortPath.Capacity)
                    return shortPath.ToString();
            }
            catch (Exception)
            {
            }
            return path;
        }

        /// <summary>
        /// My Documents\LCT Projects, created when missing.
        /// </summary>
        public static string getAppProjectsPath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "LCT Projects");
            Directory.CreateDirectory(path);
            return path;
        }

        public static bool checkStringValidFileName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        #endregion

        #region projects and layouts

        private static string projectFolder()
        {
            return Path.Combine(curr_project.Path, curr_project.Name);
        }

        private static void setProjectPaths(string folder)
        {
            curr_project_images_path = folder + "\\Images";
            curr_project_fonts_path = folder + "\\Fonts";
        }

        /// <summary>
        /// The status and state setters load that state's look, so they are read first, as attributes,
        /// and the saved look read after them stays. The selected keyboard comes back through
        /// LCTKeyboard.isSelected, since its setter needs the zone's canvas, which a file has not.
        /// </summary>
        private static XmlSerializer projectSerializer()
        {
            if (serializer != null)
                return serializer;
            XmlAttributeOverrides overrides = new XmlAttributeOverrides();
            overrides.Add(typeof(LCTButton), "status", new XmlAttributes() { XmlAttribute = new XmlAttributeAttribute() });
            overrides.Add(typeof(LCTInput), "state", new XmlAttributes() { XmlAttribute = new XmlAttributeAttribute() });
            overrides.Add(typeof(KeyboardZone), "_selectedKeyboard", new XmlAttributes() { XmlIgnore = true });
            overrides.Add(typeof(KeyboardZone), "selectedKeyboard", new XmlAttributes() { XmlIgnore = true });
            serializer = new XmlSerializer(typeof(LCTProject), overrides);
            return serializer;
        }

        private void closeProject()
        {
            layoutTabs.Items.Clear();
            trv.Items.Clear();
            keyboardsComboBox.Items.Clear();
            MyPropertyGrid.unsetGrid();
            curr_project = null;
        }

        private void showProject()
        {
            trv.Items.Clear();
            projectNode = curr_project.addToProjectExplorer(trv);
            foreach (LCTLayout layout in curr_project.layouts)
                layout.addToProjectExplorer(trv, projectNode);
            dynamicFontsMenuItem.IsChecked = curr_project.enableDynamicFonts;
            unrestrictedLayoutsMenuItem.IsChecked = curr_project.enableUnrestrictedLayouts;
        }

        private static void copyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                if (Path.GetExtension(file) != ".lct")
                    File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            foreach (string folder in Directory.GetDirectories(source))
                copyFolder(folder, Path.Combine(target, Path.GetFileName(folder)));
        }

        private void NewProject_Click(object sender, RoutedEventArgs e)
        {
            NewSaveAsDialog dialog = new NewSaveAsDialog() { Owner = this };
            if (dialog.ShowDialog() != true)
                return;
            closeProject();
            string folder = Path.Combine(dialog.Path, dialog.name);
            copyFolder(sys_images_dir, folder + "\\Images");
            Directory.CreateDirectory(folder + "\\Fonts");
            curr_project = new LCTProject(dialog.name, dialog.Path);
            setProjectPaths(folder);
            showProject();
        }

        /// <summary>
        /// A new layout of the flavor, named after it in lower case ("pin", then "pin_2"), enforced
        /// unless it is Custom or the project allows unrestricted layouts, in a new selected tab.
        /// </summary>
        private void addLayout(LCTLayout.LayoutFlavor flavor)
        {
            if (curr_project == null)
            {
                MessageBox.Show("Please create or open a project first");
                return;
            }
            string name = flavor.ToString().ToLower();
            for (int n = 2; curr_project.layouts.Any(l => l.Name == name); n++)
                name = flavor.ToString().ToLower() + "_" + n;
            bool enforced = flavor != LCTLayout.LayoutFlavor.Custom && !curr_project.enableUnrestrictedLayouts;
            LCTLayout layout = new LCTLayout(name, flavor, enforced) { projName = curr_project.Name };
            curr_project.layouts.Add(layout);
            layout.addToProjectExplorer(trv, projectNode);
            WorkTab tab = new WorkTab(name);
            // The layout holds its tab's canvas and keyboard zone from the start, as an opened one does.
            copyTabToLayout(tab);
            layoutTabs.Items.Add(tab);
            layoutTabs.SelectedItem = tab;
        }

        /// <summary>
        /// Copies what a layout's tab shows into the layout: its items but the keyboard zone, its
        /// background canvas and its keyboard zone with the selected keyboard's buttons.
        /// </summary>
        internal static void copyTabToLayout(WorkTab tab)
        {
            LCTLayout layout = tab.getLayoutFromWorkTab();
            if (layout == null)
                return;
            layout.items = new System.Collections.Generic.HashSet<LCTObject>(tab.workspace.CurrentItems.Where(item => item.lctObject.type != LCTType.keyboardZone).Select(item => item.lctObject));
            layout.canvas = tab.workspace.canvas;
            tab.workspace.keyboardZone.saveSelectedKeyboard();
            layout.keyboardZone = tab.workspace.keyboardZone;
            layout.isKeyboardZonePresent = tab.workspace.isKeyboardZonePresent;
        }

        private void saveProject()
        {
            foreach (WorkTab tab in layoutTabs.Items.OfType<WorkTab>())
                copyTabToLayout(tab);
            using (FileStream stream = File.Create(Path.Combine(projectFolder(), curr_project.Name + ".lct")))
                projectSerializer().Serialize(stream, curr_project);
            foreach (WorkTab tab in layoutTabs.Items.OfType<WorkTab>())
                tab.workspace.changed = false;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (curr_project != null)
                saveProject();
        }

        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            if (curr_project == null)
                return;
            NewSaveAsDialog dialog = new NewSaveAsDialog() { Owner = this };
            if (dialog.ShowDialog() != true)
                return;
            string folder = Path.Combine(dialog.Path, dialog.name);
            copyFolder(projectFolder(), folder);
            // The tabs find their layouts by name in the project, which keeps its layouts.
            curr_project.Name = dialog.name;
            curr_project.Path = dialog.Path;
            foreach (LCTLayout layout in curr_project.layouts)
                layout.projName = dialog.name;
            setProjectPaths(folder);
            showProject();
            saveProject();
        }

        private void OpenProject_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog() { Filter = "LCT project (*.lct)|*.lct", InitialDirectory = getAppProjectsPath() };
            if (dialog.ShowDialog(this) != true)
                return;
            closeProject();
            string folder = Path.GetDirectoryName(dialog.FileName);
            // Items, zones and state data read their images from the project's folder while they are built.
            setProjectPaths(folder);
            LCTProject project;
            using (FileStream stream = File.OpenRead(dialog.FileName))
                project = (LCTProject)projectSerializer().Deserialize(stream);
            project.Path = Path.GetDirectoryName(folder);
            curr_project = project;
            showProject();
            foreach (LCTLayout layout in curr_project.layouts)
                layoutTabs.Items.Add(new WorkTab(layout.Name, layout));
            layoutTabs.SelectedIndex = 0;
            FontManager.addProjectFonts(curr_project_fonts_path);
        }

        private void SaveAsPng_Click(object sender, RoutedEventArgs e)
        {
            DesignerCanvas canvas = getCurrentCanvas();
            if (canvas == null)
                return;
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog() { Filter = "PNG image (*.png)|*.png", FileName = ((string)((TabItem)layoutTabs.SelectedItem).Header).TrimEnd('*') };
            if (dialog.ShowDialog(this) != true)
                return;
            System.Windows.Media.Imaging.RenderTargetBitmap image = DesignerCanvas.GetImage(canvas);
            if (image == null)
                return;
            using (FileStream stream = File.Create(dialog.FileName))
                DesignerCanvas.SaveAsPng(image, stream);
        }

        private void DynamicFonts_Click(object sender, RoutedEventArgs e)
        {
            if (curr_project != null)
                curr_project.enableDynamicFonts = dynamicFontsMenuItem.IsChecked;
            else
                dynamicFontsMenuItem.IsChecked = false;
        }

        private void UnrestrictedLayouts_Click(object sender, RoutedEventArgs e)
        {
            if (curr_project != null)
                curr_project.enableUnrestrictedLayouts = unrestrictedLayoutsMenuItem.IsChecked;
            else
                unrestrictedLayoutsMenuItem.IsChecked = false;
        }

        private void ProjectExplorer_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            MenuItem node = e.NewValue as MenuItem;
            if (node == null || node.isProject)
                return;
            WorkTab tab = layoutTabs.Items.OfType<WorkTab>().FirstOrDefault(t => ((string)t.Header).TrimEnd('*') == node.Title);
            if (tab != null)
                layoutTabs.SelectedItem = tab;
        }

        private void LayoutTabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source != layoutTabs)
                return;
            WorkTab tab = getCurrentWorkTab();
            MyPropertyGrid.setKeyboardstoComboBox(tab == null ? null : tab.workspace.keyboardZone);
            MyPropertyGrid.setPropertGridToSelected();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region toolbox, editing and keyboards

        /// <summary>
        /// Dragging a toolbox image hands the canvas the XAML of an Image of the same source, whose
        /// file name chooses the prototype.
        /// </summary>
        private void Toolbox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Image image = e.OriginalSource as Image;
            if (e.LeftButton != MouseButtonState.Pressed || image == null)
                return;
            string xaml = XamlWriter.Save(new Image() { Source = image.Source });
            DragDrop.DoDragDrop(image, new DataObject("DESIGNER_ITEM", xaml), DragDropEffects.Copy);
            e.Handled = true;
        }

        /// <summary>
        /// The Edit menu and its keys act on the current canvas.
        /// </summary>
        private void Edit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DesignerCanvas canvas = getCurrentCanvas();
            if (canvas == null)
                return;
            if (e.Command == ApplicationCommands.Undo)
                canvas.undoRedo.undo();
            else if (e.Command == ApplicationCommands.Redo)
                canvas.undoRedo.redo();
            else if (e.Command == ApplicationCommands.Cut)
                canvas.cutSelectedItems();
            else if (e.Command == ApplicationCommands.Copy)
                canvas.copySelectedItems();
            else if (e.Command == ApplicationCommands.Paste)
                canvas.pasteSelectedItems();
            else if (e.Command == ApplicationCommands.Delete)
                canvas.deleteSelectedItems();
            else if (e.Command == ApplicationCommands.SelectAll)
                canvas.SelectAll();
            // A removed keyboard zone takes its keyboards with it.
            if (e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Delete)
                MyPropertyGrid.setKeyboardZoneProperties();
        }

        /// <summary>
        /// The arrow keys move the current canvas's selection one unit a press, as one undo step.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DesignerCanvas canvas = getCurrentCanvas();
            if (canvas == null || !layoutTabs.IsKeyboardFocusWithin)
                return;
            double horizontal = e.Key == Key.Left ? -1 : e.Key == Key.Right ? 1 : 0;
            double vertical = e.Key == Key.Up ? -1 : e.Key == Key.Down ? 1 : 0;
            if (horizontal == 0 && vertical == 0)
                return;
            string[] arguments = new string[] { "HLProperty", "VLProperty" };
            saveBefore(SaveType.Change, arguments);
            canvas.moveSelectedItems(horizontal, vertical);
            saveAfter(arguments);
            e.Handled = true;
        }

        private void Keyboards_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            WorkTab tab = getCurrentWorkTab();
            LCTKeyboard keyboard = keyboardsComboBox.SelectedItem as LCTKeyboard;
            if (tab != null && keyboard != null)
                tab.workspace.keyboardZone.selectedKeyboard = keyboard;
        }

        private void RemoveKeyboard_Click(object sender, RoutedEventArgs e)
        {
            WorkTab tab = getCurrentWorkTab();
            if (tab == null)
                return;
            KeyboardZone zone = tab.workspace.keyboardZone;
            zone.removeSelectedKeyboard();
            MyPropertyGrid.setKeyboardstoComboBox(zone);
            if (zone.keyboards.Count > 0)
                keyboardsComboBox.SelectedIndex = 0;
            else
            {
                zone.getZone().Children.Clear();
                // The editor needs a selected keyboard: a double click on the zone opens it again with a new one.
                closeKeyboardEditor(tab.keyboardEditor);
            }
            tabChanged();
        }

        private void CloseKeyboardEditor_Click(object sender, RoutedEventArgs e)
        {
            closeKeyboardEditor(layoutTabs.SelectedItem as KeyboardEditor);
        }

        /// <summary>
        /// Closes an open keyboard editor: its keyboard is saved and the zone goes back to the layout.
        /// </summary>
        private void closeKeyboardEditor(KeyboardEditor editor)
        {
            if (editor == null || !layoutTabs.Items.Contains(editor))
                return;
            KeyboardZone zone = editor.workTab.workspace.keyboardZone;
            zone.saveSelectedKeyboard();
            editor.unsetKeyboards();
            zone.setZone();
            layoutTabs.Items.Remove(editor);
            layoutTabs.SelectedItem = editor.workTab;
        }

        private void FontManager_Click(object sender, RoutedEventArgs e)
        {
            new FontManager() { Owner = this }.ShowDialog();
        }

        #endregion
    }
}
