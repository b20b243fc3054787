/*
 * A touch keyboard for editing a setting's text, with four rows of ten character keys above a row
 * of Shift, Space, Back, Enter and OK. Every change to the text goes through SetEntry, which keeps
 * entry and the display label in step, and is then reported with EntryChanged. BeginEdit loads the
 * setting's text and sets two one-shot states: fresh, which makes the first typed key replace that
 * text, and shift, which the first character key then turns off.
 */
using System;
using System.Drawing;

namespace UIControls
{
    /// <summary>
    /// A letter pad. Enter starts a new line when the setting being edited is multi-line (up to
    /// its MaxLines), and takes the entry otherwise; OK always takes it.
    /// </summary>
    public class KeyPad : EditPad
    {
        private const int keySize = 42;
        private const int displayHeight = 100;

        private static readonly string[] rows = { "1234567890", "QWERTYUIOP", "ASDFGHJKL'", "ZXCVBNM,.-" };

        private System.Windows.Forms.Label display;
        private TouchButton[] letterKeys;
        private string entry = "";
        private bool fresh = true;
        private bool shift = true;

        public KeyPad()
        {
            Font = new Font("Tahoma", 12, FontStyle.Regular);
            // Ten keys wide with a gap beside every key; tall enough for the display, the four
            // character rows and the bottom row, with gaps between them.
            Size = new Size(10 * keySize + 11 * keyGap, displayHeight + 5 * keySize + 7 * keyGap);

            display = new System.Windows.Forms.Label();
            display.Bounds = new Rectangle(keyGap, keyGap, Width - 2 * keyGap, displayHeight);
            display.BackColor = Color.White;
            display.Font = Font;
            Controls.Add(display);

            // Forty slots, one per character key, at index row * 10 + col; SetShift walks them by
            // that index.
            letterKeys = new TouchButton[40];
            int top = displayHeight + 2 * keyGap;
            for (int row = 0; row < rows.Length; row++)
            {
                for (int col = 0; col < rows[row].Length; col++)
                {
                    Rectangle bounds = new Rectangle(keyGap + col * (keySize + keyGap), top + row * (keySize + keyGap), keySize, keySize);
                    letterKeys[row * 10 + col] = AddKey(rows[row].Substring(col, 1), bounds, new EventHandler(letter_Action));
                }
            }

            int bottom = top + 4 * (keySize + keyGap);
            int wide = 2 * keySize + keyGap;
            AddKey("Shift", new Rectangle(keyGap, bottom, wide, keySize), new EventHandler(shift_Action));
            AddKey("Space", new Rectangle(keyGap + 2 * (keySize + keyGap), bottom, 2 * wide + keyGap, keySize), new EventHandler(space_Action));
            AddKey("Back", new Rectangle(keyGap + 6 * (keySize + keyGap), bottom, keySize, keySize), new EventHandler(back_Action));
            AddKey("Enter", new Rectangle(keyGap + 7 * (keySize + keyGap), bottom, keySize + 20, keySize), new EventHandler(enter_Action));
            AddKey("OK", new Rectangle(Width - keyGap - keySize - 20, bottom, keySize + 20, keySize), new EventHandler(ok_Action));
            SetShift(true);
        }

        internal override string EntryText
        {
            get { return entry; }
        }

        protected override void BeginEdit(string text)
        {
            SetEntry(text);
            fresh = true;
            SetShift(true);
        }

        private void SetEntry(string text)
        {
            entry = text;
            display.Text = text;
        }

        private void SetShift(bool on)
        {
            shift = on;
            // Starts at 10 to skip the digit row. letter_Action types the key's own Text, so
            // changing its case here changes the case that is typed. The apostrophe, comma and
            // other marks come out the same from ToUpper and ToLower.
            for (int i = 10; i < letterKeys.Length; i++)
            {
                if (letterKeys[i] != null)
                    letterKeys[i].Text = on ? letterKeys[i].Text.ToUpper() : letterKeys[i].Text.ToLower();
            }
        }

        /// <summary>
        /// Adds to the entry; the first key after the pad opens replaces the text shown.
        /// </summary>
        private void Type(string text)
        {
            SetEntry((fresh ? "" : entry) + text);
            fresh = false;
            EntryChanged();
        }

        private void letter_Action(object sender, EventArgs e)
        {
            Type(((TouchButton)sender).Text);
            // Shift lasts for one key. Any character key, a digit included, turns it off after
            // typing.
            if (shift)
                SetShift(false);
        }

        private void shift_Action(object sender, EventArgs e)
        {
            SetShift(!shift);
        }

        private void space_Action(object sender, EventArgs e)
        {
            Type(" ");
        }

        private void back_Action(object sender, EventArgs e)
        {
            // Back trims the text shown instead of clearing it, and it ends the fresh state so the
            // next key appends. On an empty entry it still reports a change.
            fresh = false;
            if (entry.Length > 0)
                SetEntry(entry.Substring(0, entry.Length - 1));
            EntryChanged();
        }

        private void enter_Action(object sender, EventArgs e)
        {
            KeySettingControl setting = Owner as KeySettingControl;
            if (setting != null && setting.IsMultiLine)
            {
                // Lines are counted by newlines. With LineLimit 3, "a\nb" splits into 2 parts and
                // gets a third line, while "a\nb\nc" gives 3 parts and Enter then does nothing at
                // all.
                if (entry.Split('\n').Length < setting.LineLimit)
                    Type("\n");
            }
            else
            {
                Enter();
            }
        }

        private void ok_Action(object sender, EventArgs e)
        {
            Enter();
        }
    }
}
