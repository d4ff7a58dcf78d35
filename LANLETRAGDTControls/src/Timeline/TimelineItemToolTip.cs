/*
 * Holds an ordered list of name/value pairs plus free-form text for a timeline item's tooltip, and
 * acts as its own enumerator over the pairs. GetEnumerator returns this same object, so every
 * foreach shares one position field. An enumeration that runs to the end resets that position, so
 * the next one starts again from the first pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LANLETRA.GDTControls.Timeline {
    public class TimelineItemToolTip : IEnumerable, IEnumerator {
        private List<KeyValuePair<string, string>> tooltipItems;
        private int enumeratorPos = -1;

        public TimelineItemToolTip() {
            tooltipItems = new List<KeyValuePair<string, string>>();
            AdditionalText = string.Empty;
        }

        public string AdditionalText {
            get;
            set;
        }

        public int Count {
            get { return tooltipItems.Count; }
        }

        /// <summary>
        /// A tooltip has content when it holds at least one pair or some additional text.
        /// </summary>
        public bool IsValid {
            get { return (Count > 0) || (!string.IsNullOrEmpty(AdditionalText)); }
        }

        /// <summary>
        /// Returns the boxed KeyValuePair at the current position, or null before the first
        /// MoveNext and after a reset.
        /// </summary>
        public object Current {
            get {
                if ((enumeratorPos >= 0) && (enumeratorPos < tooltipItems.Count)) {
                    return tooltipItems[enumeratorPos];
                }

                return null;
            }
        }

        public void Add(string name, string value) {
            tooltipItems.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Out-of-range indexes are ignored here; GetName and GetValue below likewise return an
        /// empty string for them.
        /// </summary>
        public void Remove(int index) {
            if ((index >= 0) && (index < tooltipItems.Count)) {
                tooltipItems.RemoveAt(index);
            }
        }

        public string GetName(int index) {
            if ((index > -1) && (index < tooltipItems.Count)) {
                return tooltipItems[index].Key;
            }

            return string.Empty;
        }

        public string GetValue(int index) {
            if ((index > -1) && (index < tooltipItems.Count)) {
                return tooltipItems[index].Value;
            }

            return string.Empty;
        }

        public void Clear() {
            tooltipItems.Clear();
            AdditionalText = string.Empty;
        }

        public IEnumerator GetEnumerator() {
            return this;
        }

        /// <summary>
        /// With two pairs, the position goes from -1 to 0 and then to 1, returning true each time.
        /// The third call finds that 1 is not below 1, resets to -1 and returns false.
        /// </summary>
        public bool MoveNext() {
            if (enumeratorPos < (tooltipItems.Count - 1)) {
                enumeratorPos++;
                return true;
            }

            enumeratorPos = -1;
            return false;
        }

        public void Reset() {
            enumeratorPos = -1;
        }
    }
}
