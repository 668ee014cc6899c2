/*
 * Runs the page through the same helpers as the host, using Plugin.Raise, so an exception goes to
 * Application.UnhandledException and the queued dispatcher work runs before each assertion. The
 * tests check the state after start-up, saving and loading settings in isolated storage, how the
 * options enable and disable each other, checking of the colour box, and start-up error reporting
 * in a separate host process. Parallel runs are turned off because the tests share the settings
 * file and Application.Current.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Silverlight;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Code_Colorizer.Tests
{
    public class PageTests
    {
        /// <summary>
        /// This path is relative to the user's isolated store for the application; the tests read,
        /// rewrite and delete the settings file there.
        /// </summary>
        private const string SettingsPath = "CodeColorizer/setting.xml";

        /// <summary>
        /// Starts the application as the host does and returns its page.
        /// </summary>
        internal static FrameworkElement StartPage()
        {
            // Each call creates a new App and raises its startup, so every test begins with a page
            // freshly built from whatever settings file exists.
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

        private static bool? IsChecked(FrameworkElement page, string name)
        {
            return ((CheckBox)page.FindName(name)).IsChecked;
        }

        private static bool IsEnabled(FrameworkElement page, string name)
        {
            return ((Control)page.FindName(name)).IsEnabled;
        }

        private static string Background(FrameworkElement page, string name)
        {
            // Throws if the control's background is not a SolidColorBrush. With R, G and B all
            // 0xC0, it returns "C0C0C0".
            Color color = ((SolidColorBrush)((Control)page.FindName(name)).Background).Color;
            return string.Format("{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        private static void WriteSettings(IsolatedStorageFile store, string text)
        {
            // FileMode.Create truncates an existing file, so no old text is left after the new
            // text.
            using (StreamWriter writer = new StreamWriter(store.OpenFile(SettingsPath, FileMode.Create)))
            {
                writer.Write(text);
            }
        }

        [Fact]
        public void StartJoinsThePageToItsXaml()
        {
            FrameworkElement page = StartPage();

            Assert.IsType<Page>(page);
            Assert.True(IsChecked(page, "IsCsharp"));
            Assert.Equal("FBEDBB", ((TextBox)page.FindName("TextBoxColor")).Text);
            Assert.Equal("pre", ((TextBox)page.FindName("cssClassName")).Text);
        }

        [Fact]
        public void SettingsAreWrittenOnFirstStartAndLoadedAfter()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                try
                {
                    // Removing the file makes this start take the first-start path, which writes
                    // the default settings.
                    store.DeleteFile(SettingsPath);
                    StartPage();
                    string written;
                    using (StreamReader reader = new StreamReader(store.OpenFile(SettingsPath, FileMode.Open)))
                    {
                        written = reader.ReadToEnd();
                    }
                    Assert.Contains("<IsVB>False</IsVB>", written);
                    Assert.Contains("<CssClassName>pre</CssClassName>", written);

                    // Each Replace needs the exact serialized text, for example "<IsVB>False". If
                    // the form differs, nothing changes and the assertions below fail. ">pre<"
                    // becomes ">x<" in CssClassName.
                    WriteSettings(store, written.Replace("<IsVB>False", "<IsVB>True").Replace("<IsCsharp>True", "<IsCsharp>False")
                        .Replace("<IsStriped>False", "<IsStriped>True").Replace(">pre<", ">x<").Replace("FBEDBB", "C0C0C0"));
                    FrameworkElement page = StartPage();

                    Assert.True(IsChecked(page, "IsVB"));
                    Assert.False(IsChecked(page, "IsCsharp"));
                    Assert.True(IsChecked(page, "IsStriped"));
                    Assert.Equal("x", ((TextBox)page.FindName("cssClassName")).Text);
                    Assert.Equal("C0C0C0", ((TextBox)page.FindName("TextBoxColor")).Text);
                    Assert.Equal("C0C0C0", Background(page, "TextBoxColor"));
                }
                finally
                {
                    // Deleting the file lets later tests start from the defaults.
                    store.DeleteFile(SettingsPath);
                }
            }
        }

        [Fact]
        public void UnreadableSettingsFileIsDeleted()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The directory has to exist before the settings file can be created in it.
                store.CreateDirectory("CodeColorizer");
                WriteSettings(store, "not xml");
                FrameworkElement page = StartPage();

                // The unreadable file is removed and start-up continues with the defaults.
                Assert.False(store.FileExists(SettingsPath));
                Assert.True(IsChecked(page, "IsCsharp"));
                Assert.Equal("pre", ((TextBox)page.FindName("cssClassName")).Text);
            }
        }

        [Fact]
        public void LanguagesExcludeEachOther()
        {
            FrameworkElement page = StartPage();

            Click(page, "IsVB");
            Assert.False(IsChecked(page, "IsCsharp"));
            Click(page, "IsCsharp");
            Assert.False(IsChecked(page, "IsVB"));
        }

        [Fact]
        public void StripedTakesOverThePreTagOptions()
        {
            FrameworkElement page = StartPage();
            // AddBGColor is turned on first, so the test can show that striping turns it off.
            Click(page, "AddBGColor");

            Click(page, "IsStriped");
            Assert.True(IsChecked(page, "AddPreTag"));
            Assert.False(IsEnabled(page, "AddPreTag"));
            Assert.False(IsChecked(page, "AddBGColor"));
            Assert.False(IsEnabled(page, "AddBGColor"));
            Assert.False(IsEnabled(page, "TextBoxColor"));

            // Clearing striping enables the controls again; the assertions do not check their
            // checked state.
            Click(page, "IsStriped");
            Assert.True(IsEnabled(page, "AddPreTag"));
            Assert.True(IsEnabled(page, "AddBGColor"));
            Assert.True(IsEnabled(page, "TextBoxColor"));
        }

        [Fact]
        public void PreTagOffTurnsOffTheBackgroundColour()
        {
            FrameworkElement page = StartPage();
            // AddPreTag starts unchecked, so this click turns it on, allowing AddBGColor to be
            // turned on next.
            Click(page, "AddPreTag");
            Click(page, "AddBGColor");

            Click(page, "AddPreTag");
            Assert.False(IsChecked(page, "AddBGColor"));
            Assert.False(IsEnabled(page, "AddBGColor"));
            Assert.False(IsEnabled(page, "TextBoxColor"));
        }

        [Fact]
        public void DefaultStylesTakeTheCssClassAway()
        {
            FrameworkElement page = StartPage();

            Click(page, "addDefaultStylesWithinPreTags");
            Assert.Equal("", ((TextBox)page.FindName("cssClassName")).Text);
            Assert.False(IsEnabled(page, "cssClassName"));
            Click(page, "addDefaultStylesWithinPreTags");
            Assert.True(IsEnabled(page, "cssClassName"));
        }

        [Fact]
        public void ColourBoxShowsItsColourAndPutsBackABadOne()
        {
            FrameworkElement page = StartPage();

            Paste(page, "TextBoxColor", "C0C0C0");
            Assert.Equal("C0C0C0", Background(page, "TextBoxColor"));
            // Five hex digits are left as typed and are not replaced.
            Paste(page, "TextBoxColor", "C0C0C");
            Assert.Equal("C0C0C", ((TextBox)page.FindName("TextBoxColor")).Text);
            // The non-hex G restores the default FBEDBB rather than the last good value, C0C0C0.
            Paste(page, "TextBoxColor", "C0C0CG");
            Assert.Equal("FBEDBB", ((TextBox)page.FindName("TextBoxColor")).Text);
            Assert.Equal("FBEDBB", Background(page, "TextBoxColor"));
        }

        [Fact]
        public void StartupErrorIsReportedToThePage()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "SilverlightHost.dll"));
            // Points the per-user data folder at a path under /proc, where no directory can be
            // made, so that start-up fails.
            start.Environment["XDG_DATA_HOME"] = "/proc/none";
            start.RedirectStandardError = true;
            using (Process host = Process.Start(start))
            {
                string script = host.StandardError.ReadToEnd();
                host.WaitForExit();

                // Exit code 0 shows the error reached Application.UnhandledException and was
                // marked handled; otherwise Plugin.Raise would rethrow it. The host's stub Eval
                // writes the reported script to standard error.
                Assert.Equal(0, host.ExitCode);
                Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight 2 Application ", script);
            }
        }
    }
}
