/*
 * Declares the XML shape of a counter selection: a root element named CounterSelection that holds
 * a list of selected counters, each identified only by its name.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Client
{
    public class SelectedCounter
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

    }

    [System.Xml.Serialization.XmlRoot("CounterSelection")]
    public class SelectedCounters
    {
        List<SelectedCounter> counters = new List<SelectedCounter>();

        public List<SelectedCounter> Counters
        {
            get { return counters; }
            // The setter keeps the given list itself and does not copy it.
            set { counters = value; }
        }
    }
}
