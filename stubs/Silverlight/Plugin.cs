// Stand-in for the Silverlight browser plug-in's part in running an application: it creates the
// application, raises its events, hands an exception that escapes a handler to
// Application.UnhandledException and runs what the handlers queued on the dispatcher.
using System;
using System.Windows;

namespace Silverlight
{
    public static class Plugin
    {
        public static T Start<T>() where T : Application, new()
        {
            T app = new T();
            Raise(app.OnStartup);
            return app;
        }

        public static void Stop(Application app)
        {
            Raise(app.OnExit);
        }

        /// <summary>
        /// Runs a handler as the plug-in does; an unhandled exception stops the application.
        /// </summary>
        public static void Raise(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex, false);
                Application.Current.OnUnhandledException(e);
                if (!e.Handled)
                {
                    throw;
                }
            }
            // Queued work runs only here, after each handler, not from a message loop.
            Deployment.Current.Dispatcher.Run();
        }
    }
}
