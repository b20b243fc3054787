/*
 * Builds the top tab strip on a skin panel, with Read, Results and Tools touch buttons plus a help
 * button, and passes tab changes to the main form. Every tab change goes through ActivateTab. It
 * records the tab, raises all buttons, sets the chosen button down and inactive, repaints the
 * panel, and then has Form1 display that tab. The constructor ends with None, so no tab is down at
 * first, and help shows the topic for whichever tab was recorded last.
 */
using System;
using UIControls;
using System.Drawing;
using System.Windows.Forms;

namespace Modulus
{
    /// <summary>
    /// A  tab selector 
    /// </summary>
    public class TabSelector
    {
        /// <summary>
        /// None leaves every tab button up.
        /// </summary>
        public enum Tabs { Read, Results, Service, None};

        // Button properties.
        private const int buttonWidth = 104;
        private const int buttonsLeftX = 164;

        // Instance variables.
        internal Tabs currentTab;
        UIControls.SkinPanel skinPanel;
        private Form1 mParentForm;
        private TouchButton cmdRead;
        private TouchButton cmdResults;
        private TouchButton cmdService;
        private PlainButton cmdHelp;

        /// <summary>
        /// Constructor
        /// </summary>
        public TabSelector(Form1 parent, int left, int top)
        {
            this.mParentForm = parent;
            // The skin panel supplies the normal and down art and draws every tab button.
            this.skinPanel = new SkinPanel(parent, "TabsNormal.png", "TabsDown.png");
            this.skinPanel.Location = new Point(left, top);

            // create tab buttons
            cmdRead = CreateTabButton("Read");
            this.cmdRead.Location = new Point(buttonsLeftX, 0);
            this.cmdRead.Action += new EventHandler(cmdRead_Action);

            cmdResults = CreateTabButton("Results");
            this.cmdResults.Location = new Point(buttonsLeftX + buttonWidth, 0);
            this.cmdResults.Action += new EventHandler(cmdResults_Action);

            // The Service tab is labelled "Tools" on screen.
            cmdService = CreateTabButton("Tools");
            this.cmdService.Location = new Point(buttonsLeftX + buttonWidth * 2, 0);
            this.cmdService.Action += new EventHandler(cmdService_Action);

            CreateHelpButton();

            // The form is told to display the None tab.
            ActivateTab(Tabs.None);
        }

        /// <summary>
        /// Create the help button
        /// </summary>
        private void CreateHelpButton()
        {
            // Create help button
            cmdHelp = new PlainButton(new Point(560, 0), "HelpBtnNormal.png", "HelpBtnDown.png", "", new EventHandler(cmdHelp_Action));
            skinPanel.Controls.Add(cmdHelp);
        }

        /// <summary>
        /// Performs the help button action
        /// </summary>
        private void cmdHelp_Action(object sender, EventArgs e)
        {
            UIManager uiManager = UIManager.Instance();
            // Shows help for the tab recorded in currentTab.
            uiManager.DisplayTabHelp(this.currentTab);
        }

        /// <summary>
        /// Create a tab button
        /// </summary>
        private TouchButton CreateTabButton(string label)
        {
            // Create the new tab button
            TouchButton button = new TouchButton();
            // Fires on release, and because the button is not momentary it stays down after being
            // pressed.
            button.Activation = TouchButton.ActivationState.OnUp;
            button.DownTextColor = Color.Black;
            button.TextDownOffset = new Point(0, 1);
            button.Momentary = false;
            // Buttons take the skin panel's full height, so the panel's height must already be
            // known.
            button.Size = new Size(buttonWidth, skinPanel.Height);
            button.Text = label;
            // The skin panel paints each button from its own art.
            button.Draw += new EventHandler(skinPanel.TouchButton_Draw);
            skinPanel.Controls.Add(button);

            return button;
        }

        /// <summary>
        /// Handles the Read button action
        /// </summary>
        private void cmdRead_Action(Object sender, EventArgs e)
        {
            ActivateTab(Tabs.Read);
        }

        /// <summary>
        /// Handles the Results button action
        /// </summary>
        private void cmdResults_Action(Object sender, EventArgs e)
        {
            ActivateTab(Tabs.Results);
        }

        /// <summary>
        /// Handles the Service button action
        /// </summary>
        private void cmdService_Action(Object sender, EventArgs e)
        {
            ActivateTab(Tabs.Service);
        }

        /// <summary>
        /// Activates the tab at the specified index
        /// </summary>
        public void ActivateTab(Tabs tabIndex)
        {
            this.currentTab = tabIndex;

            // Reset all to normal
            cmdRead.State = false;
            cmdRead.InActive = false;
            cmdResults.State = false;
            cmdResults.InActive = false;
            cmdService.State = false;
            cmdService.InActive = false;

            // Draw the proper tab button in down position
            switch (tabIndex)
            {
                case TabSelector.Tabs.Read:
                    cmdRead.State = true;
                    // The selected tab is marked both down and inactive.
                    cmdRead.InActive = true;
                    break;
                case TabSelector.Tabs.Results:
                    cmdResults.State = true;
                    cmdResults.InActive = true;
                    break;
                case TabSelector.Tabs.Service:
                    cmdService.State = true;
                    cmdService.InActive = true;
                    break;
                case TabSelector.Tabs.None:
                    break;
            }

            // The strip is repainted before the form switches its content.
            skinPanel.Update();
            // Display form tab
            mParentForm.DisplayTab(tabIndex);
        }
    }
}
