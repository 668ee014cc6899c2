/*
 * Sets the parser's default colors as six-digit hex strings without a leading hash, and its CSS
 * font list.
 */
namespace Code_Colorizer
{
    partial class MDParser
    {
        public MDParser()
        {
            this.keywordColor = "0000FF";
            this.typeColor = "2B91AF";
            this.stringColor = "A31515";
            this.commentColor = "008000";
            this.font = "9pt Consolas, 'Courier New', Courier, monospace";
        }
    }
}
