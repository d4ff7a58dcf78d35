using System;
using System.Collections.Generic;

namespace Client.API.Mantle
{
    /// <summary>
    /// Defines an element of information within tag data, with markup tag info available.
    /// </summary>
    public class TagDataMarkupElement
    {
        /// <summary>
        /// Gets or sets the content string.
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Gets the type of the markup.
        /// </summary>
        public eMarkupTag MarkupType
        {
            get
            {
                return mMarkupType;
            }
        }

        /// <summary>
        /// Gets the full markup string, valid for parsing.
        /// </summary>
        public string MarkupString { get; private set; }

        /// <summary>
        /// Gets the start index (inclusive).
        /// </summary>
        public int StartIndex
        {
            get
            {
                return mContentStartIndex;
            }
        }

        /// <summary>
        /// Gets the end index (exclusive).
        /// </summary>
        public int EndIndex
        {
            get
            {
                return mContentEndIndex;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inTagType">The markup tag type.</param>
        /// <param name="inMarkupString">The full markup string.</param>
        /// <param name="inContents">The contents.</param>
        /// <param name="inContentStartIndex">The content start index.</param>
        public TagDataMarkupElement(eMarkupTag inTagType, string inMarkupString, string inContents, int inContentStartIndex = 0)
        {
            // ParseAttributes reads MarkupString and mMarkupType, so both are set before it runs
            // at the end.
            mMarkupType = inTagType;
            MarkupString = inMarkupString;
            Content = inContents;

            // Positions refer to the trimmed output text, not the raw markup. EndIndex is
            // exclusive, so content "abc" starting at 5 gives EndIndex 8.
            mContentStartIndex = inContentStartIndex;
            mContentEndIndex = mContentStartIndex + inContents.Length;

            ParseAttributes();
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="inAttributeName">Name of the in attribute.</param>
        /// <param name="inAttributeValue">The in attribute value.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public void AddAttribute(string inAttributeName, string inAttributeValue)
        {
            // Keys compare case-sensitively. A duplicate name throws instead of overwriting the
            // existing value.
            if (!mAttributes.ContainsKey(inAttributeName))
            {
                mAttributes.Add(inAttributeName, inAttributeValue);
                return;
            }
            throw new Exception(string.Format("Attempted to add duplicate attribute with key '{0}'.", inAttributeName));
        }

        /// <summary>
        /// Gets the attribute value by name.
        /// </summary>
        /// <param name="inAttributeName">Name of the in attribute.</param>
        /// <returns></returns>
        public string GetAttributeValueByName(string inAttributeName)
        {
            if (!mAttributes.ContainsKey(inAttributeName))
            {
                // A missing name returns an empty string, the same as an attribute written with an
                // empty value.
                return string.Empty;
            }
            return mAttributes[inAttributeName];
        }

        /// <summary>
        /// Parses the attributes.
        /// </summary>
        private void ParseAttributes()
        {
            // Rebuilt on each call, so attributes come only from MarkupString.
            mAttributes = new Dictionary<string, string>();

            string markupString = MarkupString;

            // Attributes are the text after "<tagname" up to the first ">" that follows it, so
            // <color a="1" b="2"> yields a=1 and b=2.
            string targetString = string.Format("<{0}", mMarkupType.ToString());
            int attributesStartIndex = markupString.IndexOf(targetString) + targetString.Length;

            int attributesEndIndex = markupString.IndexOf(">", attributesStartIndex);
            int attributesLength = attributesEndIndex - attributesStartIndex;

            string attributes = markupString.Substring(attributesStartIndex, attributesLength);

            // Runs of spaces produce no empty entries, and a tag with no attributes yields none.
            string[] attributeList = attributes.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (attributeList.Length > 0)
            {
                foreach (string singleAttribute in attributeList)
                {
                    // Each piece must read key=value, because a piece without "=" makes
                    // keyValuePair[1] throw. Quotes are stripped from the value.
                    string[] keyValuePair = singleAttribute.Split(new char[] { '=' }, System.StringSplitOptions.RemoveEmptyEntries);
                    string key = keyValuePair[0];
                    string value = keyValuePair[1].Replace("\"", string.Empty);
                    AddAttribute(key, value);
                }
            }
        }

        /// <summary>
        /// The attributes
        /// </summary>
        private Dictionary<string, string> mAttributes;

        /// <summary>
        /// The type of the markup
        /// </summary>
        private eMarkupTag mMarkupType;

        /// <summary>
        /// The content start index
        /// </summary>
        private int mContentStartIndex;

        /// <summary>
        /// The content end index
        /// </summary>
        private int mContentEndIndex;
    }
}
