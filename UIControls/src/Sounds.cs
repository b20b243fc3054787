using System.Media;

namespace UIControls
{
    /// <summary>
    /// The touch-screen sounds. Nothing plays while SoundsOff is set (the Tools tab's Sound
    /// On/Off button).
    /// </summary>
    public class Sounds
    {
        private static bool soundsOff = false;

        public static bool SoundsOff
        {
            get { return soundsOff; }
            set { soundsOff = value; }
        }

        /// <summary>
        /// A touch that landed on no button.
        /// </summary>
        public void Miss()
        {
            if (!soundsOff)
                SystemSounds.Asterisk.Play();
        }

        /// <summary>
        /// The press of a button that notifies its touches.
        /// </summary>
        internal void Click()
        {
            if (!soundsOff)
                SystemSounds.Beep.Play();
        }
    }
}
