/*
 * Serializable holder for the main window's saved placement. It defaults to a maximized window,
 * 640 by 480, at location (0, 0), and each property simply wraps its backing field.
 */
using System;
using System.Drawing;

namespace Client
{
	[Serializable]
	public class MainFormSettings
	{
		public MainFormSettings()
		{
			MainFormMaximized = true;
			MainFormSize = new System.Drawing.Size(640, 480);
			MainFormLocation = new System.Drawing.Point(0, 0);
		}

		private Point _MainFormLocation;
		public Point MainFormLocation
		{
			get { return _MainFormLocation; }
			set { _MainFormLocation = value; }
		}

		private Size _MainFormSize;
		public Size MainFormSize
		{
			get { return _MainFormSize; }
			set { _MainFormSize = value; }
		}

		private bool _MainFormMaximized;
		public bool MainFormMaximized
		{
			get { return _MainFormMaximized; }
			set { _MainFormMaximized = value; }
		}
	}
}
