using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LANLETRA.GDTControls.RoundedRectangles
{
    /// <summary>
    /// Builds the outline of a rectangle whose chosen corners are rounded.
    /// </summary>
    public static class RoundedRectangle
    {
        [Flags]
        public enum RectangleCorners
        {
            None = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomLeft = 4,
            BottomRight = 8,
        }

        private const int DefaultRadius = 5;

        public static GraphicsPath Create(Rectangle rect)
        {
            return Create(rect, DefaultRadius, RectangleCorners.TopLeft | RectangleCorners.TopRight | RectangleCorners.BottomLeft | RectangleCorners.BottomRight);
        }

        /// <summary>
        /// The arcs never take more than the rectangle's smaller side, so a radius too big for a
        /// small rectangle still gives a closed outline inside it.
        /// </summary>
        public static GraphicsPath Create(Rectangle rect, int radius, RectangleCorners corners)
        {
            GraphicsPath path = new GraphicsPath();
            // The outline runs through the rectangle's last pixel row and column, so a gradient
            // brush made for the rectangle covers all of it.
            int left = rect.Left;
            int top = rect.Top;
            int right = rect.Right - 1;
            int bottom = rect.Bottom - 1;
            int diameter = Math.Max(0, Math.Min(radius * 2, Math.Min(right - left, bottom - top)));

            AddCorner(path, corners, RectangleCorners.TopLeft, new Rectangle(left, top, diameter, diameter), 180, new Point(left, top));
            AddCorner(path, corners, RectangleCorners.TopRight, new Rectangle(right - diameter, top, diameter, diameter), 270, new Point(right, top));
            AddCorner(path, corners, RectangleCorners.BottomRight, new Rectangle(right - diameter, bottom - diameter, diameter, diameter), 0, new Point(right, bottom));
            AddCorner(path, corners, RectangleCorners.BottomLeft, new Rectangle(left, bottom - diameter, diameter, diameter), 90, new Point(left, bottom));
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Adds a quarter arc for a rounded corner, or the square corner point otherwise; the path
        /// joins each to the one before with a straight edge.
        /// </summary>
        private static void AddCorner(GraphicsPath path, RectangleCorners corners, RectangleCorners corner, Rectangle arcRect, float startAngle, Point squareCorner)
        {
            if ((corners & corner) == corner && arcRect.Width > 0)
            {
                path.AddArc(arcRect, startAngle, 90);
            }
            else
            {
                path.AddLine(squareCorner, squareCorner);
            }
        }
    }
}
