using System;
using System.Drawing;

namespace UIControls
{
    /// <summary>
    /// A momentary button with its art, a centred label and its action, placed in one call.
    /// </summary>
    public class PlainButton : TouchButton
    {
        public PlainButton(Point location, string normalArt, string downArt, string label, EventHandler action)
            : this(location, normalArt, downArt, "", label, action)
        {
        }

        public PlainButton(Point location, string normalArt, string downArt, string inactiveArt, string label, EventHandler action)
        {
            Location = location;
            Art = new TouchButtonArt(normalArt, downArt, inactiveArt);
            Text = label;
            if (action != null)
                Action += action;
        }
    }
}
