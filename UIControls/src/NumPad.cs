/*
 * A calculator-style pad that edits a number as text. One label shows the entry, and all sixteen
 * keys route to key_Action, which tells them apart by their label. Every key except Enter changes
 * the entry through SetEntry and then reports it with EntryChanged. Up and Down ask a
 * NumberSettingControl owner for the stepped value, so its limits and decimals apply.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace UIControls
{
    /// <summary>
    /// A number pad: digits, decimal point, back, clear, one step up or down, and Enter.
    /// Typing after the pad opens replaces the value shown.
    /// </summary>
    public class NumPad : EditPad
    {
        private const int keyWidth = 60;
        private const int keyHeight = 50;

        private System.Windows.Forms.Label display;
        private string entry = "";
        private bool fresh = true;

        public NumPad()
        {
            // Four key columns and five rows, the top row being the display, with a gap around
            // each.
            Size = new Size(4 * keyWidth + 5 * keyGap, 5 * keyHeight + 6 * keyGap);

            display = new System.Windows.Forms.Label();
            display.Bounds = new Rectangle(keyGap, keyGap, Width - 2 * keyGap, keyHeight);
            display.BackColor = Color.White;
            display.Font = Font;
            display.TextAlign = ContentAlignment.MiddleRight;
            Controls.Add(display);

            string[,] keys = {
                { "7", "8", "9", "Clear" },
                { "4", "5", "6", "Up" },
                { "1", "2", "3", "Down" },
                { "0", ".", "Back", "Enter" } };
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    // row + 1 leaves the first row to the display.
                    Rectangle bounds = new Rectangle(keyGap + col * (keyWidth + keyGap), keyGap + (row + 1) * (keyHeight + keyGap), keyWidth, keyHeight);
                    AddKey(keys[row, col], bounds, new EventHandler(key_Action));
                }
            }
        }

        internal override string EntryText
        {
            get { return entry; }
        }

        protected override void BeginEdit(string text)
        {
            SetEntry(text);
            fresh = true;
        }

        private void SetEntry(string text)
        {
            entry = text;
            display.Text = text;
        }

        private void key_Action(object sender, EventArgs e)
        {
            string key = ((TouchButton)sender).Text;
            // The point key inserts the current culture's separator, which is the one
            // float.TryParse expects in NumberSettingControl.
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Any key except Enter ends the fresh state. Enter puts it back, so after an Enter
            // with nothing typed, the next digit still replaces the value.
            bool wasFresh = fresh;
            fresh = false;

            switch (key)
            {
                case "Enter":
                    fresh = wasFresh;
                    Enter();
                    return;
                case "Clear":
                    SetEntry("");
                    break;
                case "Back":
                    if (entry.Length > 0)
                        SetEntry(entry.Substring(0, entry.Length - 1));
                    break;
                case "Up":
                case "Down":
                    NumberSettingControl number = Owner as NumberSettingControl;
                    if (number != null)
                        SetEntry(number.StepEntry(entry, key == "Up" ? 1 : -1));
                    // After a step, the next digit starts a new number. With a step of 0.5, "2.5"
                    // and Up give "3.0", and a 7 typed next gives "7".
                    fresh = true;
                    break;
                case ".":
                    // A point typed first starts from "0", so a shown "12" becomes "0." rather
                    // than "12.". A second separator is ignored.
                    if (wasFresh)
                        SetEntry("0");
                    if (entry.IndexOf(separator) < 0)
                        SetEntry(entry + separator);
                    break;
                default:
                    SetEntry((wasFresh ? "" : entry) + key);
                    break;
            }
            EntryChanged();
        }
    }
}
