/*
 * Docks four buttons and a status label that drive the game's time through the TimeControlManager
 * singleton: each click calls the manager and then redraws the panel, and UpdateView reads Paused
 * and Speed back from the manager, so the panel always shows the manager's state instead of
 * keeping its own.
 */
using System;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Pause, play and speed buttons for the game's time, docked in the frame debugger. They act
    /// through TimeControlManager, like the main tool strip, and stay usable while the game plays.
    /// </summary>
    public class TimeControlsUI : FeatureViewer
    {
        private FlowLayoutPanel flowPanel;
        private Button pauseButton;
        private Button playButton;
        private Button slowerButton;
        private Button fasterButton;
        private Label stateLabel;

        public TimeControlsUI()
        {
            InitializeComponent();
            m_bDisableOnPlay = false;
        }

        public override bool UpdateView(out string errorMessage)
        {
            errorMessage = string.Empty;
            // While paused only Play is enabled; while playing Play is disabled and Pause, Slower
            // and Faster are enabled, with the label reading, for example, "Playing at speed 2".
            bool paused = TimeControlManager.Instance.Paused;
            stateLabel.Text = paused ? "Paused" : string.Format("Playing at speed {0}", TimeControlManager.Instance.Speed);
            pauseButton.Enabled = !paused;
            playButton.Enabled = paused;
            slowerButton.Enabled = !paused;
            fasterButton.Enabled = !paused;
            return true;
        }

        private void PauseButton_Click(object sender, EventArgs e)
        {
            TimeControlManager.Instance.Pause();
            UpdateControls();
        }

        private void PlayButton_Click(object sender, EventArgs e)
        {
            TimeControlManager.Instance.Play();
            UpdateControls();
        }

        private void SlowerButton_Click(object sender, EventArgs e)
        {
            TimeControlManager.Instance.DecrementSpeed();
            UpdateControls();
        }

        private void FasterButton_Click(object sender, EventArgs e)
        {
            TimeControlManager.Instance.IncrementSpeed();
            UpdateControls();
        }

        /// <summary>
        /// UpdateView always returns true with an empty message, so the message is not checked.
        /// </summary>
        private void UpdateControls()
        {
            string errorMessage;
            UpdateView(out errorMessage);
        }

        /// <summary>
        /// The flow panel lays controls out in the order they are added, so the call order in
        /// InitializeComponent sets the on-screen order, with the label last.
        /// </summary>
        private Button AddButton(string text, EventHandler click)
        {
            Button button = new Button();
            button.AutoSize = true;
            button.Text = text;
            button.Click += click;
            flowPanel.Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            this.flowPanel = new FlowLayoutPanel();
            this.stateLabel = new Label();
            this.SuspendLayout();
            // 
            // flowPanel
            // 
            this.flowPanel.Dock = DockStyle.Fill;
            this.flowPanel.Name = "flowPanel";
            this.pauseButton = AddButton("Pause", new EventHandler(this.PauseButton_Click));
            this.playButton = AddButton("Play", new EventHandler(this.PlayButton_Click));
            this.slowerButton = AddButton("Slower", new EventHandler(this.SlowerButton_Click));
            this.fasterButton = AddButton("Faster", new EventHandler(this.FasterButton_Click));
            // 
            // stateLabel
            // 
            this.stateLabel.Anchor = AnchorStyles.Left;
            this.stateLabel.AutoSize = true;
            this.stateLabel.Name = "stateLabel";
            this.flowPanel.Controls.Add(this.stateLabel);
            // 
            // TimeControlsUI
            // 
            this.ClientSize = new System.Drawing.Size(400, 60);
            this.Controls.Add(this.flowPanel);
            this.Name = "TimeControlsUI";
            this.ResumeLayout(false);
        }
    }
}
