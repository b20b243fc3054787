using System.Drawing;

namespace UIControls
{
    /// <summary>
    /// The images of a touch button: normal, down (pressed or latched) and, optionally, inactive.
    /// An empty name means the button has no image for that look.
    /// </summary>
    public class TouchButtonArt
    {
        internal Image Normal;
        internal Image Down;
        internal Image Inactive;

        public TouchButtonArt(string normalArt, string downArt)
            : this(normalArt, downArt, "")
        {
        }

        public TouchButtonArt(string normalArt, string downArt, string inactiveArt)
        {
            Normal = Load(normalArt);
            Down = Load(downArt);
            Inactive = Load(inactiveArt);
        }

        private static Image Load(string name)
        {
            if (name == null || name.Length == 0)
                return null;
            return Resource.ResourceImage(name);
        }

        internal Size Size
        {
            get { return Normal == null ? Size.Empty : Normal.Size; }
        }

        internal Image GetImage(bool down, bool inActive)
        {
            if (inActive && Inactive != null)
                return Inactive;
            if (down && Down != null)
                return Down;
            return Normal;
        }
    }
}
