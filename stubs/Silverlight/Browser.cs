// Stand-in for Silverlight 2's System.Windows.Browser: there is no page to run script in, so the
// script that a browser would run is written to standard error.
using System;

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public sealed class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}
