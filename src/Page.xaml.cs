/*
 * Runs a code-colorizing form: the user pastes source, picks a language and formatting options,
 * and a button click copies those options onto an MDParser and shows its output. Checkbox click
 * handlers keep the options consistent, for example striping forces the pre tag on and the
 * background color off. The hex color box is checked as the user types and tinted with the parsed
 * color. At construction an XML settings file in per-user isolated storage presets the controls,
 * or is written with defaults when absent. Any failure while writing or reading that file deletes
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;
using System.Xml;
using System.IO;
using System.Text;

namespace Code_Colorizer
{
    public partial class Page : UserControl
    {
        /// <summary>
        /// Relative path inside the application's isolated store; the folder part must exist before
        /// the file can be created, which is why the create branch makes "CodeColorizer" first.
        /// </summary>
        String SettingFilePath = "CodeColorizer/setting.xml";
        public Page()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because loading settings writes straight into
            // the named checkboxes and text boxes that it creates.
            CreateOrLoadSettingsFile();
        }

        /// <summary>
        /// Runs one conversion synchronously: it shows the wait cursor and disables the button,
        /// feeds every option to a new MDParser, and writes ParseCode's result into the output box.
        /// </summary>
        private void convertButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                convertButton.IsEnabled = false;
                // A fresh parser per click, so no option from an earlier conversion carries over.
                MDParser p = new MDParser();

                // IsChecked is a nullable bool; Value throws if a box is ever in the indeterminate
                // state, and the catch below turns that into a message in the output box.
                p.AddBackgroundColorToPreTag = AddBGColor.IsChecked.Value;
                p.AddPreTag = AddPreTag.IsChecked.Value;
                p.PreTagBackgroundColor = TextBoxColor.Text.Trim();

                p.IsStriped = IsStriped.IsChecked.Value;
                p.HasLineNumber = HasLineNumber.IsChecked.Value;
                p.AddDefaultStylesWithinPreTags = addDefaultStylesWithinPreTags.IsChecked.Value;
                p.CssClassName = cssClassName.Text.Trim();
                // Both language flags are passed separately; the checked handlers below only clear
                // the other box, so both can arrive as false if the user unchecks the selected
                // one.
                sourceCode_forCodeProject.Text = p.ParseCode(sourceCode.Text.Trim(), IsCsharp.IsChecked.Value, IsVB.IsChecked.Value);

                convertButton.IsEnabled = true;
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                // Restores the cursor and button on failure as well, so a bad input never leaves
                // the form stuck disabled.
                this.Cursor = Cursors.Arrow;
                convertButton.IsEnabled = true;
                // The exception text replaces the output, so the user sees the error where the
                // result would have been.
                sourceCode_forCodeProject.Text = ex.Message;
            }


        }

        /// <summary>
        /// Keeps the language boxes mutually exclusive in one direction: checking VB clears C#, but
        /// unchecking VB does not re-check C#.
        /// </summary>
        private void ColoringCodeVB_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                IsCsharp.IsChecked = false;
            }
            catch
            {

            }

        }

        /// <summary>
        /// Mirror of the VB handler: checking C# clears VB.
        /// </summary>
        private void ColoringCodeCsharp_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                IsVB.IsChecked = false;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Convert hex values to Color
        /// </summary>
        private Color hexToColor(String hexValue)
        {
            // Parses "RRGGBB" after any '#' is removed, with alpha fixed at 255. Example: "FBEDBB"
            // gives r=0xFB=251, g=0xED=237, b=0xBB=187, the same color the text-changed handler
            // falls back to.
            byte offset = 0;
            byte a = 255;
            hexValue = hexValue.Replace("#", "");
            // Text longer than six digits is rejected here; text shorter than six makes a
            // Substring call run past the end and throw, and a non-hex digit makes Convert.ToByte
            // throw, so every bad input ends in an exception for the caller to catch.
            if (hexValue.Length > 6)
                throw new Exception("Wrong Hex Value");
            if (hexValue.Length == 8)
            {
                a = System.Convert.ToByte(hexValue.Substring(offset, 2), 16);
                offset = 2;
            }
            byte r = System.Convert.ToByte(hexValue.Substring(offset, 2), 16);
            // Offset steps by two hex digits per channel: 0 for red, 2 for green, 4 for blue.
            offset = (byte)(offset + 2);

            byte g = System.Convert.ToByte(hexValue.Substring(offset, 2), 16);
            offset = (byte)(offset + 2);

            byte b = System.Convert.ToByte(hexValue.Substring(offset, 2), 16);
            
            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Live preview: each edit repaints the box with the color it spells out, so the user sees
        /// the pre-tag background before converting.
        /// </summary>
        private void TextBoxColor_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TextBoxColor.Background = new SolidColorBrush(hexToColor(TextBoxColor.Text.Trim()));
            }
            catch
            {
                // Any parse failure paints the default color, 251,237,187, which is "FBEDBB".
                TextBoxColor.Background = new SolidColorBrush(Color.FromArgb(255, 251, 237, 187));
                // Only text of six or more digits is reset to the default; shorter text is left
                // alone so the user can keep typing a partial value such as "FBED". Example:
                // "GGGGGG" fails in Convert.ToByte and is reset, while "FBEDB" fails in Substring
                // and is kept.
                if (TextBoxColor.Text.Trim().Replace("#", "").Length >= 6)
                    TextBoxColor.Text = "FBEDBB";
            }
        }

        /// <summary>
        /// Striping locks the pre tag on and the background color off, and disables both controls
        /// and the color box so the user cannot change them.
        /// </summary>
        private void IsStriped_Click(object sender, RoutedEventArgs e)
        {
            if (IsStriped.IsChecked.Value)
            {
                AddPreTag.IsChecked = true;
                AddPreTag.IsEnabled = false;

                AddBGColor.IsChecked = false;
                AddBGColor.IsEnabled = false;
                TextBoxColor.IsEnabled = false;

            }
            else
            {
                // Unchecking striping only re-enables the controls; their checked states stay as
                // striping left them, so the pre tag is still on and the background color still
                // off.
                AddPreTag.IsEnabled = true;
                AddBGColor.IsEnabled = true;
                TextBoxColor.IsEnabled = true;
            }
        }

        /// <summary>
        /// With default styles on, the custom CSS class name is cleared and locked, so the parser
        /// receives an empty class name.
        /// </summary>
        private void addStyleWithinPreTags_Click(object sender, RoutedEventArgs e)
        {
            if (addDefaultStylesWithinPreTags.IsChecked.Value)
            {

                cssClassName.Text = "";
                cssClassName.IsEnabled = false;
            }
            else
                cssClassName.IsEnabled = true;

        }

        /// <summary>
        /// The background color only applies inside a pre tag, so turning the pre tag off disables
        /// and unchecks the background option and its color box, and turning it on makes them
        /// available again.
        /// </summary>
        private void AddPreTag_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AddPreTag.IsChecked.Value)
                {
                    AddBGColor.IsEnabled = true;
                    TextBoxColor.IsEnabled = true;
                }
                else
                {
                    // Whatever the intermediate steps, this branch ends with AddBGColor unchecked
                    // and both it and the color box disabled.
                    AddBGColor.IsChecked = true;
                    TextBoxColor.IsEnabled = true;
                    AddBGColor.IsEnabled = false;
                    AddBGColor.IsChecked = false;
                    TextBoxColor.IsEnabled = false;
                }
            }
            catch
            {

            }

        }




        /// <summary>
        /// On first run, writes a settings document with default values and leaves the controls as
        /// the markup set them; on later runs, reads the document and applies each recognized
        /// element to its control.
        /// </summary>
        private void CreateOrLoadSettingsFile()
        {
            using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                try
                {
                    if (!isoFile.FileExists(SettingFilePath))
                    {

                        // CreateNew below fails unless the folder exists, so it is created first;
                        // this branch is only reached when the file is absent.
                        isoFile.CreateDirectory("CodeColorizer");
                        using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(SettingFilePath, FileMode.CreateNew, isoFile))
                        {

                            XmlWriterSettings writerSettings = new XmlWriterSettings();
                            writerSettings.Indent = true;
                            writerSettings.Encoding = Encoding.UTF8;
                            writerSettings.ConformanceLevel = ConformanceLevel.Document;
                            using (XmlWriter write = XmlWriter.Create(stream, writerSettings))
                            {
                                write.WriteStartDocument();

                                write.WriteComment("CodeColorizer Settings By Sam Example");
                                // Layout is CodeColorizer/Settings/one element per option, with
                                // "True"/"False" text for checkboxes and plain text for the class
                                // name and hex color, matching what the reader branch compares
                                // against.
                                write.WriteStartElement("CodeColorizer");
                                write.WriteStartElement("Settings");

                                write.WriteStartElement("IsVB");
                                write.WriteString("False");
                                write.WriteEndElement();

                                write.WriteStartElement("IsCsharp");
                                write.WriteString("True");
                                write.WriteEndElement();

                                write.WriteStartElement("IsStriped");
                                write.WriteString("False");
                                write.WriteEndElement();

                                write.WriteStartElement("HasLineNumber");
                                write.WriteString("False");
                                write.WriteEndElement();

                                write.WriteStartElement("AddDefaultStylesWithinPreTags");
                                write.WriteString("False");
                                write.WriteEndElement();

                                write.WriteStartElement("CssClassName");
                                write.WriteString("pre");
                                write.WriteEndElement();

                                write.WriteStartElement("AddPreTag");
                                write.WriteString("False");
                                write.WriteEndElement();

                                write.WriteStartElement("AddBGColor");
                                write.WriteString("False");
                                write.WriteEndElement();

                                write.WriteStartElement("TextBoxColor");
                                write.WriteString("FBEDBB");
                                write.WriteEndElement();

                                // Closes Settings only; WriteEndDocument then closes the outer
                                // CodeColorizer element still open.
                                write.WriteEndElement();
                                write.WriteEndDocument();
                                write.Flush();
                                write.Close();
                            }



                        }
                    }
                    else
                    {
                        using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(SettingFilePath, FileMode.Open, isoFile))
                        {
                            stream.Position = 0;
                            XmlReader reader = XmlReader.Create(stream);
                            // Skips the declaration and comment so the loop starts at the root
                            // element.
                            reader.MoveToContent();
                            while (reader.Read())
                            {
                                switch (reader.NodeType)
                                {
                                    case XmlNodeType.Element:
                                        // IsVB and IsCsharp each set both language boxes, so when
                                        // the two elements disagree the one read later wins. With
                                        // the default file, IsVB "False" and IsCsharp "True" both
                                        // select C#.
                                        if (reader.Name == "IsVB")
                                        {
                                            // ReadElementContentAsString consumes the whole
                                            // element, and the loop's next Read moves on from
                                            // there.
                                            string value = reader.ReadElementContentAsString();
                                            // Comparisons are exact and case-sensitive: any text
                                            // other than "True" or "False" leaves the box as it
                                            // was.
                                            if (value == "True")
                                            {
                                                IsVB.IsChecked = true;
                                                IsCsharp.IsChecked = false;
                                            }
                                            else
                                                if (value == "False")
                                                {
                                                    IsVB.IsChecked = false;
                                                    IsCsharp.IsChecked = true;
                                                }
                                        }

                                        else
                                            if (reader.Name == "IsCsharp")
                                            {
                                                string value = reader.ReadElementContentAsString();
                                                if (value == "True")
                                                {
                                                    IsVB.IsChecked = false;
                                                    IsCsharp.IsChecked = true;
                                                }
                                                else
                                                    if (value == "False")
                                                    {
                                                        IsVB.IsChecked = true;
                                                        IsCsharp.IsChecked = false;
                                                    }
                                            }
                                            else

                                                if (reader.Name == "IsStriped")
                                                {
                                                    string value = reader.ReadElementContentAsString();
                                                    if (value == "True")
                                                    {
                                                        IsStriped.IsChecked = true;

                                                    }
                                                    else
                                                        if (value == "False")
                                                        {
                                                            IsStriped.IsChecked = false;

                                                        }
                                                }
                                                else

                                                    if (reader.Name == "HasLineNumber")
                                                    {
                                                        string value = reader.ReadElementContentAsString();
                                                        if (value == "True")
                                                        {
                                                            HasLineNumber.IsChecked = true;

                                                        }
                                                        else
                                                            if (value == "False")
                                                            {
                                                                HasLineNumber.IsChecked = false;

                                                            }
                                                    }
                                                    else

                                                        if (reader.Name == "AddDefaultStylesWithinPreTags")
                                                        {
                                                            string value = reader.ReadElementContentAsString();
                                                            if (value == "True")
                                                            {
                                                                addDefaultStylesWithinPreTags.IsChecked = true;

                                                            }
                                                            else
                                                                if (value == "False")
                                                                {
                                                                    addDefaultStylesWithinPreTags.IsChecked = false;

                                                                }
                                                        }
                                                        else

                                                            if (reader.Name == "CssClassName")
                                                            {
                                                                string value = reader.ReadElementContentAsString();
                                                                // Copied as is, with no trimming or validation; the
                                                                // convert handler trims it later.
                                                                cssClassName.Text = value;
                                                            }

                                                            else


                                                                if (reader.Name == "AddPreTag")
                                                                {
                                                                    string value = reader.ReadElementContentAsString();
                                                                    if (value == "True")
                                                                    {
                                                                        AddPreTag.IsChecked = true;

                                                                    }
                                                                    else
                                                                        if (value == "False")
                                                                        {
                                                                            AddPreTag.IsChecked = false;

                                                                        }
                                                                }
                                                                else
                                                                    if (reader.Name == "AddBGColor")
                                                                    {
                                                                        string value = reader.ReadElementContentAsString();
                                                                        if (value == "True")
                                                                        {
                                                                            AddBGColor.IsChecked = true;

                                                                        }
                                                                        else
                                                                            if (value == "False")
                                                                            {
                                                                                AddBGColor.IsChecked = false;
                                                                            }
                                                                    }
                                                                    else
                                                                        if (reader.Name == "TextBoxColor")
                                                                        {
                                                                            string value = reader.ReadElementContentAsString();
                                                                            // The stored hex text goes in unchecked; the
                                                                            // text-changed handler is what validates it and
                                                                            // falls back to "FBEDBB".
                                                                            TextBoxColor.Text = value;
                                                                        }


                                        break;
                                }
                            }

                        }
                    }
                }
                catch
                {
                    try
                    {
                        // A settings file that cannot be written or read is removed, so the next
                        // start writes a fresh default file. Controls already set before the
                        // failure keep their loaded values. A failed delete is ignored, so
                        // construction never fails here.
                        isoFile.DeleteFile(SettingFilePath);
                    }
                    catch
                    {

                    }
                }

            }

        }



    }
}
