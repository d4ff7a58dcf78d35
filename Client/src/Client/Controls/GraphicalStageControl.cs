using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANLETRA.GDTControls;
using LANLETRA.GDTControls.RoundedRectangles;

namespace Client.Controls
{
    // this control is used to draw and handle clicks on a number of custom shaped buttons
    // similar to the sort of thing you might see in a walkthough / wizard type interface
    // buttons can be linked to show a connected process, or used singularly to launch a particular action

    public class GraphicalStageControl : UserControl
    {
        // this class is used to represent the separator lines between buttons
        private class SeparatorEntity : StageEntity
        {
            /// <summary>
            /// A separator has no size of its own. Painting draws it as a line at the current Y and
            /// moves down by VerticalEntitySpacing only.
            /// </summary>
            public SeparatorEntity(GraphicalStageControl parent)
                : base(parent)
            {
                EntityType = StageEntityType.Separator;
                BackgroundColor = SystemColors.WindowText;
            }
        }

        // event handler for member entities being clicked
        public delegate void OnStageEntityClicked(object sender, ButtonEntityClickedEventArgs e);
        /// <summary>
        /// Raised only for enabled buttons, and only when SelectedEntityChanging was not cancelled.
        /// </summary>
        public event OnStageEntityClicked StageEntityClicked;

        // event handler for the actual selected button changing
        public delegate void OnSelectedEntityChanging(object sender, CancelEventArgs e);
        /// <summary>
        /// Raised before a click is acted on. Setting Cancel drops the whole click, so neither the
        /// selection nor StageEntityClicked happens.
        /// </summary>
        public event OnSelectedEntityChanging SelectedEntityChanging;

        // a list of all buttons and separators in the control
        public List<StageEntity> EntityList { get; private set; }

        // the button with focus (the last one clicked is remembered, but only if it is allowed to be selected regardless of enabled state.)
        private ButtonEntity selectedButton = null;

        /// <summary>
        /// Null clears the selection. A button that is not selectable throws and leaves the
        /// previous selection in place. Every set repaints the panel.
        /// </summary>
        public ButtonEntity SelectedButton
        {
            get { return selectedButton; }
            set
            {
                if (value != null && !value.IsSelectable)
                    throw new InvalidOperationException("Specified Button is not selectable");

                selectedButton = value;
                stagePanel.Refresh();
            }
        }

        // designer variables
        private IContainer components = null;
        private DoubleBufferedPanel stagePanel;

        // drawing variables
        private readonly SolidBrush brush = new SolidBrush(SystemColors.WindowText);
        private readonly Pen pen = new Pen(SystemColors.ButtonShadow);
        private readonly StringFormat stringFormat = new StringFormat();
        private Rectangle entityRect;
        private Point lineTop;
        private Point lineBottom;

        // spacing between the buttons in the control
        public int VerticalEntitySpacing { get; set; }

        // default height of all buttons
        public int DefaultButtonHeight { get; set; }

        // constructor
        public GraphicalStageControl()
        {
            EntityList = new List<StageEntity>();
            InitializeComponent();

            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;

            VerticalEntitySpacing = 10;
            DefaultButtonHeight = 30;
        }

        public Panel StagePanel
        {
            get { return stagePanel; }
        }

        // adds a stage button to the control
        public StageButtonEntity AddStageButton(String text, Size buttonSize, bool connected)
        {
            // Size.Empty asks for auto-sizing: DefaultButtonHeight tall, and wide enough for the
            // text plus a 20 px inset.
            if (buttonSize == Size.Empty)
            {
                buttonSize.Height = DefaultButtonHeight;
                buttonSize.Width = GetAutoSizeButtonWidth(text);
            }
            StageButtonEntity newButton = new StageButtonEntity(this, text, buttonSize, connected);
            AddEntity(newButton, buttonSize);
            // Any later change reported by the button re-runs the panel layout.
            newButton.EntityChanged += EntityChanged;
            return newButton;
        }

        // adds an independent button to the control
        public IndependentButtonEntity AddIndependentButton(String text, Size buttonSize, bool selectable)
        {
            if (buttonSize == Size.Empty)
            {
                buttonSize.Height = DefaultButtonHeight;
                buttonSize.Width = GetAutoSizeButtonWidth(text);
            }
            IndependentButtonEntity newButton = new IndependentButtonEntity(this, text, buttonSize, selectable);
            AddEntity(newButton, buttonSize);
            newButton.EntityChanged += EntityChanged;
            return newButton;
        }

        // adds a separator to the control
        public StageEntity AddSeparator()
        {
            SeparatorEntity newLine = new SeparatorEntity(this);
            AddEntity(newLine, Size.Empty);
            newLine.EntityChanged += EntityChanged;
            return newLine;
        }

        // removes all stage entities from the control
        public void Clear()
        {
            // Assigning null through SelectedButton repaints the panel with the emptied list.
            EntityList.Clear();
            SelectedButton = null;
        }

        /// <summary>
        /// Path is assigned only while painting, so a button not yet painted cannot be hit. The
        /// first match in list order wins.
        /// </summary>
        public ButtonEntity ButtonAtPoint(Point point)
        {
            foreach (StageEntity entity in EntityList)
            {
                if (entity.EntityType == StageEntityType.StageButton || entity.EntityType == StageEntityType.IndependentButton)
                {
                    ButtonEntity button = (ButtonEntity)entity;
                    if (button.Path != null && button.Path.IsVisible(point))
                        return button;
                }
            }
            return null;
        }

        // gets the width required to fit all the text in a button, knowing the specified button text
        public int GetAutoSizeButtonWidth(String buttonText)
        {
            int newWidth;
            // Measures with the control's current Font. The width is truncated, so text measuring
            // 57.8 px gives 57 + 20 = 77.
            using (Graphics graphics = this.CreateGraphics())
            {
                newWidth = (int)graphics.MeasureString(buttonText, this.Font).Width;
            }
            newWidth += 20; // button inset amount
            return newWidth;
        }

        // helper function
        private void AddEntity(StageEntity entity, Size entitySize)
        {
            EntityList.Add(entity);
            UpdateStagePanelSize();
        }

        // resize the stage panel to fit the largest entity
        private void GraphicalStageControl_Resize(object sender, EventArgs e)
        {
            // The panel width follows the client width, so it is recomputed on every resize.
            UpdateStagePanelSize();
        }

        // This handles the drawing of our buttons and separators
        // We draw all items when: 
        //   Creating the control OR
        //   Stage has been clicked (in which case we specify which stage button to invert color on)
        private void StagePanel_Paint(object sender, PaintEventArgs e)
        {
            // We draw the stage buttons from the center of the stage panel
            int centerOfPanel = stagePanel.Width;

            // First button is 20 pixels below the panel, each next will be a single VerticalEntitySpacing pixels below that
            entityRect.Y = 20;

            // We don't want to start drawing a connector line unless the previous button is a connected stage button
            bool wasConnected = false;

            // UpdateStagePanelSize mirrors this layout rule: a button takes its height plus
            // VerticalEntitySpacing, and a separator takes only the spacing. With spacing 10 and
            // 30 px buttons, the first button spans Y 20-50 and the next starts at 60.
            foreach (StageEntity entity in EntityList)
            {
                switch (entity.EntityType)
                {
                    case StageEntityType.StageButton:
                    case StageEntityType.IndependentButton:
                        ButtonEntity button = (ButtonEntity)entity;
                        entityRect.Width = button.Size.Width;
                        entityRect.Height = button.Size.Height;
                        // Centres the button: a 200 px panel and an 80 px button give X = 60.
                        entityRect.X = (stagePanel.Width / 2) - (entityRect.Width / 2);

                        // create a rounded rectangle based on the specified dimnsions
                        button.Path = RoundedRectangle.Create(entityRect);

                        // if the button is selected, draw a transparent highlight behind it
                        if (selectedButton == entity)
                        {
                            // The highlight band spans the full panel width and reaches 4 px above
                            // and below the button.
                            RectangleF selectedRect = button.Path.GetBounds();
                            selectedRect.X = 0;
                            selectedRect.Width = stagePanel.Width;
                            selectedRect.Y -= 4;
                            selectedRect.Height += 8;
                            // Depends on the control's Enabled state, not the button's.
                            brush.Color = this.Enabled ? SystemColors.Highlight : Color.LightGray;
                            e.Graphics.FillRectangle(brush, selectedRect);
                        }

                        // draw a filled rectangle corresponding to the background color
                        if (button.Enabled)
                            brush.Color = button.BackgroundColor;
                        else
                            brush.Color = Color.LightGray;
                        e.Graphics.FillPath(brush, button.Path);

                        // draw an outline around the rectangle using the pen
                        pen.Color = SystemColors.ButtonShadow;
                        e.Graphics.DrawPath(pen, button.Path);

                        // finally print the text of the button over the top of the rectangle
                        brush.Color = this.Enabled ? button.ForegroundColor : SystemColors.GrayText;
                        e.Graphics.DrawString(button.Text, this.Font, brush, entityRect, stringFormat);

                        // only Stage buttons support the "connected" flag
                        if (entity.EntityType == StageEntityType.StageButton)
                        {
                            // last button was connected, so we need to draw a connecting line across
                            if (((StageButtonEntity)entity).Connected && wasConnected)
                            {
                                pen.Color = SystemColors.WindowText;
                                // The connector runs from this button's top edge up through the
                                // spacing gap. Only separators reset wasConnected; independent
                                // buttons do not.
                                lineTop.X = entityRect.X + (entityRect.Width / 2);
                                lineTop.Y = entityRect.Y;
                                lineBottom.X = lineTop.X;
                                lineBottom.Y = entityRect.Y - VerticalEntitySpacing;
                                e.Graphics.DrawLine(pen, lineTop, lineBottom);
                            }
                            wasConnected = ((StageButtonEntity)entity).Connected;
                        }

                        // finally move down to the next button
                        entityRect.Y += entityRect.Height + VerticalEntitySpacing;
                        break;

                    case StageEntityType.Separator:
                        // Draw a line (of specified background color) across the panel
                        pen.Color = entity.BackgroundColor;
                        // Separators are inset 10 px from both panel edges.
                        e.Graphics.DrawLine(pen, 10, entityRect.Y, stagePanel.Width - 10, entityRect.Y);
                        entityRect.Y += VerticalEntitySpacing;
                        // Make sure we don't connect the previous and subsequent buttons
                        wasConnected = false;
                        break;
                }
            }
        }

        // check to see if the mouse is hovering over any clickable entities
        // if so, change the cursor to a hand
        private void StagePanel_MouseMove(object sender, MouseEventArgs e)
        {
            // The hand cursor shows only over enabled buttons, matching what MouseClick accepts.
            ButtonEntity button = ButtonAtPoint(e.Location);
            if (button != null && button.Enabled)
            {
                stagePanel.Cursor = Cursors.Hand;
                return;
            }
            stagePanel.Cursor = Cursors.Default;
        }

        // check to see if we have clicked on a stage entity
        private void StagePanel_MouseClick(object sender, MouseEventArgs e)
        {
            ButtonEntity button = ButtonAtPoint(e.Location);

            if (button != null && button.Enabled)
            {
                if (SelectedEntityChanging != null)
                {
                    CancelEventArgs cea = new CancelEventArgs(false);
                    SelectedEntityChanging(this, cea);
                    if (cea.Cancel)
                        return;
                }

                // The cursor reset and the selection change happen only when StageEntityClicked
                // has a subscriber.
                if (StageEntityClicked != null)
                {
                    stagePanel.Cursor = Cursors.Default;
                    ButtonEntityClickedEventArgs buttonArgs = new ButtonEntityClickedEventArgs(button, e);

                    // If it's selectable, call the selected button changed function
                    if (button.IsSelectable)
                        SelectedButton = button;

                    // The selection is set before this call, so handlers already see the clicked
                    // button in SelectedButton.
                    StageEntityClicked(this, buttonArgs);
                }
            }
        }

        // resize the stage panel (which contains all entities) to fit only the new buttons we have,
        // and redraw the panel.
        private void UpdateStagePanelSize()
        {
            // Height is a 20 px top margin, plus one spacing per entity, plus every button height.
            // Two 30 px buttons and a separator with spacing 10 give 20 + 3*10 + 60 = 110, which
            // matches where painting ends.
            int currentMaxWidth = 0;
            int currentMaxHeight = 20;

            // find the largest entity, and calculate the total height
            foreach (StageEntity entity in EntityList)
            {
                currentMaxHeight += VerticalEntitySpacing;
                if (entity.EntityType == StageEntityType.StageButton || entity.EntityType == StageEntityType.IndependentButton)
                {
                    ButtonEntity button = (ButtonEntity)entity;
                    currentMaxHeight += button.Size.Height;
                    if (currentMaxWidth < button.Size.Width)
                        currentMaxWidth = button.Size.Width;
                }
            }
            stagePanel.Height = currentMaxHeight;

            // 10 px X between each entity border
            currentMaxWidth += 10;

            // use the control width if we have space free, otherwise use the largest entity
            if (ClientSize.Width > currentMaxWidth)
                currentMaxWidth = ClientSize.Width;

            // Width is the widest button plus 10 px, but never less than the client width. An 80
            // px widest button in a 203 px control gives 203.
            stagePanel.Width = currentMaxWidth;
            stagePanel.Refresh();
        }

        // called by an entity when it changes the way it looks
        private void EntityChanged(object sender, EventArgs e)
        {
            // Any entity change resizes and repaints the panel.
            UpdateStagePanelSize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.stagePanel = new DoubleBufferedPanel();
            this.SuspendLayout();
            // 
            // stagePanel
            // 
            this.stagePanel.Location = new Point(0, 0);
            this.stagePanel.Name = "stagePanel";
            this.stagePanel.Size = new Size(200, 100);
            this.stagePanel.TabIndex = 0;
            this.stagePanel.Paint += new PaintEventHandler(this.StagePanel_Paint);
            this.stagePanel.MouseClick += new MouseEventHandler(this.StagePanel_MouseClick);
            this.stagePanel.MouseMove += new MouseEventHandler(this.StagePanel_MouseMove);
            // 
            // GraphicalStageControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.stagePanel);
            this.Name = "GraphicalStageControl";
            this.Size = new Size(203, 465);
            this.Resize += new EventHandler(this.GraphicalStageControl_Resize);
            this.ResumeLayout(false);
        }
    }
}
