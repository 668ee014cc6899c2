/*
 * Turns C# or Visual Basic source text into HTML in which keywords, type names, string and
 * character literals and comments are wrapped in colored span elements, optionally inside pre
 * elements with line numbers. ParseCode first escapes the input, then walks it one character at a
 * time. It builds up a word until a separator, line break, quote or comment marker ends it, then
 * colors that word from the keyword and type lists. All colors, fonts, class names and layout
 * flags come from fields set through the properties at the bottom before the call. In striped mode
 * each source line gets its own pre element with alternating backgrounds, and ParseCode also sets
 * the AddPreTag flag to false.
 */
using System;
using System.Linq;

namespace Code_Colorizer
{
    partial class MDParser
    {
        #region Parser Logic

        /// <summary>
        /// Whole words matched with exact case against this list get the type color, in both the C#
        /// and the Visual Basic paths. Repeated entries change nothing, because the code only tests
        /// whether at least one entry matches.
        /// </summary>
        string[] CSharpTypes = new string[] { "int", "long", "float", "double", "bool", "string", "object", "byte", "sbyte", "char", "Console", "Main", "Math", "Exception", "main", "void", "decimal", "Object", "String", "Math", "Double", "byte", "Byte", "sByte", "SByte", "Char", "Bool" };
        /// <summary>
        /// Single-character strings that end the word being built and are copied to the output as
        /// its separator. Characters not in this list, such as '&amp;', '@' or '_', stay part of
        /// the current word.
        /// </summary>
        string[] SpecialCharacters = new string[] { " ", "(", "}", "{", ")", ".", ",", "=", "!", ";", ">", "<", ":", "+", "-", "?", "%", "*" };
        /// <summary>
        /// Color values are written straight after '#' in inline style attributes, so they are
        /// expected to be hex codes without the '#'.
        /// </summary>
        string keywordColor;
        string typeColor;
        string stringColor;
        string commentColor;
        /// <summary>
        /// Background of the single wrapping pre element when addBackgroundColorToPreTag is set;
        /// striped rows use their own two fixed backgrounds instead.
        /// </summary>
        string backGroundColorOfPreTag;
        /// <summary>
        /// CSS font shorthand inserted into the pre style attribute only when
        /// addDefaultStylesWithinPreTags is true.
        /// </summary>
        string font;
        /// <summary>
        /// Class name placed on pre elements when default styles are off; setting
        /// AddDefaultStylesWithinPreTags to true empties it.
        /// </summary>
        string cssClassName;
        /// <summary>
        /// Striped mode emits one pre element per source line, white when lineCounter is odd and
        /// light grey when it is even, and takes precedence over addPreTag.
        /// </summary>
        bool isStriped;
        /// <summary>
        /// When true, each output line starts with a grey span holding the line number
        /// right-aligned in four characters.
        /// </summary>
        bool hasLineNumber;
        /// <summary>
        /// Wraps the whole output in one pre element; ParseCode sets it to false whenever striped
        /// mode is on, and that change remains after the call.
        /// </summary>
        bool addPreTag;
        /// <summary>
        /// Only read when addPreTag is in effect and striped mode is off.
        /// </summary>
        bool addBackgroundColorToPreTag;
        /// <summary>
        /// Every branch that builds a pre tag tests this before cssClassName, so with both set the
        /// inline default styles win.
        /// </summary>
        bool addDefaultStylesWithinPreTags;

        /// <summary>
        /// Matched with exact case in the C# path. This list is tested before CSharpTypes, so a
        /// word in both lists gets the keyword color.
        /// </summary>
        string[] CSharpKeywords = new string[] { "using", "abstract", "as", "base", "const", "event", "explicit", "extern", "fixed", "implicit", "in",
            "interface", "internal", "is", "lock", "namespace", "operator", "out", "override", "params", "private", "protected", "public",
            "readonly", "ref", "sealed", "sizeof", "stackalloc", "static", "struct", "virtual", "volatile", "class", "try", "catch", "checked", "unchecked", "finally",
            "break", "case", "const", "continue", "default", "do", "else", "for", "foreach", "goto", "if", "return", "switch", "throw", "unsafe", "ushort", "while", "new"};

        /// <summary>
        /// Matched ignoring case in the Visual Basic path, so "DIM", "Dim" and "dim" all match the
        /// entry "dim". This list is tested before CSharpTypes, so "String", which appears in both,
        /// gets the keyword color in Visual Basic mode.
        /// </summary>
        string[] VBKeywords = new string[] { "Checked", "module", "Structure", "Function", "dim", "and", "As", "If", "Then", "Else", "end", "For",
            "Imports", "next", "console", "to", "readline", "writeline", "namespace", "UINT", "String", "while", "do", "AndAlso", "loop", "try", 
            "in", "ref", "sealed", "sizeof", "stackalloc", "static", "struct", "virtual", "volatile", "class", "try", "catch", "DoubleColon",
            "EqualsEquals", "uint", "uInt"};
		
		/// <summary>
		/// Builds the colored HTML in a single pass. IsCSharpCode is tested first and wins if both
		/// flags are set. With neither flag, words are copied uncolored, but literals and comments
		/// are still colored. A null initialCode throws NullReferenceException at the first Trim.
		/// </summary>
		public string ParseCode(string initialCode, bool IsCSharpCode, bool IsVBCode)
        {
            // wordEnded marks that the current character closes detectedWord, and separator holds
            // the text written right after that word. The four in* flags record whether scanning
            // is inside a string, a character literal, a block comment or a line comment.
            bool wordEnded = false;
            bool inString = false;
            bool inChar = false;
            bool inBlockComment = false;
            bool inLineComment = false;
            // Buffered characters of the current word, literal or comment that have not yet been
            // written to coloredCode.
            string detectedWord = "";
            string coloredCode = "";
            string separator = " ";
            // Number of the output line being produced, starting at 1. It is raised as soon as a
            // line break is read, before the next line's pre tag and number are written.
            int lineCounter = 1;
            string spanOfLineNumber = "";

            // Ampersands are escaped first so the entities produced by the following replacements
            // are not escaped again; "a<b" becomes "a&lt;b" rather than "a&amp;lt;b". Trim also
            // drops the indentation of the first line and any trailing blank lines.
            initialCode = initialCode.Trim().Replace("&", "&amp;");
            initialCode = initialCode.Replace(">", "&gt;");
            initialCode = initialCode.Replace("<", "&lt;");
            initialCode = initialCode.Replace("©", "&copy;");
            initialCode = initialCode.Replace("®", "&reg;");
            initialCode = initialCode.Replace("™", "&trade;");
            // Windows line endings collapse to a single '\n', so each break is read as one
            // character and lineCounter rises once per line.
            initialCode = initialCode.Replace("\r\n", "\n");
            
            // The trailing space makes sure the last word is ended by a separator inside the loop,
            // and that the i + 1 lookahead after a '*' or '/' stays in range. An empty input
            // becomes a single space, so the output is the opening tag if any, the first line
            // number if enabled, one space and the closing tag.
            initialCode += " ";

            // Striped mode opens the first row here. The first row is odd and so always gets the
            // white background.
            if (isStriped)
            {
                // Each striped row writes its own pre element, so the single wrapping pre is
                // turned off. This overwrites the field, so the AddPreTag property also reads
                // false afterwards.
                addPreTag = false;

                if (addDefaultStylesWithinPreTags)
                {
                    // margin 0 removes the default spacing of pre elements, so consecutive row
                    // elements sit directly against each other.
                    coloredCode = "<pre style=\"font: " + this.font + "; background:#FFFFFF; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                }
                else if (cssClassName != "")
                {
                    coloredCode = "<pre class=\"" + cssClassName + "\" style=\"background:#FFFFFF;\">";
                }
                else
                {
                    coloredCode = "<pre style=\"background:#FFFFFF; min-height: 1.2em; margin: 0;\">";
                }
            }
            else if (addPreTag)
            {
                // For a single pre, inline default styles come first, then a class, then a bare
                // tag. The background is added in the first two cases only when
                // addBackgroundColorToPreTag is set.
                if (addDefaultStylesWithinPreTags)
                {
                    if (addBackgroundColorToPreTag)
                    {
                        coloredCode = "<pre style=\"font: " + this.font + "; background:#" + this.backGroundColorOfPreTag + "; min-height: 1.2em; direction:ltr\">";
                    }
                    else
                    {
                        coloredCode = "<pre style=\"font: " + this.font + "; min-height: 1.2em; direction:ltr;\">";
                    }
                }
                else if (cssClassName != "")
                {
                    if (addBackgroundColorToPreTag)
                    {
                        coloredCode = "<pre class=\"" + cssClassName + "\" style=\"background:#" + this.backGroundColorOfPreTag + ";\">";
                    }
                    else
                    {
                        coloredCode = "<pre class=\"" + cssClassName + "\">";
                    }
                }
                else
                {
                    // With neither default styles nor a class name, the tag has no attributes and
                    // PreTagBackgroundColor is not applied.
                    coloredCode = "<pre>";
                }
            }

            // The {0,4} format right-aligns the number in four characters, so lineCounter 7 gives
            // "   7 : " and 1234 gives "1234 : "; wider numbers simply widen the column.
            spanOfLineNumber = hasLineNumber ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

            //add line number
            coloredCode += spanOfLineNumber;
            
            // Each character is handled by the first matching branch of the chain below. Branches
            // that fully consume a character end with continue. Separator branches set wordEnded
            // and fall through to the classification block after the chain.
            for (int i = 0; i < initialCode.Length; i++)
            {
                // The query is lazy and only runs if the chain reaches the separator test. It
                // yields the current character as a string when that character is listed in
                // SpecialCharacters.
                var specialCharacters = from sp in SpecialCharacters
                                        where sp == initialCode[i].ToString()
                                        select sp;

                //comments */
                if (initialCode[i] == '*' && !inString && !inChar)
                {
                    // A '*' followed by '/' closes an open block comment. The buffered text and
                    // both marker characters are written, the span is closed, and i++ skips the
                    // '/' so it never reaches the comment-start branch.
                    if (initialCode[i + 1] == '/')
                    {
                        if (inBlockComment)
                        {
                            inBlockComment = false;
                            coloredCode += detectedWord.Replace("\"", "&quot;") + initialCode[i] + initialCode[i + 1] + "</span>";
                            detectedWord = "";
                            i++;
                            continue;
                        }
                    }

                    // Inside any comment a '*' is plain comment text. Only when no comment is open
                    // does it end a word like '+' or '-'.
                    if (inBlockComment || inLineComment)
                    {
                        detectedWord += initialCode[i];
                        continue;
                    }

                    separator = "*";
                    wordEnded = true;

                }

                //comment detector
                else if (inBlockComment)
                {
                    // In striped mode a line break inside a block comment must close both the
                    // comment span and the row's pre element, then reopen them so the comment
                    // keeps its color on the next row. The new parity picks the background; for
                    // example, the break after row 3 raises lineCounter to 4 and opens a grey
                    // #F4F4F4 row.
                    if (isStriped && (initialCode[i] == '\n' || initialCode[i] == '\r'))
                    {
                        lineCounter++;

                        if (lineCounter % 2 == 0)
                        {
                            if (addDefaultStylesWithinPreTags)
                            {
                                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span></pre>\n<pre style=\"font: " + this.font + "; background:#F4F4F4; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                            }
                            else if (cssClassName != "")
                            {
                                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span></pre>\n<pre class=\"" + cssClassName + "\" style=\"background:#F4F4F4;\">";
                            }
                            else
                            {
                                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span></pre>\n<pre style=\"background:#F4F4F4; min-height: 1.2em; margin: 0;\">";
                            }
                        }
                        else
                        {
                            if (addDefaultStylesWithinPreTags)
                            {
                                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span></pre>\n<pre style=\"font: " + this.font + "; background:#FFFFFF; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                            }
                            else if (cssClassName != "")
                            {
                                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span></pre>\n<pre class=\"" + cssClassName + "\" style=\"background:#FFFFFF;\">";
                            }
                            else
                            {
                                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span></pre>\n<pre style=\"background:#FFFFFF; min-height: 1.2em; margin: 0;\">";
                            }
                        }

                        spanOfLineNumber = hasLineNumber ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                        coloredCode += spanOfLineNumber;
                        // Reopens the comment color for the rest of the comment on the new row.
                        coloredCode += "<span style=\"color:#" + this.commentColor + ";\">";
                        detectedWord = "";
                        continue;
                    }
                    else if (!isStriped && (initialCode[i] == '\n' || initialCode[i] == '\r'))
                    {
                        // Without striping the comment span stays open across the line break. The
                        // line-number span is written inside it and carries its own grey color.
                        lineCounter++;
                        coloredCode += detectedWord.Replace("\"", "&quot;") + initialCode[i];

                        spanOfLineNumber = hasLineNumber ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                        coloredCode += spanOfLineNumber;
                        detectedWord = "";
                        continue;
                    }

                    // Every other character inside a block comment is buffered, including '/' and
                    // '"'. Quotes become &quot; when the buffer is written.
                    detectedWord += initialCode[i];
                    continue;
                }
                else if (initialCode[i] == '\n' || initialCode[i] == '\r')
                {
                    // Reached for any line break outside a block comment, including one inside an
                    // open string or character literal, because this test comes before the string
                    // and character branches.
                    lineCounter++;

                    // A line comment ends at the line break. In striped mode its span and the
                    // row's pre are closed and the next row opened, using the same even/odd
                    // background rule as everywhere else.
                    if (isStriped && inLineComment)
                    {
                        coloredCode += detectedWord.Replace("\"", "&quot;") + "</span>";
                        detectedWord = "";

                        if (lineCounter % 2 == 0)
                        {
                            if (addDefaultStylesWithinPreTags)
                            {
                                coloredCode += "</pre>\n<pre style=\"font: " + this.font + "; background:#F4F4F4; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                            }
                            else if (cssClassName != "")
                            {
                                coloredCode += "</pre>\n<pre class=\"" + cssClassName + "\" style=\"background:#F4F4F4;\">";
                            }
                            else
                            {
                                coloredCode += "</pre>\n<pre style=\"background:#F4F4F4; min-height: 1.2em; margin: 0;\">";
                            }
                        }
                        else
                        {
                            if (addDefaultStylesWithinPreTags)
                            {
                                coloredCode += "</pre>\n<pre style=\"font: " + this.font + "; background:#FFFFFF; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                            }
                            else if (cssClassName != "")
                            {
                                coloredCode += "</pre>\n<pre class=\"" + cssClassName + "\" style=\"background:#FFFFFF;\">";
                            }
                            else
                            {
                                coloredCode += "</pre>\n<pre style=\"background:#FFFFFF; min-height: 1.2em; margin: 0;\">";
                            }
                        }

                        spanOfLineNumber = hasLineNumber ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                        coloredCode += spanOfLineNumber;
                        inLineComment = false;
                        continue;
                    }
                    else if (inLineComment)
                    {
                        // Without striping the span is closed before the newline, so the next line
                        // number sits outside the comment color.
                        coloredCode += detectedWord.Replace("\"", "&quot;") + "</span>\n";

                        spanOfLineNumber = hasLineNumber ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                        coloredCode += spanOfLineNumber;
                        detectedWord = "";
                        inLineComment = false;
                        continue;
                    }

                    // Any other line break ends the current word, and '\n' is emitted as its
                    // separator, so a lone '\r' is written out as '\n'.
                    wordEnded = true;
                    separator = "\n";
                }
                else if (inLineComment)
                {
                    // Line comment text is buffered until the line break that ends it.
                    detectedWord += initialCode[i];
                    continue;
                }

                //first comment detector
                else if (initialCode[i] == '/' && !inString && !inChar)
                {
                    if (initialCode[i + 1] == '/')
                    {
                        inLineComment = true;
                        coloredCode += "<span style=\"color:#" + this.commentColor + ";\">" + initialCode[i] + initialCode[i + 1] + detectedWord.Replace("\"", "&quot;");
                        detectedWord = "";
                        i++;                        
                        continue;
                    }
                    else if (initialCode[i + 1] == '*')
                    {
                        inBlockComment = true;
                        coloredCode += "<span style=\"color:#" + this.commentColor + ";\">" + initialCode[i] + initialCode[i + 1] + detectedWord.Replace("\"", "&quot;");
                        detectedWord = "";
                        i++;
                        continue;
                    }
                    else
                    {
                        // A lone '/' is treated as the division operator and ends the word like
                        // any other separator.
                        wordEnded = true;
                        separator = "/";
                    }
                }

                else if (initialCode[i] == '\\' && !inString && !inChar)
                {
                    if (inString && initialCode[i - 1] != '\\')
                    {
                        detectedWord += initialCode[i];
                        continue;
                    }
                    else
                    {
                        // A backslash outside literals is not listed in SpecialCharacters, so this
                        // branch is what makes it end a word and be copied through as the
                        // separator.
                        wordEnded = true;
                        separator = "\\";
                    }

                }

                //string detector
                else if (initialCode[i] == '"')
                {
                    if (inString)
                    {
                        // A quote stays inside the string when the character before it is a
                        // backslash that is not itself preceded by a backslash. In "a\"b" the
                        // middle quote follows a backslash preceded by 'a', so it is kept. In
                        // "a\\" the closing quote follows two backslashes and ends the string.
                        // Index i - 2 is only read when i - 1 holds a backslash after the opening
                        // quote, so it is never negative.
                        if (initialCode[i - 1] == '\\' && initialCode[i - 2] != '\\')
                        {
                            detectedWord += "&quot;";
                            continue;
                        }
                        else
                        {
                            // The closing quote is written as &quot; after the buffered content,
                            // then the span is closed and the buffer cleared.
                            coloredCode += detectedWord.Replace("\"", "&quot;") + "&quot;</span>";
                            detectedWord = "";
                            inString = false;
                            continue;
                        }

                    }
                    else
                    {
                        // The opening quote starts a span in the string color and is written as
                        // &quot;. The characters that follow are buffered until the closing quote.
                        coloredCode += "<span style=\"color:#" + this.stringColor + ";\">" + "&quot;" + detectedWord.Replace("\"", "&quot;");
                        detectedWord = "";
                        inString = true;
                        continue;
                    }

                }
                else if (inString)
                {
                    // String characters other than line breaks are buffered here, including '/',
                    // '*' and spaces, so comment markers and separators inside a string are never
                    // acted on.
                    detectedWord += initialCode[i];
                    continue;
                }
                else if (initialCode[i] == '\'')
                {
                    if (inChar)
                    {
                        // Character literals use the same escape rule as strings. In '\'' the
                        // middle apostrophe follows a backslash preceded by the opening
                        // apostrophe, so it is kept, and the last apostrophe closes the literal.
                        if (initialCode[i - 1] == '\\' && initialCode[i - 2] != '\\')
                        {
                            detectedWord += initialCode[i];                            
                            continue;
                        }
                        else
                        {
                            // Unlike string quotes, apostrophes are written as they are rather
                            // than as an entity; character literals share the string color.
                            coloredCode += detectedWord.Replace("\"", "&quot;") + initialCode[i] + "</span>";
                            detectedWord = "";
                            inChar = false;
                            continue;
                        }

                    }
                    else
                    {
                        coloredCode += "<span style=\"color:#" + this.stringColor + ";\">" + initialCode[i] + detectedWord.Replace("\"", "&quot;");
                        detectedWord = "";
                        inChar = true;
                        continue;
                    }

                }
                else if (inChar)
                {
                    // Contents of a character literal are buffered until its closing apostrophe.
                    detectedWord += initialCode[i];
                    continue;
                }
                else if (specialCharacters.Count() >= 1)
                {
                    //main detector
                    wordEnded = true;
                    // First() returns the matching entry, which is the current character itself as
                    // a string.
                    separator = specialCharacters.First();
                }

                //detect keywords + type

                if (wordEnded)
                {
                    try
                    {
                        // A line break inside an unfinished string or character literal reaches
                        // this block. In striped mode the open span is closed and the literal
                        // state dropped, so the span never crosses the pre boundary written below.
                        if (inString && isStriped == true)
                        {
                            coloredCode += "</span>";
                            inString = false;
                        }
                        if (inChar && isStriped == true)
                        {
                            coloredCode += "</span>";
                            inChar = false;
                        }
                        if (inLineComment && isStriped == true)
                        {
                            coloredCode += "</span>";
                            inLineComment = false;
                        }

                        // Built here because both language paths use it; like the other queries it
                        // only runs when Count() is called.
                        var cshrptypes = from t in CSharpTypes
                                         where t == detectedWord
                                         select t;

                        // Reset so that only another separator can bring the loop back into this
                        // block.
                        wordEnded = false;

                        // With no language selected, each word is written uncolored with its
                        // separator, plus the next line number after a line break.
                        if (IsCSharpCode == false && IsVBCode == false)
                        {
                            coloredCode += detectedWord.Replace("\"", "&quot;") + separator;
                            // lineCounter was already raised in the line-break branch, so after
                            // the break that ends the first line the label reads "   2 : ".
                            spanOfLineNumber = hasLineNumber && separator == "\n" ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                            coloredCode += spanOfLineNumber;
                            detectedWord = "";
                            continue;
                        }
                        else if (IsCSharpCode)
                        {
                            var cshrpkeywords = from t in CSharpKeywords
                                                where t == detectedWord
                                                select t;


                            // Keywords are checked before types, so the keyword color wins for any
                            // word found in both lists.
                            if (cshrpkeywords.Count() >= 1)
                            {
                                //keyword (we add the spanOfLineNumber after </pre> if isStriped)
                                if (isStriped && separator == "\n")
                                {
                                    // The keyword span and the row's pre are closed before the
                                    // '\n', so the newline sits between two pre elements rather
                                    // than inside one.
                                    coloredCode += "<span style=\"color:#" + this.keywordColor + ";\">" + detectedWord.Replace("\"", "&quot;") + "</span></pre>" + separator;

                                    // Even counter values get the grey #F4F4F4 background and odd
                                    // ones white, using the counter already advanced to the new
                                    // row; ending row 2 sets lineCounter to 3 and opens a white
                                    // row.
                                    if (lineCounter % 2 == 0)
                                    {
                                        if (addDefaultStylesWithinPreTags)
                                        {
                                            coloredCode += "<pre style=\"font: " + this.font + "; background:#F4F4F4; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                                        }
                                        else if (cssClassName != "")
                                        {
                                            coloredCode += "<pre class=\"" + cssClassName + "\" style=\"background:#F4F4F4;\">";
                                        }
                                        else
                                        {
                                            coloredCode += "<pre style=\"background:#F4F4F4; min-height: 1.2em; margin: 0;\">";
                                        }
                                    }
                                    else
                                    {
                                        if (addDefaultStylesWithinPreTags)
                                        {
                                            coloredCode += "<pre style=\"font: " + this.font + "; background:#FFFFFF; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                                        }
                                        else if (cssClassName != "")
                                        {
                                            coloredCode += "<pre class=\"" + cssClassName + "\" style=\"background:#FFFFFF;\">";
                                        }
                                        else
                                        {
                                            coloredCode += "<pre style=\"background:#FFFFFF; min-height: 1.2em; margin: 0;\">";
                                        }
                                    }

                                    spanOfLineNumber = hasLineNumber ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                                    coloredCode += spanOfLineNumber;
                                    separator = "";
                                }
                                else
                                {
                                    // Non-striped output, or a separator other than a newline:
                                    // colored word, then separator, then a line number only after
                                    // a newline.
                                    coloredCode += "<span style=\"color:#" + this.keywordColor + ";\">" + detectedWord.Replace("\"", "&quot;") + "</span>" + separator;
                                    spanOfLineNumber = hasLineNumber && separator == "\n" ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                                    coloredCode += spanOfLineNumber;
                                }
                            }
                            else if (cshrptypes.Count() >= 1)
                            {
                                // Type names get the same striped row switching as keywords, using
                                // typeColor instead of keywordColor.
                                if (isStriped && separator == "\n")
                                {
                                    coloredCode += "<span style=\"color:#" + this.typeColor + ";\">" + detectedWord.Replace("\"", "&quot;") + "</span></pre>" + separator;

                                    if (lineCounter % 2 == 0)
                                    {

                                        if (addDefaultStylesWithinPreTags)
                                        {
                                            coloredCode += "<pre style=\"font: " + this.font + "; background:#F4F4F4; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                                        }
                                        else if (cssClassName != "")
                                        {
                                            coloredCode += "<pre class=\"" + cssClassName + "\" style=\"background:#F4F4F4;\">";
                                        }
                                        else
                                        {
                                            coloredCode += "<pre style=\"background:#F4F4F4; min-height: 1.2em; margin: 0;\">";
                                        }
                                    }
                                    else
                                    {
                                        if (addDefaultStylesWithinPreTags)
                                        {
                                            coloredCode += "<pre style=\"font: " + this.font + "; background:#FFFFFF; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                                        }
                                        else if (cssClassName != "")
                                        {
                                            coloredCode += "<pre class=\"" + cssClassName + "\" style=\"background:#FFFFFF;\">";
                                        }
                                        else
                                        {
                                            coloredCode += "<pre style=\"background:#FFFFFF; min-height: 1.2em; margin: 0;\">";
                                        }
                                    }

                                    spanOfLineNumber = hasLineNumber ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                                    coloredCode += spanOfLineNumber;
                                    separator = "";
                                }
                                else
                                {
                                    coloredCode += "<span style=\"color:#" + this.typeColor + ";\">" + detectedWord.Replace("\"", "&quot;") + "</span>" + separator;
                                    spanOfLineNumber = hasLineNumber && separator == "\n" ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                                    coloredCode += spanOfLineNumber;
                                }
                            }
                            else
                            {
                                // Words in neither list are written uncolored. In striped mode a
                                // newline still closes the current row and opens the next.
                                if (isStriped && separator == "\n")
                                {
                                    coloredCode += detectedWord.Replace("\"", "&quot;") + "</pre>" + separator;

                                    if (lineCounter % 2 == 0)
                                    {

                                        if (addDefaultStylesWithinPreTags)
                                        {
                                            coloredCode += "<pre style=\"font: " + this.font + "; background:#F4F4F4; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                                        }
                                        else if (cssClassName != "")
                                        {
                                            coloredCode += "<pre class=\"" + cssClassName + "\" style=\"background:#F4F4F4;\">";
                                        }
                                        else
                                        {
                                            coloredCode += "<pre style=\"background:#F4F4F4; min-height: 1.2em; margin: 0;\">";
                                        }
                                    }
                                    else
                                    {

                                        if (addDefaultStylesWithinPreTags)
                                        {
                                            coloredCode += "<pre style=\"font: " + this.font + "; background:#FFFFFF; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                                        }
                                        else if (cssClassName != "")
                                        {
                                            coloredCode += "<pre class=\"" + cssClassName + "\" style=\"background:#FFFFFF;\">";
                                        }
                                        else
                                        {
                                            coloredCode += "<pre style=\"background:#FFFFFF; min-height: 1.2em; margin: 0;\">";
                                        }
                                    }

                                    spanOfLineNumber = hasLineNumber ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                                    coloredCode += spanOfLineNumber;
                                    separator = "";
                                }
                                else
                                {
                                    coloredCode += detectedWord.Replace("\"", "&quot;") + separator;
                                    spanOfLineNumber = hasLineNumber && separator == "\n" ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                                    coloredCode += spanOfLineNumber;
                                }
                            }
                        }

                        // VISUAL BASIC
                        else if (IsVBCode)
                        {
                            // OrdinalIgnoreCase compares character codes and ignores only case,
                            // with no culture rules.
                            var vbkeywords = from t in VBKeywords
                                             where string.Equals(t, detectedWord, StringComparison.OrdinalIgnoreCase)
                                             select t;


                            // Visual Basic keywords are checked before types, with the same
                            // striped row switching as the C# path.
                            if (vbkeywords.Count() >= 1)
                            {
                                if (isStriped && separator == "\n")
                                {
                                    coloredCode += "<span style=\"color:#" + this.keywordColor + ";\">" + detectedWord.Replace("\"", "&quot;") + "</span></pre>" + separator;

                                    if (lineCounter % 2 == 0)
                                    {
                                        if (addDefaultStylesWithinPreTags)
                                        {
                                            coloredCode += "<pre style=\"font: " + this.font + "; background:#F4F4F4; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                                        }
                                        else if (cssClassName != "")
                                        {
                                            coloredCode += "<pre class=\"" + cssClassName + "\" style=\"background:#F4F4F4;\">";
                                        }
                                        else
                                        {
                                            coloredCode += "<pre style=\"background:#F4F4F4; min-height: 1.2em; margin: 0;\">";
                                        }
                                    }
                                    else
                                    {
                                        if (addDefaultStylesWithinPreTags)
                                        {
                                            coloredCode += "<pre style=\"font: " + this.font + "; background:#FFFFFF; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                                        }
                                        else if (cssClassName != "")
                                        {
                                            coloredCode += "<pre class=\"" + cssClassName + "\" style=\"background:#FFFFFF;\">";
                                        }
                                        else
                                        {
                                            coloredCode += "<pre style=\"background:#FFFFFF; min-height: 1.2em; margin: 0;\">";
                                        }
                                    }

                                    spanOfLineNumber = hasLineNumber ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                                    coloredCode += spanOfLineNumber;
                                    separator = "";
                                }
                                else
                                {
                                    coloredCode += "<span style=\"color:#" + this.keywordColor + ";\">" + detectedWord.Replace("\"", "&quot;") + "</span>" + separator;
                                    spanOfLineNumber = hasLineNumber && separator == "\n" ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                                    coloredCode += spanOfLineNumber;
                                }
                            }
                            else if (cshrptypes.Count() >= 1)
                            {
                                // Type names in the Visual Basic path still come from CSharpTypes
                                // with exact case, so "int" is colored while "INT" or "Integer"
                                // stay plain.
                                if (isStriped && separator == "\n")
                                {
                                    coloredCode += "<span style=\"color:#" + this.typeColor + ";\">" + detectedWord.Replace("\"", "&quot;") + "</span></pre>" + separator;

                                    if (lineCounter % 2 == 0)
                                    {
                                        if (addDefaultStylesWithinPreTags)
                                        {
                                            coloredCode += "<pre style=\"font: " + this.font + "; background:#F4F4F4; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                                        }
                                        else if (cssClassName != "")
                                        {
                                            coloredCode += "<pre class=\"" + cssClassName + "\" style=\"background:#F4F4F4;\">";
                                        }
                                        else
                                        {
                                            coloredCode += "<pre style=\"background:#F4F4F4; min-height: 1.2em; margin: 0;\">";
                                        }
                                    }
                                    else
                                    {
                                        if (addDefaultStylesWithinPreTags)
                                        {
                                            coloredCode += "<pre style=\"font: " + this.font + "; background:#FFFFFF; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                                        }
                                        else if (cssClassName != "")
                                        {
                                            coloredCode += "<pre class=\"" + cssClassName + "\" style=\"background:#FFFFFF;\">";
                                        }
                                        else
                                        {
                                            coloredCode += "<pre style=\"background:#FFFFFF; min-height: 1.2em; margin: 0;\">";
                                        }
                                    }

                                    spanOfLineNumber = hasLineNumber ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                                    coloredCode += spanOfLineNumber;
                                    separator = "";
                                }
                                else
                                {
                                    coloredCode += "<span style=\"color:#" + this.typeColor + ";\">" + detectedWord.Replace("\"", "&quot;") + "</span>" + separator;
                                    spanOfLineNumber = hasLineNumber && separator == "\n" ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                                    coloredCode += spanOfLineNumber;
                                }
                            }
                            else
                            {
                                // Uncolored words in Visual Basic mode get the same striped
                                // newline handling as in C# mode.
                                if (isStriped && separator == "\n")
                                {
                                    coloredCode += detectedWord.Replace("\"", "&quot;") + "</pre>" + separator;

                                    if (lineCounter % 2 == 0)
                                    {
                                        if (addDefaultStylesWithinPreTags)
                                        {
                                            coloredCode += "<pre style=\"font: " + this.font + "; background:#F4F4F4; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                                        }
                                        else if (cssClassName != "")
                                        {
                                            coloredCode += "<pre class=\"" + cssClassName + "\" style=\"background:#F4F4F4;\">";
                                        }
                                        else
                                        {
                                            coloredCode += "<pre style=\"background:#F4F4F4; min-height: 1.2em; margin: 0;\">";
                                        }
                                    }
                                    else
                                    {
                                        if (addDefaultStylesWithinPreTags)
                                        {
                                            coloredCode += "<pre style=\"font: " + this.font + "; background:#FFFFFF; width:100%; margin: 0; min-height: 1.2em; direction:ltr\">";
                                        }
                                        else if (cssClassName != "")
                                        {
                                            coloredCode += "<pre class=\"" + cssClassName + "\" style=\"background:#FFFFFF;\">";
                                        }
                                        else
                                        {
                                            coloredCode += "<pre style=\"background:#FFFFFF; min-height: 1.2em; margin: 0;\">";
                                        }
                                    }

                                    spanOfLineNumber = hasLineNumber ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                                    coloredCode += spanOfLineNumber;
                                    separator = "";
                                }
                                else
                                {
                                    coloredCode += detectedWord.Replace("\"", "&quot;") + separator;
                                    spanOfLineNumber = hasLineNumber && separator == "\n" ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                                    coloredCode += spanOfLineNumber;
                                }
                            }
                        }
                        
                    }
                    catch
                    {
                        // If anything in the classification throws, the word is written uncolored
                        // with its separator and, after a newline, the next line number.
                        coloredCode += detectedWord.Replace("\"", "&quot;") + separator;
                        spanOfLineNumber = hasLineNumber && separator == "\n" ? string.Format("<span style=\"color:#606060;\">{0,4} : </span>", lineCounter) : "";

                        coloredCode += spanOfLineNumber;
                    }
                    // Clearing here keeps a word that has just been written from being written
                    // again in front of the next word.
                    detectedWord = "";//MUST
                    continue;
                }
                else
                {
                    // Characters that are not separators, quotes or comment markers are appended
                    // to the word being built.
                    detectedWord += initialCode[i];
                }
            }

            // Emptied so that the fallback in the catch below appends nothing after a leftover
            // word.
            separator = "";

            // An unclosed literal or comment at the end of input still has an open span. It is
            // closed here, and in striped mode the last row's pre is closed too.
            if (inString && !isStriped)
            {
                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span>";
            }
            else if (inString && isStriped)
            {
                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span></pre>";
            }
            if (inChar && !isStriped)
            {
                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span>";
            }
            else if (inChar && isStriped)
            {
                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span></pre>";
            }
            if (inLineComment && !isStriped)
            {
                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span>";
            }
            else if (inLineComment && isStriped)
            {
                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span></pre>";
            }
            if (inBlockComment && !isStriped)
            {
                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span>";
            }
            else if (inBlockComment && isStriped)
            {
                coloredCode += detectedWord.Replace("\"", "&quot;") + "</span></pre>";
            }
            // The buffered text of an unclosed literal or comment was just written, so it is
            // dropped before the leftover-word step.
            if (inString || inChar || inLineComment || inBlockComment)
            {
                detectedWord = "";
            }
            // A word still pending after the loop is classified by the same list rules as inside
            // it, but is written without a separator or line number.
            if (detectedWord != "")
            {
                try
                {
                    wordEnded = false;

                    var cshrptypes = from t in CSharpTypes
                                     where t == detectedWord
                                     select t;

                    if (IsCSharpCode == false && IsVBCode == false)
                    {
                        coloredCode += detectedWord.Replace("\"", "&quot;");
                        detectedWord = "";
                    }
                    else if (IsCSharpCode)
                    {
                        var cshrpkeywords = from t in CSharpKeywords
                                            where t == detectedWord
                                            select t;
                        // Same priority as in the loop: keyword first, then type, otherwise the
                        // word is written plain.
                        if (cshrpkeywords.Count() >= 1)
                        {
                            //keyword;
                            coloredCode += "<span style=\"color:#" + this.keywordColor + ";\">" + detectedWord + "</span>";
                        }
                        else if (cshrptypes.Count() >= 1)
                        {
                            coloredCode += "<span style=\"color:#" + this.typeColor + ";\">" + detectedWord + "</span>";
                        }
                        else
                        {
                            coloredCode += detectedWord;
                        }
                    }

                    // VISUAL BASIC
                    else if (IsVBCode)
                    {
                        var vbkeywords = from t in VBKeywords
                                         where string.Equals(t, detectedWord, StringComparison.OrdinalIgnoreCase)
                                         select t;
                        // Case-insensitive keyword match first, then exact-case type match, as in
                        // the loop.
                        if (vbkeywords.Count() >= 1)
                        {
                            coloredCode += "<span style=\"color:#" + this.keywordColor + ";\">" + detectedWord + "</span>";
                        }
                        else if (cshrptypes.Count() >= 1)
                        {
                            coloredCode += "<span style=\"color:#" + this.typeColor + ";\">" + detectedWord + "</span>";
                        }
                        else
                        {
                            coloredCode += detectedWord;
                        }
                    }

                }
                catch
                {
                    coloredCode += detectedWord.Replace("\"", "&quot;") + separator;
                }

            }
            detectedWord = "";

            // In striped mode the last row is closed here only when no literal or comment was
            // open, because those cases already closed it above. Striped mode has set addPreTag to
            // false by now, so the second branch only serves single-pre output.
            if (isStriped && !inString && !inChar && !inLineComment && !inBlockComment)
            {
                coloredCode += "</pre>";
            }
            else if (addPreTag)
            {
                coloredCode += "</pre>";
            }

            return coloredCode;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Trimmed on assignment. A null value throws NullReferenceException from Trim, as it does
        /// in the other string setters here.
        /// </summary>
        public string Font
        {
            get { return this.font; }
            set { this.font = value.Trim(); }
        }

        /// <summary>
        /// Expected to be a hex color without '#', since ParseCode writes it right after '#'. A
        /// trimmed value longer than six characters, such as "#FFFFFF", is replaced by a fixed
        /// six-digit default, while shorter values such as "FFF" are kept as given.
        /// </summary>
        public string PreTagBackgroundColor
        {
            get { return backGroundColorOfPreTag; }
            set
            {
                if (value.Trim().Length > 6)
                {
                    backGroundColorOfPreTag = "FBEDBB";
                }
                else
                {
                    backGroundColorOfPreTag = value.Trim();
                }
            }
        }

        /// <summary>
        /// Trimmed, then placed after '#' in the style of every keyword span.
        /// </summary>
        public string KeywordsColor
        {
            get { return keywordColor; }
            set { keywordColor = value.Trim(); }
        }

        /// <summary>
        /// Trimmed, then placed after '#' in the span style of string and character literals.
        /// </summary>
        public string StringColor
        {
            get { return stringColor; }
            set { stringColor = value.Trim(); }
        }

        /// <summary>
        /// Trimmed, then placed after '#' in the span style of words matched in CSharpTypes.
        /// </summary>
        public string TypeColor
        {
            get { return typeColor; }
            set { typeColor = value.Trim(); }
        }

        /// <summary>
        /// Trimmed, then placed after '#' in the span style of line and block comments.
        /// </summary>
        public string CommentsColor
        {
            get { return commentColor; }
            set { commentColor = value.Trim(); }
        }

        /// <summary>
        /// Turning this on also makes the next ParseCode call set AddPreTag to false.
        /// </summary>
        public bool IsStriped
        {
            get { return this.isStriped; }
            set { this.isStriped = value; }
        }

        public bool HasLineNumber
        {
            get { return this.hasLineNumber; }
            set { this.hasLineNumber = value; }
        }

        /// <summary>
        /// Has no effect while IsStriped is true, and ParseCode resets it to false in that case.
        /// </summary>
        public bool AddPreTag
        {
            get { return this.addPreTag; }
            set { this.addPreTag = value; }
        }

        /// <summary>
        /// Affects only the single wrapping pre element, not striped rows.
        /// </summary>
        public bool AddBackgroundColorToPreTag
        {
            get { return this.addBackgroundColorToPreTag; }
            set { this.addBackgroundColorToPreTag = value; }
        }
        /// <summary>
        /// Used only when AddDefaultStylesWithinPreTags is false, because the default styles are
        /// checked first.
        /// </summary>
        public string CssClassName
        {
            get { return this.cssClassName; }
            set { this.cssClassName = value.Trim(); }
        }

        public bool AddDefaultStylesWithinPreTags
        {
            get { return this.addDefaultStylesWithinPreTags; }
            set {
                // Setting this to true empties CssClassName, and setting it back to false does not
                // restore the previous class name.
                this.addDefaultStylesWithinPreTags = value;
                if (this.addDefaultStylesWithinPreTags) { this.cssClassName = ""; } }
        }

        #endregion //Properties
    }
}
