/*
 * Shows a new main window after the base startup handling runs.
 */
using System.Windows;

namespace TalreVel
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new MainWindow().Show();
        }
    }
}
