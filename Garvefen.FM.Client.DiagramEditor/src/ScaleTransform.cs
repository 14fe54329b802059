/*
 * Converts diagram points, rectangles, sizes, fonts and lengths by a scale factor given as a
 * percentage, so 100 leaves values unchanged. Methods that multiply by scalefactor / 100 and
 * methods that divide by it go in opposite directions, and the int casts truncate results toward
 * zero.
 */
namespace Garvefen.FM.Client.DiagramEditor
{
    using System.Drawing;

    public class ScaleTransform
    {
        /// <summary>
        /// Divides by the factor, so at 200 the point (50, 30) becomes (25, 15). A factor of 0
        /// returns the point unchanged instead of dividing.
        /// </summary>
        public static Point TransformPoint(Point p, int scalefactor)
        {
            return scalefactor == 0 ? p : new Point((int)(p.X / (scalefactor / 100f)), (int)(p.Y / (scalefactor / 100f)));
        }

        public static PointF TransformPointF(PointF p, int scalefactor)
        {
            return scalefactor == 0 ? p : new PointF(p.X / (scalefactor / 100f), p.Y / (scalefactor / 100f));
        }

        // Converts point with coefficient
        public static Point SimpleTransformPoint(Point p, int scalefactor)
        {
            // Multiplies, unlike TransformPoint, and has no zero check, so a factor of 0 yields
            // (0, 0).
            return new Point((int)(p.X * (scalefactor / 100f)), (int)(p.Y * (scalefactor / 100f)));
        }

        public static Rectangle TransformRectangle(Rectangle rec, int scalefactor)
        {
            return new Rectangle(
                (int)(rec.X * (scalefactor / 100f)), 
                (int)(rec.Y * (scalefactor / 100f)),
                (int)(rec.Width * (scalefactor / 100f)), 
                (int)(rec.Height * (scalefactor / 100f)));
        }

        public static Rectangle ReverseTransformRectangle(Rectangle rec, int scalefactor)
        {
            return new Rectangle(
                (int)(rec.X / (scalefactor / 100f)), 
                (int)(rec.Y / (scalefactor / 100f)),
                (int)(rec.Width / (scalefactor / 100f)), 
                (int)(rec.Height / (scalefactor / 100f)));
        }

        public static Font TransformFont(Font font, int scalefactor)
        {
            return new Font(font.Name, font.Size * (scalefactor / 100f), font.Style);
        }

        public static int TransformInt(int i, int scalefactor)
        {
            float coefficient = scalefactor / 100f;
            return (int)((i * coefficient));
        }

        public static Size TransformSize(Size size, int scalefactor)
        {
            // Divides, like ReverseTransformRectangle: at 150 a width of 7 becomes 4.67 and
            // truncates to 4.
            return new Size((int)(size.Width / (scalefactor / 100f)), (int)(size.Height / (scalefactor / 100f)));
        }
    }
}
