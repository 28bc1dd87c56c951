/*
 * Shows a chooser window, centered on screen, that the left mouse button drags; OK closes only
 * this window.
 */
namespace DiagramDesigner
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class ModeChooser : Window
    {
        public ModeChooser()
        {
            InitializeComponent();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Only the left button starts a drag, because DragMove requires it to be pressed.
        /// </summary>
        private void dragWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void closeWindow(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
            // Closing here also ends the program, while OK only closes the chooser.
            Application.Current.Shutdown();
        }
    }
}
