// Stand-in for Silverlight 2's System.Windows and System.Windows.Threading: the application, its
// events, the elements and the loading of a component's XAML. No drawing and no layout.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public event StartupEventHandler Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Reads the XAML embedded at "/Assembly;component/Path" and, for each x:Name element, creates the
        /// control of that name, applies its attributes in the order written and registers the name.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            using (Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
            {
                // Descendants leaves out the root, so the root element's attributes never reach
                // the component, and elements are not joined into a tree, unlike Silverlight's
                // LoadComponent, which builds the whole tree onto the component.
                foreach (XElement element in XElement.Load(stream).Descendants())
                {
                    XAttribute name = element.Attribute(x + "Name");
                    if (name == null)
                    {
                        continue;
                    }
                    Type type = typeof(Control).Assembly.GetType("System.Windows.Controls." + element.Name.LocalName, true);
                    object control = Activator.CreateInstance(type);
                    foreach (XAttribute attribute in element.Attributes())
                    {
                        PropertyInfo property = type.GetProperty(attribute.Name.LocalName);
                        EventInfo handler = type.GetEvent(attribute.Name.LocalName);
                        if (property != null)
                        {
                            property.SetValue(control, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(attribute.Value));
                        }
                        else if (handler != null)
                        {
                            handler.AddEventHandler(control, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                        }
                    }
                    ((FrameworkElement)component).Names.Add(name.Value, control);
                }
            }
        }

        internal void OnStartup()
        {
            if (this.Startup != null)
            {
                this.Startup(this, new StartupEventArgs());
            }
        }

        internal void OnExit()
        {
            if (this.Exit != null)
            {
                this.Exit(this, EventArgs.Empty);
            }
        }

        internal void OnUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            if (this.UnhandledException != null)
            {
                this.UnhandledException(this, e);
            }
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            this.ExceptionObject = ex;
            this.Handled = handled;
        }

        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public abstract class UIElement
    {
    }

    public abstract class FrameworkElement : UIElement
    {
        internal readonly OrderedDictionary<string, object> Names = new OrderedDictionary<string, object>();

        public Cursor Cursor { get; set; }

        public object FindName(string name)
        {
            object element;
            this.Names.TryGetValue(name, out element);
            return element;
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly Queue<Action> queue = new Queue<Action>();

        /// <summary>
        /// Returns nothing in this stub, unlike Silverlight, where BeginInvoke returns a
        /// DispatcherOperation; the action runs only when Run empties the queue.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            this.queue.Enqueue(a);
        }

        /// <summary>
        /// Runs what was queued, as the plug-in's UI thread does between events.
        /// </summary>
        internal void Run()
        {
            while (this.queue.Count > 0)
            {
                this.queue.Dequeue()();
            }
        }
    }
}

namespace System.Windows.Input
{
    public sealed class Cursor
    {
    }

    /// <summary>
    /// Only Arrow and Wait exist in this stub; Silverlight's Cursors also has others, such as Hand
    /// and IBeam.
    /// </summary>
    public static class Cursors
    {
        public static Cursor Arrow { get; } = new Cursor();

        public static Cursor Wait { get; } = new Cursor();
    }
}
