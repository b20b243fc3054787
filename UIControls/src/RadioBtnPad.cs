/*
 * A column of latching buttons that acts as one choice. ActivateRadio keeps activeIndex and the
 * buttons' down states in step, and each touch goes through it, closing the pad afterwards when
 * closeOnChoice is set.
 */
using System;
using System.Collections;
using System.Drawing;

namespace UIControls
{
    /// <summary>
    /// A one-of-many choice: a column of latching buttons of which one is down. With
    /// closeOnChoice, touching a choice also closes the pad.
    /// </summary>
    public class RadioBtnPad : EditPad
    {
        private const int radioHeight = 46;

        private ArrayList radios = new ArrayList();
        /// <summary>
        /// -1 means no choice is down.
        /// </summary>
        private int activeIndex = -1;
        private bool closeOnChoice = false;

        public RadioBtnPad()
        {
            Size = new Size(300, 260);
        }

        public void Initialize(string normalArt, string downArt, bool closeOnChoice)
        {
            SetArt(normalArt, downArt);
            this.closeOnChoice = closeOnChoice;
        }

        public int ActiveIndex
        {
            get { return activeIndex; }
        }

        public void AddRadio(string label)
        {
            TouchButton radio = new TouchButton();
            radio.Momentary = false;
            // Buttons are stacked in the order they are added. Each one's width is read from the
            // pad's Width at that moment, so set the pad's size before adding choices.
            radio.Bounds = new Rectangle(20, 20 + radios.Count * (radioHeight + keyGap), Width - 40, radioHeight);
            radio.Text = label;
            radio.Font = Font;
            radio.Action += new EventHandler(radio_Action);
            Controls.Add(radio);
            radios.Add(radio);
        }

        public void DeleteAllRadio()
        {
            foreach (TouchButton radio in radios)
            {
                Controls.Remove(radio);
                radio.Dispose();
            }
            radios.Clear();
            activeIndex = -1;
        }

        /// <summary>
        /// Puts the choice at index down and every other one up.
        /// </summary>
        public void ActivateRadio(int index)
        {
            // An index past the end and -1 both put every button up: with three choices, 3 gives
            // -1.
            activeIndex = index < radios.Count ? index : -1;
            for (int i = 0; i < radios.Count; i++)
                ((TouchButton)radios[i]).State = (i == activeIndex);
        }

        private void radio_Action(object sender, EventArgs e)
        {
            // The touched button has already latched itself down; this records its place and puts
            // all the others up.
            ActivateRadio(radios.IndexOf(sender));
            if (closeOnChoice)
                Close();
        }
    }
}
