/*
 * Collects the settings for a generate run: a model name, a target folder and, when the project
 * enables dynamic fonts, a dynamic fonts path. Opening the dialog lists the menu's second-level
 * items and marks them and the project's layouts for generation, and the check boxes then switch
 * those flags by name. A valid OK leaves the values in the public properties, saves the fonts path
 * text and closes the dialog with a true result.
 */
using DiagramDesigner;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.IO;

namespace DiagramDesigner
{
    /// <summary>
    /// Interaction logic for GenerateDialog.xaml
    /// </summary>
    public partial class GenerateDialog : Window
    {
        public String model { get; set; }
        public String Path { get; set; }
        public String dynamicFontsPath { get; set; }
        public Boolean generateDynamicFonts { get; set; }
        public GenerateDialog()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            //Code to populate main menu tree view onto the checkbox listbox
            foreach(MenuItem item in Window1.trv.Items)
            {
                foreach(MenuItem subitem in item.Items)
                {
                    ListBox_trvItems.Items.Add(subitem);
                    subitem.generateItem = true;
                }

                foreach(LCTLayout layout in Window1.curr_project.layouts)
                {
                    layout.toGenerate = true;
                }
                
                // if dynamic fonts are disabled, set the textbox to readonly
                if(!Window1.curr_project.enableDynamicFonts)
                {
                    TextBox_DynamicFontsPath.IsReadOnly = true;
                }
            }

            
            // The box is prefilled from the setting that the OK handler writes back, so the last
            // path entered reappears next time.
            TextBox_DynamicFontsPath.Text = MySettings.Default.default_binary_path;

        }

        //Open Dialog to select Generate Path
        private void Button_Click_GenerateToBuild(object sender, RoutedEventArgs e)
        {
            this.openDialogForFolders(TextBox_GenerateToBuild);
        }

        private void openDialogForFolders(TextBox textbox)
        {
            //Open a dialog for selecting binaries default location
            System.Windows.Forms.FolderBrowserDialog Fsave = new System.Windows.Forms.FolderBrowserDialog();

            // A blank or whitespace-only box starts the browser at the C drive root.
            if (textbox.Text.Trim().Length == 0)
                Fsave.SelectedPath = "C:\\";
            else
                Fsave.SelectedPath = textbox.Text;
            
            if (Fsave.ShowDialog().ToString() == "OK")
            {
                // The text box shows the path as converted by GetShortPath, while Path keeps the
                // folder exactly as the browser returned it.
                textbox.Text = Window1.GetShortPath(Fsave.SelectedPath);

                this.Path = Fsave.SelectedPath;
            }
        }


        /// <summary>
        /// Requires a name and a location; the dynamic fonts path is required only while its text
        /// box can be typed in.
        /// </summary>
        private void Button_Click_1_GenerateToBuild(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(this.nameTextBox_GenerateToBuild.Text))
            {
                MessageBox.Show("Please enter a name");
                return;
            }
            // model is assigned before the location check, so an OK rejected for a missing
            // location still leaves the name in model.
            model = this.nameTextBox_GenerateToBuild.Text;

            if (String.IsNullOrWhiteSpace(this.TextBox_GenerateToBuild.Text))
            {
                MessageBox.Show("Please select a location");
                return;
            }

            // IsReadOnly follows the project's enableDynamicFonts setting as applied in the
            // constructor; when the box is read-only, dynamicFontsPath is left unassigned.
            if (!TextBox_DynamicFontsPath.IsReadOnly)
            {
                if (String.IsNullOrWhiteSpace(this.TextBox_DynamicFontsPath.Text))
                {
                    MessageBox.Show("Please enter a valid dynamic fonts path");
                    return;
                }
                this.dynamicFontsPath = this.TextBox_DynamicFontsPath.Text;
            }

            // The box's text is saved even when the box was read-only, so the saved default
            // follows whatever the box last held.
            MySettings.Default.default_binary_path = this.TextBox_DynamicFontsPath.Text;
            MySettings.Default.Save();
            
            this.DialogResult = true;

        }

        private void CheckBox_Checked_1(object sender, RoutedEventArgs e)
        {
            foreach (MenuItem item in ListBox_trvItems.Items)
            {
                // The check box is matched to items by the text of its TextBlock content, and
                // every menu item and layout with that exact name is flagged. A check box whose
                // content is not a TextBlock throws here.
                if (item.Title == ((TextBlock)((CheckBox)sender).Content).Text)
                {
                    item.generateItem = true;
                }
            }
            foreach (LCTLayout layout in Window1.curr_project.layouts)
            {
                if (layout.Name == ((TextBlock)((CheckBox)sender).Content).Text)
                {
                    layout.toGenerate = true;
                }
            }
        }

        private void CheckBox_Unchecked_1(object sender, RoutedEventArgs e)
        {
            // Works like the checked handler, but clears the generation flags of items whose names
            // match.
            foreach (MenuItem item in ListBox_trvItems.Items)
            {
                if (item.Title == ((TextBlock)((CheckBox)sender).Content).Text)
                {
                    item.generateItem = false;
                }
            }

            foreach (LCTLayout layout in Window1.curr_project.layouts)
            {
                if (layout.Name == ((TextBlock)((CheckBox)sender).Content).Text)
                {
                    layout.toGenerate = false;
                }
            }
        }
        private void closeWindow(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
        private void dragWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove is called only for the left button because it throws when the left button
            // is not pressed.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }
    }
}
