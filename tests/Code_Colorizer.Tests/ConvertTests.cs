/*
 * Drives the page the way the host does and checks the HTML it produces. Each call to Convert
 * starts a fresh application, pastes source into sourceCode, clicks the named options and then
 * convertButton, and reads the result from sourceCode_forCodeProject. The tests cover keyword,
 * comment and string colouring, escaping of &, <, > and double quotes, and how the pre-tag,
 * striping and line-number options wrap the output.
 */
using System.Windows;
using System.Windows.Controls;
using Xunit;

namespace Code_Colorizer.Tests
{
    public class ConvertTests
    {
        /// <summary>
        /// Holds a keyword (using), a type keyword (string), a line comment, a string literal, and
        /// the characters &lt;, &amp;, &gt; that must come out escaped.
        /// </summary>
        private const string CSharp = "using System;\n// hi\nstring s = \"x\"; if (a < b && c > d) return;";

        /// <summary>
        /// Starts the page, pastes the source, clicks the options and Convert, and returns the result.
        /// </summary>
        private static string Convert(string source, params string[] options)
        {
            FrameworkElement page = PageTests.StartPage();
            PageTests.Paste(page, "sourceCode", source);
            foreach (string option in options)
            {
                // Options are clicked in the given order, so a click that flips another option
                // lands before any later click.
                PageTests.Click(page, option);
            }
            PageTests.Click(page, "convertButton");
            return ((TextBox)page.FindName("sourceCode_forCodeProject")).Text;
        }

        [Fact]
        public void CSharpIsColouredAndEscaped()
        {
            // The expected text ends in "; " with a space after the last token, and so do the
            // results in the other tests.
            Assert.Equal(
                "<span style=\"color:#0000FF;\">using</span> System;\n"
                + "<span style=\"color:#008000;\">// hi</span>\n"
                + "<span style=\"color:#2B91AF;\">string</span> s = <span style=\"color:#A31515;\">&quot;x&quot;</span>; "
                + "<span style=\"color:#0000FF;\">if</span> (a &lt; b &amp;&amp; c &gt; d) <span style=\"color:#0000FF;\">return</span>; ",
                Convert(CSharp));
        }

        [Fact]
        public void VBColoursVBKeywordsOnly()
        {
            // Clicking IsVB also unchecks IsCsharp, so "using" on the last line stays plain while
            // Imports, Function, As and End are coloured.
            string html = Convert("Imports System\nFunction F() As Integer\nEnd Function\nusing x", "IsVB");

            Assert.StartsWith("<span style=\"color:#0000FF;\">Imports</span> System\n<span style=\"color:#0000FF;\">Function</span> F() <span style=\"color:#0000FF;\">As</span> Integer\n"
                + "<span style=\"color:#0000FF;\">End</span> <span style=\"color:#0000FF;\">Function</span>\n", html);
            Assert.EndsWith("\nusing x ", html);
        }

        [Fact]
        public void NoLanguageLeavesWordsPlain()
        {
            // IsCsharp starts checked, so this click leaves no language chosen. Comments and
            // strings are still coloured, but no blue or teal keyword spans appear.
            string html = Convert(CSharp, "IsCsharp");

            Assert.StartsWith("using System;\n<span style=\"color:#008000;\">// hi</span>\nstring s = <span style=\"color:#A31515;\">&quot;x&quot;</span>; if (a &lt; b", html);
            Assert.DoesNotContain("color:#0000FF", html);
            Assert.DoesNotContain("color:#2B91AF", html);
        }

        [Fact]
        public void StripedLinesAreNumberedPresInTurn()
        {
            Assert.Equal(
                "<pre class=\"pre\" style=\"background:#FFFFFF;\"><span style=\"color:#606060;\">   1 : </span><span style=\"color:#2B91AF;\">int</span> a; <span style=\"color:#008000;\">/* b</span></pre>\n"
                + "<pre class=\"pre\" style=\"background:#F4F4F4;\"><span style=\"color:#606060;\">   2 : </span><span style=\"color:#008000;\">c */</span></pre>\n"
                + "<pre class=\"pre\" style=\"background:#FFFFFF;\"><span style=\"color:#606060;\">   3 : </span><span style=\"color:#0000FF;\">return</span>; </pre>",
                Convert("int a; /* b\nc */\nreturn;", "IsStriped", "HasLineNumber"));
        }

        [Fact]
        public void PreTagCarriesClassAndBackgroundColour()
        {
            // FBEDBB is the default content of TextBoxColor. The class is "pre", the default
            // cssClassName.
            Assert.Equal(
                "<pre class=\"pre\" style=\"background:#FBEDBB;\"><span style=\"color:#2B91AF;\">int</span> a; </pre>",
                Convert("int a;", "AddPreTag", "AddBGColor"));
        }

        [Fact]
        public void DefaultStylesPutTheFontInThePreTag()
        {
            // This option empties cssClassName, so the pre tag gets an inline font style and no
            // class attribute.
            string html = Convert("int a;", "AddPreTag", "addDefaultStylesWithinPreTags");

            Assert.StartsWith("<pre style=\"font: 9pt Consolas, 'Courier New', Courier, monospace; ", html);
            Assert.DoesNotContain("class=", html);
        }

        [Fact]
        public void EmptySourceGivesABlankResult()
        {
            Assert.True(string.IsNullOrWhiteSpace(Convert("")));
        }

        [Fact]
        public void StringsCharsAndCommentsKeepTheirBounds()
        {
            // The escaped quote in "a\"b" and the escaped apostrophe in '\'' do not end their
            // literals. The line comment stops at the newline, and the block comment keeps its
            // newline inside one span.
            Assert.Equal(
                "s = <span style=\"color:#A31515;\">&quot;a\\&quot;b&quot;</span>; "
                + "c = <span style=\"color:#A31515;\">'\\''</span>; <span style=\"color:#008000;\">// note</span>\n"
                + "<span style=\"color:#008000;\">/* x\ny */</span> z ",
                Convert("s = \"a\\\"b\"; c = '\\''; // note\n/* x\ny */ z"));
            // An empty string literal still gets a span that holds both quotes.
            Assert.Equal("<span style=\"color:#A31515;\">&quot;&quot;</span> + s; ", Convert("\"\" + s;"));
        }
    }
}
