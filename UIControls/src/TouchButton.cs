using System;
using System.Drawing;
using System.Windows.Forms;

namespace UIControls
{
    /// <summary>
    /// A touch-screen button drawn from its art. A momentary button is down only while pressed;
    /// a latching one (Momentary = false) flips State on each press and stays down while State
    /// is true. Activation says when the press raises Action.
    /// </summary>
    public class TouchButton : Control
    {
        /// <summary>
        /// Normal: raises Action on release over the button. Down: raises Action as soon as it is
        /// pressed. OnUp: raises Action on release wherever the touch ends. PressMove: like
        /// Normal, and the down look follows the touch on and off the button.
        /// </summary>
        public enum ActivationState { Normal, Down, OnUp, PressMove }

        private const int labelGap = 10;

        public event EventHandler Action;
        /// <summary>
        /// When handled, the handler paints the button face (with the PaintEventArgs as the
        /// event args) in place of the art; the label is drawn over it.
        /// </summary>
        public event EventHandler Draw;

        private TouchButtonArt art;
        private ActivationState activation = ActivationState.Normal;
        private bool state = false;
        private bool inActive = false;
        private bool momentary = true;
        private bool notify = false;
        private bool useBackColor = false;
        private bool centerLabelHoriz = true;
        private bool centerLabelVert = true;
        private Color downTextColor = Color.White;
        private Point textDownOffset = Point.Empty;
        private string postLabel = "";
        private string preLabel = "";

        /// <summary>
        /// The colour of the plain face drawn when the button has no art.
        /// </summary>
        protected Color faceColor = Color.FromArgb(200, 200, 200);

        private bool pressed = false;
        private bool over = false;

        public TouchButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            ForeColor = Color.Black;
            Font = new Font("Tahoma", 12, FontStyle.Regular);
            Size = new Size(100, 43);
        }

        public TouchButtonArt Art
        {
            get { return art; }
            set
            {
                art = value;
                FitSize();
                Invalidate();
            }
        }

        public ActivationState Activation
        {
            set { activation = value; }
        }

        /// <summary>
        /// The latched (down) state. Setting it only redraws; it raises no Action.
        /// </summary>
        public bool State
        {
            get { return state; }
            set
            {
                state = value;
                Invalidate();
            }
        }

        /// <summary>
        /// An inactive button ignores touches and shows its inactive art (or grey text).
        /// </summary>
        public bool InActive
        {
            get { return inActive; }
            set
            {
                inActive = value;
                Invalidate();
            }
        }

        public bool Momentary
        {
            get { return momentary; }
            set { momentary = value; }
        }

        /// <summary>
        /// The button clicks audibly when pressed.
        /// </summary>
        public bool Notify
        {
            set { notify = value; }
        }

        public bool UseBackColor
        {
            set
            {
                useBackColor = value;
                Invalidate();
            }
        }

        public bool CenterLabelHoriz
        {
            set { centerLabelHoriz = value; Invalidate(); }
        }

        public bool CenterLabelVert
        {
            set { centerLabelVert = value; Invalidate(); }
        }

        public Color DownTextColor
        {
            set { downTextColor = value; Invalidate(); }
        }

        public Point TextDownOffset
        {
            set { textDownOffset = value; }
        }

        /// <summary>
        /// A label drawn to the right of the art; the button widens to hold it.
        /// </summary>
        public string PostLabel
        {
            set
            {
                postLabel = value == null ? "" : value;
                FitSize();
                Invalidate();
            }
        }

        /// <summary>
        /// Places the button, art first, at a slot of a settings column.
        /// </summary>
        public Point SettingLocation
        {
            set { Location = value; }
        }

        public void SetFont(Font font)
        {
            Font = font;
            FitSize();
            Invalidate();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        /// <summary>
        /// True while the button shows its down look.
        /// </summary>
        protected internal bool IsDown
        {
            get { return state || (pressed && over); }
        }

        /// <summary>
        /// The part of the button the art (or plain face) and the label take, between the pre
        /// label and the post label.
        /// </summary>
        protected Rectangle FaceBounds
        {
            get
            {
                int left = LabelWidth(preLabel);
                Size face = FaceSize;
                if (face.IsEmpty)
                    return new Rectangle(left, 0, Width - left - LabelWidth(postLabel), Height);
                return new Rectangle(new Point(left, (Height - face.Height) / 2), face);
            }
        }

        /// <summary>
        /// The face's own size: the art's, or empty when the face fills the button.
        /// </summary>
        protected virtual Size FaceSize
        {
            get { return art != null && art.Normal != null ? art.Size : Size.Empty; }
        }

        /// <summary>
        /// A label drawn to the left of the face (setting controls).
        /// </summary>
        protected string PreLabel
        {
            set
            {
                preLabel = value == null ? "" : value;
                FitSize();
                Invalidate();
            }
        }

        private int LabelWidth(string label)
        {
            return label.Length == 0 ? 0 : TextRenderer.MeasureText(label, Font).Width + labelGap;
        }

        /// <summary>
        /// A button with a face of its own size takes the face plus its labels.
        /// </summary>
        protected void FitSize()
        {
            Size face = FaceSize;
            if (face.IsEmpty)
                return;
            int height = face.Height;
            if (preLabel.Length + postLabel.Length > 0)
                height = Math.Max(height, TextRenderer.MeasureText(preLabel + postLabel, Font).Height);
            Size = new Size(LabelWidth(preLabel) + face.Width + LabelWidth(postLabel), height);
        }

        #region Touch

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Sleep.Touched();
            if (inActive || !ButtonManager.Accepts(this))
                return;

            pressed = true;
            over = true;
            if (notify)
                new Sounds().Click();
            if (activation == ActivationState.Down)
                Activate();
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (pressed && activation == ActivationState.PressMove)
            {
                bool nowOver = ClientRectangle.Contains(e.Location);
                if (nowOver != over)
                {
                    over = nowOver;
                    Invalidate();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!pressed)
                return;

            pressed = false;
            bool releasedOver = ClientRectangle.Contains(e.Location);
            if (activation == ActivationState.OnUp ||
                (releasedOver && (activation == ActivationState.Normal || activation == ActivationState.PressMove)))
            {
                Activate();
            }
            Invalidate();
        }

        /// <summary>
        /// A press that counts: a latching button flips its State, then Action is raised.
        /// </summary>
        protected virtual void Activate()
        {
            if (!momentary)
                state = !state;
            Invalidate();
            if (Action != null)
                Action(this, EventArgs.Empty);
        }

        #endregion

        #region Drawing

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (useBackColor)
                e.Graphics.Clear(BackColor);
            else
                base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            bool down = IsDown;
            Rectangle face = FaceBounds;

            if (Draw != null)
            {
                Draw(this, e);
            }
            else if (art != null && art.Normal != null)
            {
                Image image = art.GetImage(down, inActive);
                g.DrawImage(image, face.X, face.Y, image.Width, image.Height);
            }
            else
            {
                // No art: a plain face, darker while down.
                using (Brush brush = new SolidBrush(down ? Color.FromArgb(128, 128, 128) : faceColor))
                    g.FillRectangle(brush, face.X, face.Y, face.Width - 1, face.Height - 1);
                g.DrawRectangle(Pens.DimGray, face.X, face.Y, face.Width - 1, face.Height - 1);
            }

            // A down button keeps its down colour when inactive (the selected tab).
            Color textColor = down ? downTextColor : (inActive ? Color.Gray : ForeColor);
            Rectangle textBounds = face;
            if (down)
                textBounds.Offset(textDownOffset);
            TextFormatFlags flags = TextFormatFlags.WordBreak |
                (centerLabelHoriz ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left) |
                (centerLabelVert ? TextFormatFlags.VerticalCenter : TextFormatFlags.Top);
            DrawLabel(g, textBounds, textColor, flags);

            Color labelColor = inActive ? Color.Gray : ForeColor;
            if (preLabel.Length > 0)
                TextRenderer.DrawText(g, preLabel, Font, new Rectangle(0, 0, face.Left, Height), labelColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            if (postLabel.Length > 0)
                TextRenderer.DrawText(g, postLabel, Font, new Rectangle(face.Right + labelGap, 0, Width - face.Right - labelGap, Height),
                    labelColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// Draws the button's text on its face.
        /// </summary>
        protected virtual void DrawLabel(Graphics g, Rectangle bounds, Color color, TextFormatFlags flags)
        {
            TextRenderer.DrawText(g, Text, Font, bounds, color, flags);
        }

        #endregion
    }
}
