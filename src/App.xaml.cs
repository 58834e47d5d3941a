/*
 * Starts the WPF app only if InitializeAsFirstInstance accepts the Unique key, runs it, and
 * releases the single-instance registration once Run returns. When a second launch is signalled,
 * SignalExternalCommandLineArgs builds a new MainWindowViewModel and calls its
 * ShowAllOpenedWindows. OnStartup hooks the app-domain and dispatcher unhandled-exception events
 * so that failures are logged through CommonService. If anything escapes Main, a tray balloon is
 * shown and the error is logged.
 */
using HeadSetupProUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using Application = System.Windows.Application;
namespace HeadSetupProUI
{
    public partial class App : Application, ISingleInstanceApp
    {
        /// <summary>
        /// unique Variable
        /// </summary>
        private const string Unique = "HeadSetupProUI";

        /// <summary>
        /// Native entry points exported by WebToolAgent.dll use the cdecl convention, and their
        /// string argument is marshalled with DllImport's default ANSI charset.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IUILog(string filePath);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IUILogError(string filePath);

        protected override void OnStartup(StartupEventArgs e)
        {
            // This handler is attached before base.OnStartup, so exceptions thrown on any thread
            // during startup are already logged.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            base.OnStartup(e);
            // This handler only logs and leaves e.Handled false, so WPF's default handling still
            // runs after the log entry.
            Dispatcher.UnhandledException += Dispatcher_UnhandledException;
        }

        /// <summary>
        /// Dispachter unhandled exception override
        /// </summary>
        private void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            CommonService.LogError("App.xaml_Dispatcher_UnhandledException - " + e.Exception.ToString());
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            CommonService.LogError("App.xaml_CurrentDomain_UnhandledException - " + e.ExceptionObject.ToString());
        }

        /// <summary>
        /// Entry Point for Application
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // The icon is created outside the try block so that the catch block can still show the
            // crash balloon.
            NotifyIcon errorMessage = new NotifyIcon();
            try
            {
                // This returns false when another instance already holds Unique, and Main then
                // exits without creating an App.
                if (SingleInstance<App>.InitializeAsFirstInstance(Unique))
                {
                    CommonService.LogMsg("Headsetup Pro UI Started");
                    var application = new App();
                    application.InitializeComponent();
                    application.Run();
                    // This runs only after the app has shut down and frees the registration so
                    // that a later launch can become the first instance.
                    SingleInstance<App>.Cleanup();
                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes Main ends the app; the user sees a balloon tip and
                // the error is logged. A balloon shows only from a visible icon that has an icon.
                errorMessage.Icon = System.Drawing.SystemIcons.Error;
                errorMessage.Visible = true;
                errorMessage.BalloonTipText = "Application Crashed. Please Contact Administrator";
                if (CommonService.IsWindows10())
                {
                    errorMessage.ShowBalloonTip(1, errorMessage.BalloonTipTitle, errorMessage.BalloonTipText, ToolTipIcon.Info);
                }
                else
                {
                    errorMessage.ShowBalloonTip(1);
                }

                CommonService.LogError("Main - " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Perform the action when second instance is signalled.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            // Any failure is only logged, and the method still reports true to the caller.
            try
            {
                var firstInstance = new MainWindowViewModel();
                firstInstance.ShowAllOpenedWindows();
            }
            catch (Exception ex)
            {
                CommonService.LogError("SignalExternalCommandLineArgs : " + ex.Message + ex.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// Dispachter unhandled exception override
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Setting Handled keeps the application running after a UI-thread exception has been
            // logged.
            CommonService.LogError("Application_DispatcherUnhandledException : " + e.Exception.Message + e.Exception.StackTrace);
            e.Handled = true;
            }
    }
}
