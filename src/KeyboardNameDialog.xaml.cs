/*
 * Modal dialog that asks for a new keyboard name. The button closes it with DialogResult true only
 * when the text is not blank and matches no keyboard listed in MyPropertyGrid.keyboards; after
 * that, the accepted text can be read from name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DiagramDesigner
{
    /// <summary>
    /// Interaction logic for KeyboardNameDialog.xaml
    /// </summary>
    public partial class KeyboardNameDialog : Window
    {
        public String name { get; set; }

        public KeyboardNameDialog()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (isValidInput())
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        private bool isValidInput() {
            if (String.IsNullOrWhiteSpace(nameTextBox.Text))
            {
                MessageBox.Show("Please enter a name");
                return false;
            }
            else
            {
                // The comparison is exact and case-sensitive on the raw text, so "abc" and " abc"
                // count as different names.
                foreach (LCTKeyboard kb in MyPropertyGrid.keyboards.Items)
                {
                    if (kb.name == nameTextBox.Text)
                    {
                        MessageBox.Show("keyboard by this name already exists!");
                        return false;
                    }
                }
            }
            // This is set only after every check passes, so after a cancelled dialog name keeps
            // its earlier value, which is null by default.
            this.name = nameTextBox.Text;
            return true;
        }

        private void closeWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void dragWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Lets the window be moved by left-dragging anywhere that raises this handler.
                this.DragMove();
            }
        }
    }
}
