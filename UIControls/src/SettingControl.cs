using System;
using System.Drawing;
using System.Windows.Forms;

namespace UIControls
{
    /// <summary>
    /// A button that shows a value and edits it on a pad. Pressing it opens the pad; the pad's
    /// Enter hands the entry back, EditComplete takes it and EditedAction reports it.
    /// </summary>
    public class SettingControl : TouchButton
    {
        public delegate void EditedEventHandler(object sender, LimitsEventArgs le);
        public delegate void KeyEventHandler(object sender, KeyEventArgs ke);

        /// <summary>
        /// An edited value. OutOfLimits is set when the value typed (EditValue) was refused and
        /// ReplaceValue was taken instead.
        /// </summary>
        public class LimitsEventArgs : EventArgs
        {
            private float editValue;
            private float replaceValue;
            private bool outOfLimits;
            private float minValue;
            private float maxValue;
            private float stepValue;

            /// <summary>
            /// A number setting gives the limits the value was held to (none: all 0).
            /// </summary>
            public LimitsEventArgs(float editValue, float replaceValue, bool outOfLimits, float minValue, float maxValue, float stepValue)
            {
                this.editValue = editValue;
                this.replaceValue = replaceValue;
                this.outOfLimits = outOfLimits;
                this.minValue = minValue;
                this.maxValue = maxValue;
                this.stepValue = stepValue;
            }

            public float EditValue { get { return editValue; } }
            public float ReplaceValue { get { return replaceValue; } }
            public bool OutOfLimits { get { return outOfLimits; } }
            public float MinValue { get { return minValue; } }
            public float MaxValue { get { return maxValue; } }
            public float StepValue { get { return stepValue; } }
        }

        /// <summary>
        /// The value on the pad after a key, not yet taken.
        /// </summary>
        public class KeyEventArgs : EventArgs
        {
            private float editValue;

            public KeyEventArgs(float editValue)
            {
                this.editValue = editValue;
            }

            public float EditValue { get { return editValue; } }
        }

        public event EditedEventHandler EditedAction;
        public event KeyEventHandler KeyAction;

        protected EditPad editPad;
        private bool closePadOnEdit = true;
        private bool modal = false;
        private Size faceSize = Size.Empty;

        public SettingControl(EditPad editPad, Point location, string preLabel, string postLabel, string normalArt, string downArt)
        {
            this.editPad = editPad;
            Location = location;
            Momentary = false;
            ForeColor = Color.Black;
            CenterLabelHoriz = true;
            CenterLabelVert = true;
            PreLabel = preLabel;
            PostLabel = postLabel;
            if (normalArt != null && normalArt.Length > 0)
                Art = new TouchButtonArt(normalArt, downArt);
            Action += new EventHandler(SettingControl_Action);
        }

        /// <summary>
        /// A setting with no art: its value shows in a plain box of this size.
        /// </summary>
        protected SettingControl(EditPad editPad, Point location, string preLabel, string postLabel, Size boxSize)
            : this(editPad, location, preLabel, postLabel, "", "")
        {
            faceSize = boxSize;
            FitSize();
        }

        protected override Size FaceSize
        {
            get { return faceSize.IsEmpty ? base.FaceSize : faceSize; }
        }

        /// <summary>
        /// The pad closes once an entry has been taken; when false it stays open for more edits.
        /// </summary>
        public bool ClosePadOnEdit
        {
            set { closePadOnEdit = value; }
        }

        /// <summary>
        /// The pad, while open, keeps the buttons outside it from acting.
        /// </summary>
        public bool Modal
        {
            set { modal = value; }
        }

        /// <summary>
        /// True puts the control into editing at once: its pad opens on its value without a
        /// press. False closes the pad if it is editing this control.
        /// </summary>
        public bool Editing
        {
            set
            {
                if (value)
                    ShowPad();
                else if (editPad != null && editPad.Owner == this)
                    editPad.Close();
            }
        }

        private void SettingControl_Action(object sender, EventArgs e)
        {
            // A latched press opens the pad; pressing again while it edits this control closes it.
            if (editPad != null && editPad.Owner == this && editPad.Visible && !State)
                editPad.Close();
            else
                ShowPad();
        }

        protected virtual void ShowPad()
        {
            editPad.Edit(this);
            if (modal)
                ButtonManager.ModalControl(editPad, true);
            editPad.ShowPad();
        }

        /// <summary>
        /// Takes the pad's entry as the control's value, releases the button and raises
        /// EditedAction. Returns whether the entry was accepted as typed.
        /// </summary>
        public virtual bool EditComplete()
        {
            if (editPad != null && editPad.Owner == this && editPad.EntryText != null)
                Text = editPad.EntryText;
            State = false;
            OnEdited(new LimitsEventArgs(0, 0, false, 0, 0, 0));
            return true;
        }

        protected void OnEdited(LimitsEventArgs le)
        {
            if (EditedAction != null)
                EditedAction(this, le);
        }

        protected void OnKey(KeyEventArgs ke)
        {
            if (KeyAction != null)
                KeyAction(this, ke);
        }

        /// <summary>
        /// The pad's Enter: a taken entry closes the pad unless the pad is to stay open.
        /// </summary>
        internal void PadEnter()
        {
            bool valid = EditComplete();
            if (valid && closePadOnEdit && editPad.Owner == this)
                editPad.Close();
        }

        /// <summary>
        /// A key on the pad changed the entry.
        /// </summary>
        internal virtual void PadKey()
        {
        }

        /// <summary>
        /// The pad closed: the button comes back up.
        /// </summary>
        internal void PadClosed()
        {
            State = false;
        }
    }
}
