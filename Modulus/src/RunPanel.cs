/*
 * Shows the current run on the Results tab as "N of M", with previous and next buttons. Each
 * button moves the ResultPanel run index, redraws the data in sg mode, and calls UpdatePanel.
 * UpdatePanel sets the button limits and labels, forces full plate for multiplex kinetics,
 * recalculates the grid, and asks the parent ResultsTabPanel to refresh its controls. UpdatePanel
 * therefore expects Parent to be a ResultsTabPanel.
 */
using System;
using UIControls;
using System.Windows.Forms;
using System.Drawing;
using Modulus96.Instrument;


namespace Modulus
{
    /// <summary>
    /// This class handles the Run panel portion of the Result tab.
    /// </summary>
    class RunPanel : Control
    {
        // Button properties
        private const int btnSize = 43;
        private const int btnGap = 10;

        // Num properties 
        private const int numTop = 1;
        /// <summary>
        /// The run label spans x 0 to 38. The count label starts at countLeft 62, leaving a gap for
        /// the painted "of" at x 42.
        /// </summary>
        private const int numWidth = 38;
        private const int numHeight = 30;
        private const int countLeft = 62;

        // Label properties
        private int ofLeft = 42;

        // Instance variables
        private ResultPanel resultPanel;
        private PlainButton cmdPrevRun;
        private PlainButton cmdNextRun;
        private Label runLabel;
        private Label countLabel;

        /// <summary>
        /// Created once per panel and reused on every paint and label.
        /// </summary>
        Font numFont = new Font("Tahoma", 14, FontStyle.Regular);
        Font labelFont = new Font("Tahoma", 12, FontStyle.Regular);

        public RunPanel(Control parent, ResultPanel resultPanel)
        {
            this.resultPanel = resultPanel;
            // Size must be set before CreateRunButtons, which positions the buttons from Right.
            this.Size = new Size(120, 63);

            CreateRunButtons();
            this.runLabel = CreateNumLabel(0, ContentAlignment.TopRight);
            this.countLabel = CreateNumLabel(countLeft, ContentAlignment.TopLeft);

            // The panel adds itself to the parent passed in, and that parent becomes the Parent
            // that UpdatePanel casts.
            parent.Controls.Add(this);
            Paint += new PaintEventHandler(RunPanel_Paint);
        }

        private void RunPanel_Paint(Object sender, PaintEventArgs e)
        {
            // "of" is drawn on every paint instead of being held in a label, placed in the gap
            // between the two number labels.
            e.Graphics.DrawString("of", labelFont, new SolidBrush(Color.Black), ofLeft, 3);
        }

        private Label CreateNumLabel(int left, ContentAlignment align)
        {
            Label numLabel = new Label();
            numLabel.Location = new Point(left, numTop);
            numLabel.Size = new Size(numWidth, numHeight);
            numLabel.Font = numFont;
            numLabel.TextAlign = align;
            numLabel.ForeColor = Color.Black;
            numLabel.BackColor = Color.FromArgb(192, 192, 192);
            this.Controls.Add(numLabel);

            return numLabel;
        }

        /// <summary>
        /// Create the run buttons
        /// </summary>
        private void CreateRunButtons()
        {
            // With Right at 120, the next button's left edge is 120 − 43 − 25 = 52.
            Point location = new Point(Right - btnSize - 25, 21);
            cmdNextRun = CreateButton("NextRunNormal.png", "NextRunDown.png", "NextRunInactive.png",
                location, new EventHandler(cmdNextRun_Action));

            // The previous button is shifted left by one button width plus one gap, 53 pixels.
            location.X -= (btnSize + btnGap * 1);
            cmdPrevRun = CreateButton("PrevRunNormal.png", "PrevRunDown.png", "PrevRunInactive.png",
                location, new EventHandler(cmdPrevRun_Action));
        }

        /// <summary>
        /// Creates a run button
        /// </summary>
        private PlainButton CreateButton(string normalArt, string downArt, string inactiveArt, Point location, EventHandler action)
        {
            PlainButton newBtn = new PlainButton(location, normalArt, downArt, inactiveArt, "", action);
            this.Controls.Add(newBtn);
            newBtn.BringToFront();

            return newBtn;
        }

        /// <summary>
        /// Handles the previous run button action
        /// </summary>
        private void cmdPrevRun_Action(Object sender, EventArgs e)
        {
            resultPanel.PrevRun();
            // Only sg mode needs an explicit redraw after the run changes; UpdatePanel covers the
            // rest.
            if (Instrument.CurrentStatus.ResultMode == ResultMode.sg)
            {
                resultPanel.DrawData(true, ResultMode.sg);
            }
            UpdatePanel();
        }

        /// <summary>
        /// Handles the next run button action
        /// </summary>
        private void cmdNextRun_Action(Object sender, EventArgs e)
        {
            resultPanel.NextRun();
            if (Instrument.CurrentStatus.ResultMode == ResultMode.sg)
            {
                resultPanel.DrawData(true, ResultMode.sg);
            }
            UpdatePanel();
        }

        /// <summary>
        /// Update panel information.
        /// </summary>
        public void UpdatePanel()
        {
            // Each button is made inactive when its limit check reports that the end in that
            // direction has been reached.
            cmdPrevRun.InActive = resultPanel.PrevRunLimit();
            cmdNextRun.InActive = resultPanel.NextRunLimit();
            // RunIndex is zero-based, so index 0 displays as 1.
            runLabel.Text = (resultPanel.RunIndex + 1).ToString();
            // With more than one protocol, the count shows the total runs across protocols instead
            // of the current protocol's run count.
            if (resultPanel.NumberOfProtocols > 1)
                countLabel.Text = resultPanel.TotalRunCount().ToString();
            else
                countLabel.Text = resultPanel.RunCount.ToString();

            if (resultPanel.getMultiplexKinetics())
            {
                // Multiplex kinetics forces full plate before UpdateFullBtn and CalcGrid, so both
                // see the forced value.
                resultPanel.FullPlate = true;
            }

            (this.Parent as ResultsTabPanel).UpdateFullBtn();
            resultPanel.CalcGrid();

            (Parent as ResultsTabPanel).UpdateAbsMethod();
            (Parent as ResultsTabPanel).UpdateRatioBtn();
            (Parent as ResultsTabPanel).UpdateCFSettingControl();
            (Parent as ResultsTabPanel).Refresh();
        }
    }
}
