/*
 * Turns the server's time-control XML reply into a speed and a paused-with-frame-capture flag. It
 * returns false with a message when the reply is not XML or either value is missing or unreadable;
 * the properties change only on full success, so a failed read keeps the last good state.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Client
{
    /// <summary>
    /// The server's time-control state, read from its /TC/Settings.xml reply:
    /// &lt;TimeControlSettings&gt;&lt;Speed&gt;1&lt;/Speed&gt;&lt;PausedWithFrameCapture&gt;False&lt;/PausedWithFrameCapture&gt;&lt;/TimeControlSettings&gt;
    /// </summary>
    public class TimeControlSettings
    {
        /// <summary>
        /// The playback speed; 0 means paused.
        /// </summary>
        public float Speed { get; private set; }

        public bool PausedWithFrameCapture { get; private set; }

        public bool FromXML(string xml, out string errorMessage)
        {
            errorMessage = string.Empty;
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, LoadXml fetches no external DTD or entity that the reply might
            // name.
            xmlDocument.XmlResolver = null;
            try
            {
                xmlDocument.LoadXml(xml);
            }
            catch
            {
                // CheckForError may fill errorMessage from the reply itself; the generic text is
                // used only when it stays empty.
                ServerComms.Instance.CheckForError(xml, ref errorMessage);
                if (errorMessage == string.Empty)
                {
                    errorMessage = "Invalid time control settings received from server.";
                }
                return false;
            }

            XmlNode speedNode = xmlDocument.SelectSingleNode("/TimeControlSettings/Speed");
            XmlNode pausedNode = xmlDocument.SelectSingleNode("/TimeControlSettings/PausedWithFrameCapture");
            float speed;
            bool paused;
            // Speed is read with the invariant culture, so "0.5" is one half on any client locale;
            // bool.TryParse takes "True" or "false" but not "1".
            if (speedNode == null || !float.TryParse(speedNode.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out speed)
                || pausedNode == null || !bool.TryParse(pausedNode.InnerText, out paused))
            {
                errorMessage = "Error reading Speed or PausedWithFrameCapture in time control settings.";
                return false;
            }

            Speed = speed;
            PausedWithFrameCapture = paused;
            return true;
        }
    }
}
