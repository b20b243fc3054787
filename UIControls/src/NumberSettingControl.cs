using System;
using System.Drawing;

namespace UIControls
{
    /// <summary>
    /// A setting that holds a number between MinValue and MaxValue in steps of StepValue. An
    /// entry outside the limits (or off the steps) is refused: the nearest allowed value is
    /// taken instead and EditedAction reports both with OutOfLimits set.
    /// </summary>
    public class NumberSettingControl : SettingControl
    {
        private float minValue = 0;
        private float maxValue = 100;
        private float stepValue = 1;
        private float currentValue = 0;

        public NumberSettingControl(EditPad editPad, Point location, string preLabel, string postLabel)
            : base(editPad, location, preLabel, postLabel, new Size(100, 43))
        {
            faceColor = Color.White;
            CurrentValue = 0;
        }

        public float MinValue
        {
            set { minValue = value; }
        }

        public float MaxValue
        {
            set { maxValue = value; }
        }

        public float StepValue
        {
            set { stepValue = value; }
        }

        public float CurrentValue
        {
            get { return currentValue; }
            set
            {
                currentValue = value;
                base.Text = Format(value);
            }
        }

        /// <summary>
        /// The value as text; setting a number as text sets CurrentValue too.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                float number;
                if (float.TryParse(value, out number))
                    currentValue = number;
            }
        }

        public override bool EditComplete()
        {
            string entry = editPad != null && editPad.Owner == this ? editPad.EntryText : null;
            State = false;
            if (entry == null)
                return true;

            float editValue;
            bool parsed = float.TryParse(entry, out editValue);
            if (!parsed)
                editValue = currentValue;
            float replaceValue = Limit(editValue);
            bool outOfLimits = !parsed || Math.Abs(replaceValue - editValue) > stepValue / 1000f;

            CurrentValue = replaceValue;
            if (outOfLimits)
                editPad.Edit(this); // the pad starts again from the value taken
            OnEdited(new LimitsEventArgs(editValue, replaceValue, outOfLimits, minValue, maxValue, stepValue));
            return !outOfLimits;
        }

        internal override void PadKey()
        {
            float value;
            if (!float.TryParse(editPad.EntryText, out value))
                value = currentValue;
            OnKey(new KeyEventArgs(value));
        }

        /// <summary>
        /// The entry moved one step up (+1) or down (-1), within the limits.
        /// </summary>
        internal string StepEntry(string entry, int direction)
        {
            float value;
            if (!float.TryParse(entry, out value))
                value = currentValue;
            return Format(Limit(value + direction * stepValue));
        }

        /// <summary>
        /// The allowed value nearest to the one given.
        /// </summary>
        private float Limit(float value)
        {
            double limited = value;
            if (stepValue > 0)
                limited = Math.Round(limited / stepValue) * stepValue;
            if (limited > maxValue)
                limited = maxValue;
            if (limited < minValue)
                limited = minValue;
            return (float)Math.Round(limited, Decimals);
        }

        /// <summary>
        /// The decimals a step needs: 1 gives 0, 0.1 gives 1.
        /// </summary>
        private int Decimals
        {
            get
            {
                int decimals = 0;
                double step = stepValue;
                while (decimals < 6 && Math.Abs(step - Math.Round(step)) > 1e-4)
                {
                    step *= 10;
                    decimals++;
                }
                return decimals;
            }
        }

        private string Format(float value)
        {
            return value.ToString("F" + Decimals);
        }
    }
}
