/*
 * Mirrors one Picture's channel, gamma, fit and picture-in-picture settings in a row of toggle
 * buttons, and writes the user's changes back to it. BindPicture moves the event subscriptions
 * from the old picture to the new one, then refreshes the row. The picture's zoom-to-fit and
 * picture-in-picture events refresh the row again, so those changes made elsewhere show up here.
 * UpdateControls sets updatingControls while it copies values in, and CheckBox_CheckedChanged
 * ignores changes during that time, so a refresh never writes half-copied values back into the
 * picture.
 */
using System;
using System.Windows.Forms;

namespace Client.Controls
{
    /// <summary>
    /// A row of switches for a bound Picture: the red, green, blue and alpha channels, gamma
    /// correction, zoom to fit, picture in picture, and a button for 1:1 zoom. A switch is
    /// greyed out when the picture does not allow it. Unbound, the switches do nothing.
    /// </summary>
    public class PictureUIControl : UserControl
    {
        /// <summary>
        /// The bound picture, or null when unbound; UpdateControls disables the whole control while
        /// it is null.
        /// </summary>
        private Picture picture;
        private FlowLayoutPanel flowPanel;
        private CheckBox redCheckBox;
        private CheckBox greenCheckBox;
        private CheckBox blueCheckBox;
        private CheckBox alphaCheckBox;
        private CheckBox gammaCheckBox;
        private CheckBox fitCheckBox;
        private CheckBox pictureInPictureCheckBox;
        private Button actualSizeButton;
        /// <summary>
        /// True only while UpdateControls copies values in; setting Checked there raises
        /// CheckedChanged, which must not write back.
        /// </summary>
        private bool updatingControls = false;

        public PictureUIControl()
        {
            InitializeComponent();
        }

        public void BindPicture(Picture picture)
        {
            // Unsubscribe from the previous picture first, so its events no longer refresh this
            // control once another picture is bound; passing null just unbinds.
            if (this.picture != null)
            {
                this.picture.ZoomToFitChangedEvent -= Picture_SettingChanged;
                this.picture.PictureInPictureChangedEvent -= Picture_SettingChanged;
            }
            this.picture = picture;
            if (picture != null)
            {
                picture.ZoomToFitChangedEvent += Picture_SettingChanged;
                picture.PictureInPictureChangedEvent += Picture_SettingChanged;
            }
            // Runs for null too, so an unbound control turns disabled.
            UpdateControls();
        }

        /// <summary>
        /// Copies the bound picture's settings into the switches.
        /// </summary>
        public void UpdateControls()
        {
            updatingControls = true;
            Enabled = (picture != null);
            if (picture != null)
            {
                redCheckBox.Enabled = picture.RedEnabled;
                redCheckBox.Checked = picture.RedDisplayed;
                greenCheckBox.Enabled = picture.GreenEnabled;
                greenCheckBox.Checked = picture.GreenDisplayed;
                blueCheckBox.Enabled = picture.BlueEnabled;
                blueCheckBox.Checked = picture.BlueDisplayed;
                alphaCheckBox.Enabled = picture.AlphaEnabled;
                alphaCheckBox.Checked = picture.AlphaDisplayed;
                gammaCheckBox.Enabled = picture.GammaCorrectEnabled;
                gammaCheckBox.Checked = picture.GammaCorrect;
                // Fit and PiP have no enabled flag here, so they follow only the control's own
                // Enabled state.
                fitCheckBox.Checked = picture.ZoomToFit;
                pictureInPictureCheckBox.Checked = picture.PictureInPicture;
            }
            updatingControls = false;
        }

        /// <summary>
        /// Only zoom-to-fit and picture-in-picture changes are subscribed; other settings refresh
        /// only when UpdateControls or BindPicture runs.
        /// </summary>
        private void Picture_SettingChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (picture == null || updatingControls)
            {
                return;
            }
            // A change to any one box writes all seven settings, so the picture matches the whole
            // row; setting ZoomToFit or PictureInPicture may re-enter UpdateControls through the
            // subscribed events, which the guard above keeps harmless.
            picture.RedDisplayed = redCheckBox.Checked;
            picture.GreenDisplayed = greenCheckBox.Checked;
            picture.BlueDisplayed = blueCheckBox.Checked;
            picture.AlphaDisplayed = alphaCheckBox.Checked;
            picture.GammaCorrect = gammaCheckBox.Checked;
            picture.ZoomToFit = fitCheckBox.Checked;
            picture.PictureInPicture = pictureInPictureCheckBox.Checked;
        }

        private void ActualSizeButton_Click(object sender, EventArgs e)
        {
            if (picture != null)
            {
                // Fit is turned off before the zoom is fixed at 1 and the offset reset to the
                // origin.
                picture.ZoomToFit = false;
                picture.Zoom = 1.0f;
                picture.Offset = System.Drawing.PointF.Empty;
            }
        }

        /// <summary>
        /// Appearance.Button draws the box as a push button that stays down while checked; boxes
        /// share one handler and are appended to flowPanel in call order, which sets their order.
        /// </summary>
        private CheckBox AddCheckBox(string text, string name)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Appearance = Appearance.Button;
            checkBox.AutoSize = true;
            checkBox.Margin = new Padding(1);
            checkBox.Name = name;
            checkBox.Text = text;
            checkBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
            flowPanel.Controls.Add(checkBox);
            return checkBox;
        }

        /// <summary>
        /// flowPanel must exist before any AddCheckBox call, since each box is added to it;
        /// WrapContents false keeps the switches on one line.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowPanel = new FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flowPanel
            // 
            this.flowPanel.Dock = DockStyle.Fill;
            this.flowPanel.Name = "flowPanel";
            this.flowPanel.WrapContents = false;
            this.redCheckBox = AddCheckBox("R", "redCheckBox");
            this.greenCheckBox = AddCheckBox("G", "greenCheckBox");
            this.blueCheckBox = AddCheckBox("B", "blueCheckBox");
            this.alphaCheckBox = AddCheckBox("A", "alphaCheckBox");
            this.gammaCheckBox = AddCheckBox("Gamma", "gammaCheckBox");
            this.fitCheckBox = AddCheckBox("Fit", "fitCheckBox");
            this.pictureInPictureCheckBox = AddCheckBox("PiP", "pictureInPictureCheckBox");
            // 
            // actualSizeButton
            // 
            this.actualSizeButton = new Button();
            this.actualSizeButton.AutoSize = true;
            this.actualSizeButton.Margin = new Padding(1);
            this.actualSizeButton.Name = "actualSizeButton";
            this.actualSizeButton.Text = "1:1";
            this.actualSizeButton.Click += new EventHandler(this.ActualSizeButton_Click);
            this.flowPanel.Controls.Add(this.actualSizeButton);
            // 
            // PictureUIControl
            // 
            this.Controls.Add(this.flowPanel);
            this.Name = "PictureUIControl";
            this.Size = new System.Drawing.Size(300, 28);
            this.ResumeLayout(false);
        }
    }
}
