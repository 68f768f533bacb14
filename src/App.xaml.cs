/*
 * Shows a splash image from pic/Logo_SS.png while the application starts, and provides a
 * dispatcher handler that shows the full text of an unhandled exception in a message box.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace sollaria
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.ToString());
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            SplashScreen ss = new SplashScreen("pic/Logo_SS.png");
            // Passing true makes the splash close by itself once the main window has loaded.
            ss.Show(true);
            base.OnStartup(e);
        }
    }
}
