// Stand-in for the lexing of the outside ScintillaNet editor control (see Scintilla.cs): the lexer
// chosen for the text gives each character a style number, words from the keyword sets included.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ScintillaNet
{
    public enum Lexer
    {
        Null = 0,
        Cpp = 1,
        Asm = 2,
        ErrorList = 3
    }

    /// <summary>
    /// Style numbers as the callers use them. C/C++: 0 default, 1 comment, 2 line comment, 3 doc
    /// comment, 4 number, 5 keyword (set 0), 6 string, 7 character, 9 preprocessor, 10 operator,
    /// 11 identifier, 16 secondary keyword (set 1), 19 global class (set 19, the entry point name
    /// the callers put there). Assembly: 1 comment (';' or "//"), 2 number, 6 instruction (set 0).
    /// Error list: 3 for a line in the compiler's "file(line[,column]): message" form, else 0.
    /// </summary>
    public class Lexing
    {
        private static readonly Regex CompilerMessage = new Regex(@"^[^\n]*\(\d+(,\d+)*\)\s*:");
        /// <summary>
        /// Scintilla takes keyword sets 0 to 8 only, and its C++ lexer reads global classes from
        /// set 3. The set 19 that styles its words 19 belongs to this stub alone, and real
        /// Scintilla ignores a list given for set 19.
        /// </summary>
        private static readonly Dictionary<int, byte> CppKeywordStyles = new Dictionary<int, byte> { { 0, 5 }, { 1, 16 }, { 19, 19 } };
        private static readonly Dictionary<int, byte> AsmKeywordStyles = new Dictionary<int, byte> { { 0, 6 } };
        private readonly Scintilla owner;
        private readonly Dictionary<int, HashSet<string>> keywordSets = new Dictionary<int, HashSet<string>>();
        private Lexer lexer = Lexer.Null;

        internal Lexing(Scintilla owner)
        {
            this.owner = owner;
        }

        public Lexer Lexer
        {
            get
            {
                return this.lexer;
            }
            set
            {
                this.lexer = value;
                this.owner.RequestRestyle();
            }
        }

        /// <summary>
        /// Replaces a keyword set with the space-separated words of a list (null or empty for none).
        /// </summary>
        public void SetKeywords(int keywordSet, string list)
        {
            this.keywordSets[keywordSet] = new HashSet<string>((list ?? string.Empty).Split(new[] { ' ', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
            this.owner.RequestRestyle();
        }

        internal byte[] Lex(string text)
        {
            byte[] styles = new byte[text.Length];
            switch (this.lexer)
            {
                case Lexer.Cpp:
                    this.LexCpp(text, styles);
                    break;
                case Lexer.Asm:
                    this.LexAsm(text, styles);
                    break;
                case Lexer.ErrorList:
                    LexErrorList(text, styles);
                    break;
            }
            return styles;
        }

        private void LexCpp(string text, byte[] styles)
        {
            bool lineStart = true;
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int end = i + 1;
                byte style = 0;
                if (c == '/' && At(text, i + 1, '*'))
                {
                    int close = text.IndexOf("*/", i + 2, System.StringComparison.Ordinal);
                    end = close < 0 ? text.Length : close + 2;
                    style = (byte)(At(text, i + 2, '*') && !At(text, i + 3, '/') ? 3 : 1);
                }
                else if (c == '/' && At(text, i + 1, '/'))
                {
                    end = LineEndFrom(text, i);
                    style = 2;
                }
                else if (c == '#' && lineStart)
                {
                    end = LineEndFrom(text, i);
                    style = 9;
                }
                else if (c == '"' || c == '\'')
                {
                    // An unclosed string or character runs to the line end and keeps style 6 or 7
                    // here. Scintilla's C++ lexer gives it style 12 (a string left open at the
                    // line end).
                    while (end < text.Length && text[end] != c && text[end] != '\n')
                    {
                        end += text[end] == '\\' ? 2 : 1;
                    }
                    end = System.Math.Min(text.Length, end + 1);
                    style = (byte)(c == '"' ? 6 : 7);
                }
                else if (char.IsDigit(c) || (c == '.' && end < text.Length && char.IsDigit(text[end])))
                {
                    end = WordEndFrom(text, i, true);
                    style = 4;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    end = WordEndFrom(text, i, false);
                    style = this.KeywordStyle(text.Substring(i, end - i), CppKeywordStyles, 11);
                }
                else if (!char.IsWhiteSpace(c))
                {
                    style = 10;
                }

                for (int j = i; j < end; j++)
                {
                    styles[j] = style;
                }
                if (c == '\n' || (end > i + 1 && text[end - 1] == '\n'))
                {
                    lineStart = true;
                }
                else if (!char.IsWhiteSpace(c))
                {
                    lineStart = false;
                }
                i = end;
            }
        }

        /// <summary>
        /// Scintilla's assembler lexer gives strings 3, operators 4 and other identifiers 5, and it
        /// styles keyword sets beyond set 0. This lexer leaves all of these at style 0.
        /// </summary>
        private void LexAsm(string text, byte[] styles)
        {
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int end = i + 1;
                byte style = 0;
                if (c == ';' || (c == '/' && At(text, i + 1, '/')))
                {
                    end = LineEndFrom(text, i);
                    style = 1;
                }
                else if (char.IsDigit(c))
                {
                    end = WordEndFrom(text, i, true);
                    style = 2;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    end = WordEndFrom(text, i, false);
                    style = this.KeywordStyle(text.Substring(i, end - i), AsmKeywordStyles, 0);
                }
                for (int j = i; j < end; j++)
                {
                    styles[j] = style;
                }
                i = end;
            }
        }

        /// <summary>
        /// Scintilla's error list lexer tells many message forms apart by style. This one marks
        /// only the compiler form and leaves every other line at 0.
        /// </summary>
        private static void LexErrorList(string text, byte[] styles)
        {
            int start = 0;
            while (start < text.Length)
            {
                int end = LineEndFrom(text, start);
                if (CompilerMessage.IsMatch(text.Substring(start, end - start)))
                {
                    for (int j = start; j < end; j++)
                    {
                        styles[j] = 3;
                    }
                }
                start = end + 1;
            }
        }

        private byte KeywordStyle(string word, Dictionary<int, byte> setStyles, byte otherStyle)
        {
            foreach (KeyValuePair<int, byte> setStyle in setStyles)
            {
                HashSet<string> words;
                if (this.keywordSets.TryGetValue(setStyle.Key, out words) && words.Contains(word))
                {
                    return setStyle.Value;
                }
            }
            return otherStyle;
        }

        private static bool At(string text, int index, char c)
        {
            return index < text.Length && text[index] == c;
        }

        private static int LineEndFrom(string text, int index)
        {
            int end = text.IndexOf('\n', index);
            return end < 0 ? text.Length : end;
        }

        private static int WordEndFrom(string text, int index, bool number)
        {
            int end = index;
            while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_' || (number && text[end] == '.')))
            {
                end++;
            }
            return end;
        }
    }
}
