// Stand-in for the Silverlight browser plug-in: it starts Code_Colorizer.App, does the actions that
// its arguments name on the page's controls, prints the screen and stops the application.
//   NAME=TEXT  replaces the text of text box NAME, as a paste would (\n stands for a new line)
//   NAME@PATH  replaces it with the contents of the file PATH
//   NAME       clicks the control NAME
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Silverlight;

namespace SilverlightHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Application app = Plugin.Start<Code_Colorizer.App>();
            FrameworkElement page = (FrameworkElement)app.RootVisual;
            if (page != null)
            {
                foreach (string arg in args)
                {
                    int split = arg.IndexOfAny(new char[] { '=', '@' });
                    if (split < 0)
                    {
                        Plugin.Raise(((ButtonBase)page.FindName(arg)).PerformClick);
                        continue;
                    }
                    TextBox box = (TextBox)page.FindName(arg.Substring(0, split));
                    string text = arg.Substring(split + 1);
                    text = arg[split] == '=' ? text.Replace("\\n", "\n") : File.ReadAllText(text);
                    // The whole text is set at once, so TextChanged fires once rather than once
                    // per typed key.
                    Plugin.Raise(() => box.Text = text);
                }
                PrintScreen(page);
            }
            Plugin.Stop(app);
        }

        private static void PrintScreen(FrameworkElement page)
        {
            foreach (KeyValuePair<string, object> named in page.Names)
            {
                string line = named.Key + ": " + named.Value.GetType().Name;
                CheckBox checkBox = named.Value as CheckBox;
                Control control = named.Value as Control;
                if (checkBox != null)
                {
                    line += checkBox.IsChecked == true ? ", checked" : ", unchecked";
                }
                if (control != null)
                {
                    line += control.IsEnabled ? ", enabled" : ", disabled";
                    SolidColorBrush brush = control.Background as SolidColorBrush;
                    if (brush != null)
                    {
                        line += string.Format(", background {0:X2}{1:X2}{2:X2}", brush.Color.R, brush.Color.G, brush.Color.B);
                    }
                }
                Console.WriteLine(line);
            }
            foreach (KeyValuePair<string, object> named in page.Names)
            {
                TextBox box = named.Value as TextBox;
                if (box != null)
                {
                    Console.WriteLine();
                    Console.WriteLine("[" + named.Key + "]");
                    Console.WriteLine(box.Text);
                }
            }
        }
    }
}
