// Stand-in for Silverlight 2's System.Windows.Controls: the controls that Page.xaml names, with their
// state and events. A user's input comes through PerformClick and Text. No drawing and no layout.
using System.Windows.Media;

namespace System.Windows.Controls
{
    public abstract class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;

        public Brush Background { get; set; }
    }

    public class UserControl : Control
    {
    }

    /// <summary>
    /// This Grid holds no children, rows or columns, unlike Silverlight's, which is a Panel with a
    /// Children collection.
    /// </summary>
    public class Grid : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBox : Control
    {
        private string text = "";

        public event TextChangedEventHandler TextChanged;

        public string Text
        {
            get { return this.text; }
            set
            {
                if (this.text != value)
                {
                    this.text = value;
                    if (this.TextChanged != null)
                    {
                        this.TextChanged(this, new TextChangedEventArgs());
                    }
                }
            }
        }
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public abstract class ButtonBase : Control
    {
        public event RoutedEventHandler Click;

        /// <summary>
        /// A user's click: a disabled control ignores it.
        /// </summary>
        public void PerformClick()
        {
            if (this.IsEnabled)
            {
                this.OnToggle();
                if (this.Click != null)
                {
                    this.Click(this, new RoutedEventArgs());
                }
            }
        }

        protected virtual void OnToggle()
        {
        }
    }

    public class Button : ButtonBase
    {
    }

    public class CheckBox : ButtonBase
    {
        private bool? isChecked = false;

        public event RoutedEventHandler Checked;

        public event RoutedEventHandler Unchecked;

        public bool? IsChecked
        {
            get { return this.isChecked; }
            set
            {
                if (this.isChecked != value)
                {
                    this.isChecked = value;
                    // Setting null raises Unchecked in this stub, unlike Silverlight, where a null
                    // IsChecked raises Indeterminate.
                    RoutedEventHandler handler = value == true ? this.Checked : this.Unchecked;
                    if (handler != null)
                    {
                        handler(this, new RoutedEventArgs());
                    }
                }
            }
        }

        protected override void OnToggle()
        {
            this.IsChecked = this.isChecked != true;
        }
    }
}
