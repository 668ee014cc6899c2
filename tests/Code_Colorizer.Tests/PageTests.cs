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
