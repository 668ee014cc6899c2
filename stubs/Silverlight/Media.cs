// Stand-in for Silverlight 2's System.Windows.Media, and for System.Windows.Media.Animation and
// System.Windows.Ink, which Page.xaml.cs names in using lines and does not call.
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public abstract class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            this.Color = color;
        }

        public Color Color { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// Empty here, unlike Silverlight's Storyboard, which has Begin and Stop.
    /// </summary>
    public sealed class Storyboard
    {
    }
}

namespace System.Windows.Ink
{
    public sealed class Stroke
    {
    }
}
