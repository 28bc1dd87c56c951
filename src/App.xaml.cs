using System;
using System.IO;
using System.Windows;

namespace DiagramDesigner
{
    /// <summary>
    /// The start: the mode chooser first; its OK opens the main window, its Close ends the program.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Icons, fonts and maps are read through the working directory: it must be the program's folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Window1.setAppFolders();

            ModeChooser chooser = new ModeChooser();
            bool chosen = false;
            chooser.btnOK.Click += (sender, args) => chosen = true;
            chooser.ShowDialog();
            if (!chosen)
            {
                Shutdown();
                return;
            }

            Window1 window = new Window1();
            MainWindow = window;
            // The font manager kept for look-ups is a window that is never shown or closed.
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            window.Show();
        }
    }
}
