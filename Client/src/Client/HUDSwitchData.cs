using System;
using System.Xml;
using System.Windows.Forms;

namespace Client
{
	public class HUDSwitchData
	{
		private string command = string.Empty;

		public HUDSwitchData(string command)
		{
			this.command = command;
		}

		public bool Show { get; set; }

		public void UpdateHUD()
		{
			StringCommand command = new StringCommand(this.command + "=" + Show.ToString(),
				ServerCommand.CommType.SYNCH, "HUD Controls", false);

			if(false == ServerComms.Instance.ProcessCommand(command, false))
				MainForm.Instance.ReportError(command.ErrorString, string.Empty);
		}

		/// <summary>
		/// Applies a saved on/off state to a checkbox.
		/// </summary>
		public void ExtractLayoutData(XmlNode node, CheckBox checkBox)
		{
			//if checkbox is null we don't process - this is used for HUD items 
			// that the current API don't support e.g. AMP
			if (checkBox != null)
			{
				// Disabled while Checked is set, likely so handlers can tell a layout load from a
				// user click; non-boolean text throws.
				checkBox.Enabled = false;
				checkBox.Checked = Convert.ToBoolean(node.InnerText);
				checkBox.Enabled = true;
			}
		}
	}
}
