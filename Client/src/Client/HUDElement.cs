/*
 * Keeps the position and visibility of one HUD element and sends them to the server only when they
 * change. InitializeFromXML fills the element from a layout node and builds the command prefix.
 * The Visible setter and SetPosition raise the modified flag only when a value really changes.
 * UpdateHUD sends the state as a SYNCH command, and GetUpdateHUDData returns it as a delimited
 * record. Each of those two clears the flag, so whichever runs first consumes a pending change.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

namespace Client
{
	public class HUDElement
	{

		/// <summary>
		/// Command prefix built in InitializeFromXML; UpdateHUD appends the query fields to it.
		/// </summary>
		private string command = string.Empty;

		private Rectangle rect;
		private bool modified = false;
		private bool visible = false;

		//constructor
		public HUDElement()
		{
			Stage = string.Empty;
			Name = string.Empty;
			// -1 means no index, and InitializeFromXML then leaves the index out of both the
			// command and the name.
			Index = -1;
			Visible = false;
			Brush = Brushes.Black;
			FillBrush = Brushes.LightGray;
		}

		public string Stage { get; private set; }

		public string Name { get; private set; }

		public int Index { get; private set; }

		public bool Visible
		{
			set
			{
				if (visible != value)
				{
					modified = true;
					visible = value;
				}
			}

			get
			{
				return visible;
			}
		}

		public Rectangle Rect
		{
			get
			{
				return rect;
			}
		}

		public Brush Brush
		{
			get;
			private set;
		}

		public Brush FillBrush
		{
			get;
			private set;
		}

		public void InitializeFromXML(XmlNode node, string stage, bool modified)
		{
			Stage = stage;
		
			int index = 0;
			// If the attribute does not parse, Index keeps its earlier value. With stage "vs",
			// name "Foo" and index 2, the name becomes "vs Foo2" and the prefix becomes
			// "/FD/Pipeline/VS/<path>/2/".
			if (int.TryParse(node.Attributes["index"].Value, out index))
				Index = index;

			Name = Stage + " " + node.Attributes["name"].Value;

			if (Index >= 0)
			{
				command = "/FD/Pipeline/" + stage.ToUpper() + "/" + node.Attributes["path"].Value + "/" + Index.ToString() + "/";
				Name = Name + Index.ToString();
			}
			else
			{
				command = "/FD/Pipeline/" + stage.ToUpper() + "/" + node.Attributes["path"].Value + "/";
			}

			XmlNode nodeShow = node.SelectSingleNode("./show");
			XmlNode nodeTop = node.SelectSingleNode("./top");
			XmlNode nodeLeft = node.SelectSingleNode("./left");
			XmlNode nodeWidth = node.SelectSingleNode("./width");
			XmlNode nodeHeight = node.SelectSingleNode("./height");

			if(	null == nodeShow ||
				null == nodeTop ||
				null == nodeLeft ||
				null == nodeWidth ||
				null == nodeHeight)
			{
				// If any of the five children is missing, rect stays unchanged and the modified
				// override below is skipped.
				return;
			}

			bool visible = false;
			if (bool.TryParse(nodeShow.InnerText, out visible))
				this.Visible = visible;

			rect.Y = int.Parse(nodeTop.InnerText);
			rect.X = int.Parse(nodeLeft.InnerText);
			rect.Width = int.Parse(nodeWidth.InnerText);
			rect.Height = int.Parse(nodeHeight.InnerText);

			// Replaces any flag the Visible setter raised, so the caller decides whether the
			// loaded values count as pending.
			this.modified = modified;
		}

		public void SetPosition(bool visible, int row, int column, int height, int width, int border)
		{
			// Grid placement: row 1, column 2, height 20, width 30 and border 5 give top 1*25+5 =
			// 30 and left 2*35+5 = 75.
			SetPosition(visible, row * (height + border) + border, column * (width + border) + border, width, height);
		}

		public void SetPosition(bool visible, int top, int left, int width, int height)
		{

			Visible = visible;

			if (rect.Top == top && rect.Left == left && rect.Width == width && rect.Height == height)
				return;

			modified = true;

			rect.Y = top;
			rect.X = left;
			rect.Width = width;
			rect.Height = height;
		}


		public void UpdateHUD()
		{
			if (modified)
			{
				StringCommand command = new StringCommand(this.command +
					"show=" + Visible.ToString() +
					"&top=" + rect.Top.ToString() +
					"&left=" + rect.Left.ToString() +
					"&width=" + rect.Width.ToString() +
					"&height=" + rect.Height.ToString(),
					ServerCommand.CommType.SYNCH, "HUD Controls", false);

				ServerComms.Instance.ProcessCommand(command, false);

				modified = false;
			}
		}

		public string GetUpdateHUDData()
		{
			string uri = string.Empty;


			if(modified)
			{
				string cs = ",";

				// For example "2,True,30,75,30,20;". An unmodified element yields an empty string.
				uri = Index.ToString() + cs +
						Visible.ToString() + cs +
						rect.Top.ToString() + cs +
						rect.Left.ToString() + cs +
						rect.Width.ToString() + cs +
						rect.Height.ToString() +
						";";

				modified = false;
			}

			return uri;
		}
	}
}
