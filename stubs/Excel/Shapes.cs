// Stand-in for Excel's Shapes collection and Shape object (Microsoft.Office.Interop.Excel): pictures placed on an
// in-memory worksheet, with their position and size in points. They are not written out; their extent tells
// the program which cell lies under a picture's bottom-right corner.
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public class Shapes
    {
        private readonly Worksheet sheet;
        private readonly List<Shape> shapes = new List<Shape>();

        internal Shapes(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Places the picture in the file at Left, Top (points) with the given size. Its original size, which
        /// ScaleHeight and ScaleWidth can return to, is the image's own size at its resolution.
        /// </summary>
        public Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument,
            float Left, float Top, float Width, float Height)
        {
            float originalWidth, originalHeight;
            using (Image image = Image.FromFile(Filename))
            {
                originalWidth = image.Width * 72f / image.HorizontalResolution;
                originalHeight = image.Height * 72f / image.VerticalResolution;
            }
            Shape shape = new Shape(sheet, Left, Top, Width, Height, originalWidth, originalHeight);
            shapes.Add(shape);
            return shape;
        }
    }

    public class Shape
    {
        private readonly Worksheet sheet;
        private readonly float left, top, originalWidth, originalHeight;
        private float width, height;

        internal Shape(Worksheet sheet, float left, float top, float width, float height,
            float originalWidth, float originalHeight)
        {
            this.sheet = sheet;
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
            this.originalWidth = originalWidth;
            this.originalHeight = originalHeight;
        }

        /// <summary>
        /// The cell under the picture's bottom-right corner.
        /// </summary>
        public Range BottomRightCell
        {
            get { return sheet.CellAt(left + width, top + height); }
        }

        /// <summary>
        /// Scales the height by Factor, of the original size (msoCTrue) or of the current one, keeping the
        /// top-left corner in place.
        /// </summary>
        public void ScaleHeight(float Factor, MsoTriState RelativeToOriginalSize, object Scale)
        {
            height = Factor * (RelativeToOriginalSize == MsoTriState.msoCTrue ? originalHeight : height);
        }

        public void ScaleWidth(float Factor, MsoTriState RelativeToOriginalSize, object Scale)
        {
            width = Factor * (RelativeToOriginalSize == MsoTriState.msoCTrue ? originalWidth : width);
        }
    }
}
