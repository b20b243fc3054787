using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace UIControls
{
    /// <summary>
    /// Loads the widget art by file name from the Art folder next to the program.
    /// </summary>
    public static class Resource
    {
        private static Hashtable images = new Hashtable();

        /// <summary>
        /// The image named, for example "DialogLarge.png". Each file is read once; the file is
        /// not kept open, so the art can be replaced while the program runs.
        /// </summary>
        public static Image ResourceImage(string name)
        {
            Image image = (Image)images[name];
            if (image == null)
            {
                string dir = Path.GetDirectoryName(new Uri(typeof(Resource).Assembly.CodeBase).LocalPath);
                byte[] bytes = File.ReadAllBytes(Path.Combine(Path.Combine(dir, "Art"), name));
                image = Image.FromStream(new MemoryStream(bytes));
                images[name] = image;
            }
            return image;
        }
    }
}
