using System;
using System.Drawing;
using System.Windows.Forms;
using UIControls;
using Resource = UIControls.Resource;
using Help = Modulus96.Instrument.Help;
using Modulus96.Instrument;

namespace Modulus
{
    /// <summary>
    /// Base for one page of the setup wizard, placed at a fixed spot in the parent. Only one page
    /// is meant to be active, and activation brings it to the front.
    /// </summary>
    public class WizardPage : Control
    {

        /*
         * Constant ***********
         */
        private const int wizPageLeft = 180;
        private const int wizPageTop = 76;
        private const int wizPageWidth = 460;
        protected const int wizPageHeight = 344;

        /*
         * Members ***********
         */
        //Public members
        public string Title;
        public string Result;
        public int SubPageIndex;

        //Local members
        private bool active = false;
        private Help.Keys helpKey = Help.Keys.HELP_MICROPLATE;

        /*
         * Constructor  *************
         */
        public WizardPage(Control parent, string title)
        {
            Location = new Point(wizPageLeft, wizPageTop);
            Size = new Size(wizPageWidth, wizPageHeight);

            parent.Controls.Add(this);
            BackColor = Guide.WizBackColor;
            ForeColor = Color.Black;
            Title = title;

            MouseDown += new MouseEventHandler(WizardPage_MouseDown);
        }

        /*
         * Properties *************
         */
        public virtual bool Active
        {
            get { return active; }
            // Visibility works by z-order alone. An inactive page is sent behind the others, and
            // it is not hidden.
            set
            {
                active = value;

                if (active)
                    BringToFront();
                else
                    SendToBack();
            }
        }

        public virtual Help.Keys HelpKey
        {
            get { return helpKey; }
            set { helpKey = value; }
        }

        /// <summary>
        /// By default a page shows its Result as a single subtitle, but only when called with
        /// preActive set. Otherwise the result is null.
        /// </summary>
        public virtual string[] GetSubTitles(bool preActive)
        {
            if ((Result == null) || (!preActive))
                return null;

            string[] titles = { Result };
            return titles;
        }

        /// <summary>
        /// This method checks entry validity of intialization 
        /// and display error message if an error occurs.
        /// </summary>
        /// <returns>false since no entry validity to be checked in  the superclass</returns>      
        public virtual bool PrevPage()
        {
            Active = false;
            return false;
        }

        /// <summary>
        /// This method checks entry validity of initialization
        /// and display error message if an error occurs.
        /// </summary>
        /// <returns>false since no entry validity to be checked in this superclass</returns>      
        public virtual bool NextPage()
        {
            Active = false;
            return false;
        }

        /// <summary>
        /// This method returns the definition of the protocol.
        /// </summary>
        /// <param name="SubTitleIndex">Index for definition value to be returned.</param>
        /// <returns>The definition of protocol through protocol array.</returns>
        public virtual string[] GetSubValues(int SubTitleIndex)
        {
            return null;
        }

        /// <summary>
        /// Resets all elements of the wizard panel.
        /// </summary>
        public virtual void Reset()
        {
            // Clears the flag directly, without the z-order change the Active setter would make.
            active = false;
        }


        /*
         * EVENTS
         * *****
        */

        protected void WizardPage_MouseDown(Object sender, MouseEventArgs e)
        {
            if (!Sleep.EndSleepMode())
            {
                Sounds sounds = new Sounds();
                sounds.Miss();
            }
        }

    }
}
