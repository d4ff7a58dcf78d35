/*
 * A Windows Forms panel that mirrors frame-capture settings held by a server. UpdateView reads
 * each setting with a synchronous "/FC/<name>" query and sets the matching check box or text box.
 * User edits go back as "/FC?<name>=<value>" commands through HandleCommand. While a control is
 * being filled from the server its Tag is non-null, so the change handlers skip it and do not echo
 * the value back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Client
{
	public class FrameCapture : FeatureViewer
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox capture;
		private System.Windows.Forms.CheckBox play;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.CheckBox captureLocks;
		private System.Windows.Forms.CheckBox clearInRed;
		private System.Windows.Forms.CheckBox captureAndPlay;
		private TimeLineControlSpace.ListBoxBars listBoxBars1;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.CheckBox FlattenCommandLists;
		private System.Windows.Forms.CheckBox replayFrame;
		private System.Windows.Forms.TextBox skipPoint;
		private System.Windows.Forms.CheckBox enableSkipPoint;
		private System.Windows.Forms.CheckBox logCallsAsItCaptures;
		private System.Windows.Forms.CheckBox logCallsAsItReplays;


		public FrameCapture()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Sends one synchronous query per control, ten in all. It returns true even when a query
		/// fails, because failures are reported through MainForm and not through errorMessage.
		/// </summary>
		public override bool UpdateView(out string errorMessage)
		{
			errorMessage = string.Empty;
			SetCheckBoxFromServerValue("ReplayLoop", play);
			SetCheckBoxFromServerValue("CaptureBufferLocks", captureLocks);
			SetCheckBoxFromServerValue("ClearInRed", clearInRed);
			SetCheckBoxFromServerValue("CaptureAndPlay", captureAndPlay);
			SetCheckBoxFromServerValue("FlattenCommandLists", FlattenCommandLists);
			SetCheckBoxFromServerValue("ReplayFrame", replayFrame);
			SetCheckBoxFromServerValue("EnableSkipPoint", enableSkipPoint);
			SetCheckBoxFromServerValue("LogCallsAsItCaptures", logCallsAsItCaptures);
			SetCheckBoxFromServerValue("LogCallsAsItReplays", logCallsAsItReplays);


			SetTextBoxFromServerValue("SkipPoint", skipPoint);

			return true;
		}

		private void SetCheckBoxFromServerValue(string path, CheckBox cb)
		{
			// For "ReplayLoop" this queries "/FC/ReplayLoop". A failed query is reported, but the
			// code still goes on to read ReturnString.
			StringCommand command = new StringCommand("/FC/" + path, ServerCommand.CommType.SYNCH, this.Name, false);

			if (!ServerComms.Instance.ProcessCommand(command, false))
			{
				MainForm.Instance.ReportError(command.ErrorString, string.Empty);
			}

			// Setting Checked raises CheckedChanged. The non-null Tag makes
			// SetServerValueFromCheckBox return early, so the server's own value is not sent back
			// to it.
			cb.Tag = true;
			// Only an exact "TRUE" or "FALSE" changes the box. Any other reply, including null,
			// leaves it as it was.
			if (command.ReturnString == "TRUE")
			{
				cb.Checked = true;
			}
			else if (command.ReturnString == "FALSE")
			{
				cb.Checked = false;
			}
			cb.Tag = null;
		}

		private void SetServerValueFromCheckBox(string path, CheckBox cb)
		{
			if (cb.Tag != null) return;

			// bool.ToString gives "True" or "False", so a checked play box sends
			// "/FC?ReplayLoop=True".
			HandleCommand(path + "=" + cb.Checked.ToString());
		}

		private void SetTextBoxFromServerValue(string path, TextBox tb)
		{
			StringCommand command = new StringCommand("/FC/" + path, ServerCommand.CommType.SYNCH, this.Name, false);

			if (!ServerComms.Instance.ProcessCommand(command, false))
			{
				MainForm.Instance.ReportError(command.ErrorString, string.Empty);
			}

			// Same Tag guard as for check boxes. It marks this text as coming from the server, not
			// from the user.
			tb.Tag = true;
			tb.Text = command.ReturnString;
			tb.Tag = null;
		}

		private void SetServerValueFromTextBox(string path, TextBox tb)
		{
			if (tb != null)
			{
				if (tb.Tag != null) return;
			}

			HandleCommand(path + "=" + tb.Text.ToString());
		}

		/// <summary>
		/// Every write and action goes through here. The command is returned even after a reported
		/// failure, so callers can read ReturnString, which may then be null.
		/// </summary>
		private StringCommand HandleCommand(string path)
		{
			StringCommand command = new StringCommand("/FC?" + path, ServerCommand.CommType.SYNCH, this.Name, false);

			if (!ServerComms.Instance.ProcessCommand(command, false))
			{
				MainForm.Instance.ReportError(command.ErrorString, string.Empty);
			}
			return command;
		}

		private void capture_CheckedChanged(object sender, EventArgs e)
		{
			StringCommand resources;
			// When pressed, sends Capture, then shows the Resources.txt reply one line per list
			// item. The text is split only on '\n', so a trailing newline adds an empty item.
			if (capture.Checked)
			{
				HandleCommand("Capture");
				resources = HandleCommand("CaptureLog.txt");
				resources = HandleCommand("Resources.txt");
				if (resources.ReturnString != null)
				{
					string[] lines = resources.ReturnString.Split('\n');
					foreach (string line in lines)
					{
						listBox1.Items.Add(line);
					}
				}
			}
			else
			{
				// Unchecking play first raises play_CheckedChanged, which sends ReplayLoop=False
				// before Release is sent.
				play.Checked = false;
				resources = HandleCommand("Release");
				resources = new StringCommand("/FC/Release", ServerCommand.CommType.SYNCH, this.Name, false);

				if (resources.ReturnString != null)
				{
					listBox1.Items.Add(resources.ReturnString);
				}
			}
		}

		private void play_CheckedChanged(object sender, EventArgs e)
		{
			SetServerValueFromCheckBox("ReplayLoop", play);
		}

		private void captureLocks_CheckedChanged(object sender, EventArgs e)
		{
			SetServerValueFromCheckBox("CaptureBufferLocks", captureLocks);
		}

		private void clearInRed_CheckedChanged(object sender, EventArgs e)
		{
			SetServerValueFromCheckBox("ClearInRed", clearInRed);
		}

		private void captureAndPlay_CheckedChanged(object sender, EventArgs e)
		{
			SetServerValueFromCheckBox("CaptureAndPlay", captureAndPlay);
		}

		private void FlattenCommandLists_CheckedChanged(object sender, EventArgs e)
		{
			SetServerValueFromCheckBox("FlattenCommandLists", FlattenCommandLists);
		}

		private void replayFrame_CheckedChanged(object sender, EventArgs e)
		{
			SetServerValueFromCheckBox("ReplayFrame", replayFrame);
		}

		private void skipPoint_CheckedChanged(object sender, EventArgs e)
		{
			SetServerValueFromCheckBox("EnableSkipPoint", enableSkipPoint);
		}


		private void textBox1_Validated(object sender, EventArgs e)
		{
			// Runs only after textBox1_Validating accepted the text, so the value sent is always a
			// parsable integer, for example "SkipPoint=12".
			SetServerValueFromTextBox("SkipPoint", skipPoint);

		}

		#region Log calls
		private void logCallsAsItCaptures_CheckedChanged(object sender, EventArgs e)
		{
			SetServerValueFromCheckBox("LogCallsAsItCaptures", logCallsAsItCaptures);
		}

		private void logCallsAsItReplays_CheckedChanged(object sender, EventArgs e)
		{
			SetServerValueFromCheckBox("LogCallsAsItReplays", logCallsAsItReplays);
		}
		#endregion

		/// <summary>
		/// Text that is not an integer, such as "12a", turns the box red and cancels. This keeps
		/// focus in the box and stops Validated from firing. Valid text such as "12" restores the
		/// white background.
		/// </summary>
		private void textBox1_Validating(object sender, CancelEventArgs e)
		{
			int i;
			if (int.TryParse(skipPoint.Text, out i))
			{
				skipPoint.BackColor = Color.White;
			}
			else
			{
				skipPoint.BackColor = Color.Red;
				e.Cancel = true;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Frees the designer's component container only when disposing from code, then lets the
		/// base class release the controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.capture = new System.Windows.Forms.CheckBox();
			this.play = new System.Windows.Forms.CheckBox();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.captureLocks = new System.Windows.Forms.CheckBox();
			this.clearInRed = new System.Windows.Forms.CheckBox();
			this.captureAndPlay = new System.Windows.Forms.CheckBox();
			this.listBoxBars1 = new TimeLineControlSpace.ListBoxBars();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.FlattenCommandLists = new System.Windows.Forms.CheckBox();
			this.replayFrame = new System.Windows.Forms.CheckBox();
			this.skipPoint = new System.Windows.Forms.TextBox();
			this.enableSkipPoint = new System.Windows.Forms.CheckBox();
			this.logCallsAsItCaptures = new System.Windows.Forms.CheckBox();
			this.logCallsAsItReplays = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.listBoxBars1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// capture
			// 
			this.capture.Appearance = System.Windows.Forms.Appearance.Button;
			this.capture.Location = new System.Drawing.Point(527, 10);
			this.capture.Name = "capture";
			this.capture.Size = new System.Drawing.Size(69, 46);
			this.capture.TabIndex = 3;
			this.capture.Text = "capture";
			this.capture.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.capture.UseVisualStyleBackColor = true;
			this.capture.CheckedChanged += new System.EventHandler(this.capture_CheckedChanged);
			// 
			// play
			// 
			this.play.Location = new System.Drawing.Point(256, 36);
			this.play.Name = "play";
			this.play.Size = new System.Drawing.Size(112, 23);
			this.play.TabIndex = 4;
			this.play.Text = "ReplayLoop";
			this.play.UseVisualStyleBackColor = true;
			this.play.CheckedChanged += new System.EventHandler(this.play_CheckedChanged);
			// 
			// listBox1
			// 
			this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBox1.FormattingEnabled = true;
			this.listBox1.Location = new System.Drawing.Point(0, 0);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(778, 329);
			this.listBox1.TabIndex = 5;
			// 
			// captureLocks
			// 
			this.captureLocks.AutoSize = true;
			this.captureLocks.Checked = true;
			this.captureLocks.CheckState = System.Windows.Forms.CheckState.Checked;
			this.captureLocks.Location = new System.Drawing.Point(20, 16);
			this.captureLocks.Name = "captureLocks";
			this.captureLocks.Size = new System.Drawing.Size(95, 17);
			this.captureLocks.TabIndex = 6;
			this.captureLocks.Text = "Capture Locks";
			this.captureLocks.UseVisualStyleBackColor = true;
			this.captureLocks.CheckedChanged += new System.EventHandler(this.captureLocks_CheckedChanged);
			// 
			// clearInRed
			// 
			this.clearInRed.AutoSize = true;
			this.clearInRed.Location = new System.Drawing.Point(20, 39);
			this.clearInRed.Name = "clearInRed";
			this.clearInRed.Size = new System.Drawing.Size(79, 17);
			this.clearInRed.TabIndex = 6;
			this.clearInRed.Text = "Clear in red";
			this.clearInRed.UseVisualStyleBackColor = true;
			this.clearInRed.CheckedChanged += new System.EventHandler(this.clearInRed_CheckedChanged);
			// 
			// captureAndPlay
			// 
			this.captureAndPlay.AutoSize = true;
			this.captureAndPlay.Location = new System.Drawing.Point(121, 39);
			this.captureAndPlay.Name = "captureAndPlay";
			this.captureAndPlay.Size = new System.Drawing.Size(107, 17);
			this.captureAndPlay.TabIndex = 7;
			this.captureAndPlay.Text = "Capture and Play";
			this.captureAndPlay.UseVisualStyleBackColor = true;
			this.captureAndPlay.CheckedChanged += new System.EventHandler(this.captureAndPlay_CheckedChanged);
			// 
			// listBoxBars1
			// 
			this.listBoxBars1.BackColor = System.Drawing.Color.White;
			this.listBoxBars1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.listBoxBars1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBoxBars1.Location = new System.Drawing.Point(0, 0);
			this.listBoxBars1.Name = "listBoxBars1";
			this.listBoxBars1.Size = new System.Drawing.Size(778, 199);
			this.listBoxBars1.TabIndex = 8;
			this.listBoxBars1.TabStop = false;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.splitContainer1.Location = new System.Drawing.Point(12, 99);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.listBoxBars1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.listBox1);
			this.splitContainer1.Size = new System.Drawing.Size(778, 544);
			this.splitContainer1.SplitterDistance = 199;
			this.splitContainer1.TabIndex = 9;
			// 
			// FlattenCommandLists
			// 
			this.FlattenCommandLists.AutoSize = true;
			this.FlattenCommandLists.Location = new System.Drawing.Point(121, 16);
			this.FlattenCommandLists.Name = "FlattenCommandLists";
			this.FlattenCommandLists.Size = new System.Drawing.Size(123, 17);
			this.FlattenCommandLists.TabIndex = 10;
			this.FlattenCommandLists.Text = "Flatten CommandLists";
			this.FlattenCommandLists.UseVisualStyleBackColor = true;
			this.FlattenCommandLists.CheckedChanged += new System.EventHandler(this.FlattenCommandLists_CheckedChanged);
			// 
			// replayFrame
			// 
			this.replayFrame.AutoSize = true;
			this.replayFrame.Location = new System.Drawing.Point(256, 16);
			this.replayFrame.Name = "replayFrame";
			this.replayFrame.Size = new System.Drawing.Size(91, 17);
			this.replayFrame.TabIndex = 11;
			this.replayFrame.Text = "Replay Frame";
			this.replayFrame.UseVisualStyleBackColor = true;
			this.replayFrame.CheckedChanged += new System.EventHandler(this.replayFrame_CheckedChanged);
			// 
			// skipPoint
			// 
			this.skipPoint.Location = new System.Drawing.Point(133, 73);
			this.skipPoint.Name = "skipPoint";
			this.skipPoint.Size = new System.Drawing.Size(100, 20);
			this.skipPoint.TabIndex = 12;
			this.skipPoint.Validated += new System.EventHandler(this.textBox1_Validated);
			this.skipPoint.Validating += new System.ComponentModel.CancelEventHandler(this.textBox1_Validating);
			// 
			// enableSkipPoint
			// 
			this.enableSkipPoint.AutoSize = true;
			this.enableSkipPoint.Location = new System.Drawing.Point(20, 76);
			this.enableSkipPoint.Name = "enableSkipPoint";
			this.enableSkipPoint.Size = new System.Drawing.Size(107, 17);
			this.enableSkipPoint.TabIndex = 13;
			this.enableSkipPoint.Text = "Enable SkipPoint";
			this.enableSkipPoint.UseVisualStyleBackColor = true;
			this.enableSkipPoint.CheckedChanged += new System.EventHandler(this.skipPoint_CheckedChanged);
			// 
			// logCallsAsItCaptures
			// 
			this.logCallsAsItCaptures.AutoSize = true;
			this.logCallsAsItCaptures.Location = new System.Drawing.Point(354, 16);
			this.logCallsAsItCaptures.Name = "logCallsAsItCaptures";
			this.logCallsAsItCaptures.Size = new System.Drawing.Size(136, 17);
			this.logCallsAsItCaptures.TabIndex = 14;
			this.logCallsAsItCaptures.Text = "Log Calls as it Captures";
			this.logCallsAsItCaptures.UseVisualStyleBackColor = true;
			this.logCallsAsItCaptures.CheckedChanged += new System.EventHandler(this.logCallsAsItCaptures_CheckedChanged);
			// 
			// logCallsAsItReplays
			// 
			this.logCallsAsItReplays.AutoSize = true;
			this.logCallsAsItReplays.Location = new System.Drawing.Point(354, 38);
			this.logCallsAsItReplays.Name = "logCallsAsItReplays";
			this.logCallsAsItReplays.Size = new System.Drawing.Size(132, 17);
			this.logCallsAsItReplays.TabIndex = 15;
			this.logCallsAsItReplays.Text = "Log Calls as it Replays";
			this.logCallsAsItReplays.UseVisualStyleBackColor = true;
			this.logCallsAsItReplays.CheckedChanged += new System.EventHandler(this.logCallsAsItReplays_CheckedChanged);
			// 
			// FrameCapture
			// 
			this.ClientSize = new System.Drawing.Size(802, 655);
			this.Controls.Add(this.logCallsAsItReplays);
			this.Controls.Add(this.logCallsAsItCaptures);
			this.Controls.Add(this.enableSkipPoint);
			this.Controls.Add(this.skipPoint);
			this.Controls.Add(this.replayFrame);
			this.Controls.Add(this.FlattenCommandLists);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.captureAndPlay);
			this.Controls.Add(this.clearInRed);
			this.Controls.Add(this.captureLocks);
			this.Controls.Add(this.play);
			this.Controls.Add(this.capture);
			this.Name = "FrameCapture";
			((System.ComponentModel.ISupportInitialize)(this.listBoxBars1)).EndInit();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}
}
