/*
 * Sets up the application: in the constructor it copies the thread's formatting culture into its
 * UI culture and hooks three events. At startup the saved measurement unit is copied into
 * Global.GlobalData, and on exit it is written back and the user settings are saved. Any unhandled
 * dispatcher exception is passed to the crash report dialog on the main window's page.
 */
using System.Windows;

namespace People_Counter_Setup_Tool
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        public App()
        {
            // This is set in the constructor, before any window is built, so localized resources
            // follow the thread's formatting culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            Exit += new ExitEventHandler(App_Exit);
            Startup += new StartupEventHandler(App_Startup);
            DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
        }

        void App_Startup(object sender, StartupEventArgs e)
        {
            Global.GlobalData.unitmeasurement = People_Counter_Setup_Tool.Properties.Settings.Default.Measurement;
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // The cast assumes MainWindow is a Window1.
            if (this.MainWindow != null)
            {
                (this.MainWindow as Window1).ThePage.CrashReportDialogOpen(e);
            }
        }

        void App_Exit(object sender, ExitEventArgs e)
        {
            People_Counter_Setup_Tool.Properties.Settings.Default.Measurement = Global.GlobalData.unitmeasurement; 
            People_Counter_Setup_Tool.Properties.Settings.Default.Save(); 
        }

    }
}
