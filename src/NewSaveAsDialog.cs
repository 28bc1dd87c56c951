namespace DiagramDesigner
{
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Xceed.Wpf.Toolkit;
    using TextBox = System.Windows.Controls.TextBox;

    /// <summary>
    /// The visual dialog for opening a new save as dialog.
    /// </summary>
    public partial class NewSaveAsDialog : System.Windows.Window
    {
        // for accessing names and path by all files
        public string name { get; set; }
        public string Path { get; set; }

        /// <summary>
        /// Constructor setting the starting path for saving being the initialisation dir.
        /// </summary>
        public NewSaveAsDialog()
        {
            // Attached before InitializeComponent so Escape closes the dialog from any focused
            // control.
            this.PreviewKeyDown += new KeyEventHandler(CloseOnEscape);
            
            InitializeComponent();
            
            // The box shows a shortened path for display; Path keeps the full one that callers
            // should use.
            this.pathTextBox_SaveAs.Text = Window1.GetShortPath(Window1.getAppProjectsPath());
            this.Path = Window1.getAppProjectsPath();
        }

        private void CloseOnEscape(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                this.Close();
            }
        }
        /// <summary>
        /// Initiates the search for folder path.
        /// </summary>
        /// <param name="sender"> The sender.
        /// </param>
        /// <param name="e"> RoutedEvnetArgs e.
        /// </param>
        private void Button_Click_SaveAs(object sender, RoutedEventArgs e)
        {
            this.openDialogForFolders(this.pathTextBox_SaveAs);
        }

        /// <summary>
        /// Finish saving.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The click.
        /// </param>
        private void Button_Click_1_SaveAs(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.nameTextBox_SaveAs.Text))
            {
                System.Windows.MessageBox.Show("Please enter a name");
                return;
            }
            
            // name is set before the location and validity checks, so it may hold a rejected value
            // when the dialog is closed without success.
            this.name = this.nameTextBox_SaveAs.Text;

            if (string.IsNullOrWhiteSpace(this.pathTextBox_SaveAs.Text))
            {
                System.Windows.MessageBox.Show("Please select a location");
                return;
            }

            if (!Window1.checkStringValidFileName(this.nameTextBox_SaveAs.Text))
            {
                System.Windows.MessageBox.Show("Chosen name is not valid, please enter a different one");
                return;
            }
            
            // Setting DialogResult closes the dialog and makes ShowDialog return true; the failed
            // checks above leave it open.
            this.DialogResult = true;
        }
        
        #region dialog_functions

        /// <summary>
        /// Opens a dialog for choosing a folder path.
        /// </summary>
        /// <param name="textbox">
        /// The textbox parameter.
        /// </param>
        private void openDialogForFolders(TextBox textbox)
        {
            System.Windows.Forms.FolderBrowserDialog saved_dialog = new System.Windows.Forms.FolderBrowserDialog();
            
            if (textbox.Text.Trim().Length == 0)
            {
                // An empty box starts browsing at the C: drive root.
                saved_dialog.SelectedPath = "C:\\";
            }
            else
            {
                saved_dialog.SelectedPath = textbox.Text;
            }

            if (saved_dialog.ShowDialog().ToString() == "OK")
            {
                textbox.Text = Window1.GetShortPath(saved_dialog.SelectedPath);
                // Only an OK pick updates Path; cancelling keeps the earlier folder.
                this.Path = saved_dialog.SelectedPath;
            }
        }


        #endregion


        #region handler_events

        // for exiting dialog
        private void closeWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // dragging the window
        private void dragWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        #endregion
    }
}
