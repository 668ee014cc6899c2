using System.Windows;
using System.Windows.Controls;
using Code_Colorizer;
using Silverlight;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Code_Colorizer.Tests
{
    public class PageTests
    {
        /// <summary>
        /// Starts the application as the host does and returns its page.
        /// </summary>
        internal static FrameworkElement StartPage()
        {
            return (FrameworkElement)Plugin.Start<App>().RootVisual;
        }

        /// <summary>
        /// Clicks the named control as the host does.
        /// </summary>
        internal static void Click(FrameworkElement page, string name)
        {
            Plugin.Raise(((ButtonBase)page.FindName(name)).PerformClick);
        }

        /// <summary>
        /// Pastes text into the named text box as the host does.
        /// </summary>
        internal static void Paste(FrameworkElement page, string name, string text)
        {
            Plugin.Raise(() => ((TextBox)page.FindName(name)).Text = text);
        }

        [Fact]
        public void StartJoinsThePageToItsXaml()
        {
            FrameworkElement page = StartPage();

            Assert.IsType<Page>(page);
            Assert.True(((CheckBox)page.FindName("IsCsharp")).IsChecked);
            Assert.Equal("FBEDBB", ((TextBox)page.FindName("TextBoxColor")).Text);
            Assert.Equal("pre", ((TextBox)page.FindName("cssClassName")).Text);
        }
    }
}
