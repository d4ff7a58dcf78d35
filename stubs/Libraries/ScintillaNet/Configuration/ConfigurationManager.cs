// Stand-in for the language configuration of the outside ScintillaNet editor control (see
// ../Scintilla.cs): naming a language picks its lexer.
namespace ScintillaNet.Configuration
{
    public class ConfigurationManager
    {
        private readonly Scintilla owner;
        private string language;

        internal ConfigurationManager(Scintilla owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The language of the text: "asm" lexes assembly, "cs", "cpp" and "c" lex C-like code,
        /// any other name leaves the text unstyled.
        /// </summary>
        public string Language
        {
            get
            {
                return this.language;
            }
            set
            {
                this.language = value;
                switch (value)
                {
                    case "asm":
                        this.owner.Lexing.Lexer = Lexer.Asm;
                        break;
                    case "cs":
                    case "cpp":
                    case "c":
                        this.owner.Lexing.Lexer = Lexer.Cpp;
                        break;
                    default:
                        this.owner.Lexing.Lexer = Lexer.Null;
                        break;
                }
            }
        }
    }
}
