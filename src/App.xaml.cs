/*
 * Sets a new Page as the root visual on startup and, when no debugger is attached, turns unhandled
 * exceptions into a JavaScript error thrown in the host browser page.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Browser;

namespace Code_Colorizer
{
    public partial class App : Application
    {

        public App()
        {
            this.Startup += this.OnStartup;
            this.Exit += this.OnExit;
            this.UnhandledException += this.Application_UnhandledException;
            this.InitializeComponent();
        }

        private void OnStartup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new Page();
        }

        private void OnExit(object sender, EventArgs e)
        {
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {

            if (!Debugger.IsAttached)
            {

                e.Handled = true;
                // Reporting is queued on the dispatcher, so the DOM call runs after this handler
                // returns.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }
        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + @"\n" + e.ExceptionObject.StackTrace;
                // Escapes double quotes and turns CRLF into a literal \n so the message stays
                // inside the JavaScript string literal that Eval runs.
                errorMsg = errorMsg.Replace("\"", "\\\"").Replace("\r\n", @"\n");

                HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight 2 Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
