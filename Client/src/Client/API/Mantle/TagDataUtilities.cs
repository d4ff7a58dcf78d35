/*
 * Strips inline markup tags from a tag data string and returns the plain text plus one
 * TagDataMarkupElement per tag found. The loop walks the input one character at a time. At a '<'
 * it tests each tag kind in its range. When an opening tag has a close tag of the same kind later
 * in the string, the whole span becomes an element, and scanning resumes after the close tag.
 * Every other character is copied unchanged, and the method always returns true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Client.API.Mantle
{
    /// <summary>
    /// Provides utility methods for working with tag data.
    /// </summary>
    public class TagDataUtilities
    {
        /// <summary>
        /// Extracts the markup from tag data string.
        /// </summary>
        /// <param name="inTagDataString">The in tag data string.</param>
        /// <param name="ioTagData">The io tag data.</param>
        /// <param name="outTrimmedString">The out trimmed string.</param>
        /// <returns></returns>
        public static bool ExtractMarkupFromTagDataString(string inTagDataString, out List<TagDataMarkupElement> ioTagData, out string outTrimmedString)
        {
            int i = 0;
            string tagDataString = inTagDataString;
            StringBuilder sb = new StringBuilder();
            List<TagDataMarkupElement> tagDataElementList = new List<TagDataMarkupElement>();

            while (i < tagDataString.Length)
            {
                bool bAppendToString = true;
                if (tagDataString[i] == '<')
                {
                    int tagCount = (int)eMarkupTag.color + 1;
                    for (eMarkupTag tag = eMarkupTag.color; tag < ((eMarkupTag)tagCount); tag++)
                    {
                        string tagName = tag.ToString();
                        string openTag = string.Format("<{0}", tagName);
                        string closeTag = string.Format("</{0}>", tagName);
                        // A tag kind is skipped when too few characters remain for '<' plus its
                        // name, which keeps the Substring below in range.
                        if (i + tagName.Length + 1 > tagDataString.Length)
                        {
                            continue;
                        }
                        string trialString = tagDataString.Substring(i, tagName.Length + 1);
                        if (trialString.Equals(openTag))
                        {
                            // The opening tag pairs with the first close tag of its kind after i.
                            int closeTagIndex = tagDataString.IndexOf(closeTag, i);
                            int endMarkupIndex = closeTagIndex + closeTag.Length;

                            if (endMarkupIndex > i && closeTagIndex != -1)
                            {
                                int length = endMarkupIndex - i;
                                string markupString = inTagDataString.Substring(i, length);

                                // For example, take "a<color v=\"1\">hi</color>b" with i=1. The
                                // close tag starts at 16, so length is 23. Inside the markup, '>'
                                // is at 12, so the content runs from 13 up to the '<' at 15. That
                                // gives "hi", read from input offset 14.
                                int contentStartIndex = markupString.IndexOf(">", 0) + 1;
                                int contentEndIndex = markupString.IndexOf("<", contentStartIndex);
                                // An opening tag without its own ">" is copied as plain text.
                                if (contentEndIndex == -1)
                                {
                                    // This continue moves on to the next tag kind, not the next
                                    // character. If no kind consumes the '<', it is copied as
                                    // text.
                                    continue;
                                }
                                int contentLength = contentEndIndex - contentStartIndex;
                                string content = inTagDataString.Substring(i + contentStartIndex, contentLength);

                                // The start index is sb.Length, a position in the trimmed output
                                // rather than in the input. In the example it is 1, and the output
                                // becomes "ahib".
                                TagDataMarkupElement tagElement = new TagDataMarkupElement(tag, markupString, content, sb.Length);
                                // xml markup is recorded as an element, but its content is left
                                // out of the trimmed text.
                                if (tagElement.MarkupType != eMarkupTag.xml)
                                {
                                    sb.Append(content);
                                }
                                tagDataElementList.Add(tagElement);
                                // This jumps past the close tag, so no markup characters reach the
                                // output.
                                i += length;
                                bAppendToString = false;
                                break;
                            }
                        }
                    }
                }
                //just append this character
                if (bAppendToString)
                {
                    // This is reached for ordinary characters and for any '<' that no tag kind
                    // consumed.
                    sb.Append(inTagDataString[i]);
                    i++;
                }
            }

            outTrimmedString = sb.ToString();
            ioTagData = tagDataElementList;
            return true;
        }
    }
}
