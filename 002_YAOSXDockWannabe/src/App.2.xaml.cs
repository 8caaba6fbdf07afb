/*
 * Boots the Silverlight application: the constructor hooks the startup, exit and
 * unhandled-exception events before loading the XAML. Startup shows a new MainPage as the root
 * visual. Outside a debugger, unhandled exceptions are marked handled and later rethrown as a
 * JavaScript Error in the hosting page.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace YAOSXDockWannabe
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new MainPage();
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // With a debugger attached, Handled stays false, so the exception reaches the debugger
            // and is not reported to the page.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                e.Handled = true;
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
                
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {   
                string message = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Backslashes, double quotes and line breaks would break the JavaScript string
                // literal built below, so backslashes are doubled first, and the others are turned
                // into a single quote and a literal \n.
                message = message.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", @"\n").Replace("\r", @"\n").Replace("\n", @"\n");
                 
                // Any failure while building the message or running the eval is swallowed by the
                // empty catch, so reporting can never raise a second unhandled exception.
                HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + message + "\");");
            }
            catch (Exception)
            {

            }
        }
    }
}
