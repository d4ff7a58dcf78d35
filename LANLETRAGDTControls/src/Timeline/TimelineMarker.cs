/*
 * Holds a timeline marker's timestamp and color, both set only at construction.
 */
using System.Drawing;

namespace LANLETRA.GDTControls.Timeline
{
	public class TimelineMarker
	{
		public TimelineMarker(ulong timeStamp, Color color)
		{
			this.Timestamp = timeStamp;
			this.Color = color;
		}

		public ulong Timestamp { get; private set; }
		public Color Color { get; private set; }
	}
}
