using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace ALSAZO.GUI
{
    /// <summary>
    /// A static class providing static properties and methods in use for the GUI classes.
    /// </summary>
    public class Static
    {
        /// <summary>
        /// Converts an array of points to a path of lines. 
        /// </summary>
        /// <param name="points">The array of points.</param>
        /// <returns>The path of lines. </returns>
        public static GraphicsPath CreatePath(PointF[] points)
        {
            // A null array gives null. An empty or single-point array gives an empty path with no
            // lines.
            if (points == null)
            { return null; }
            GraphicsPath path = new GraphicsPath();
            // Consecutive points are joined, so n points give n-1 segments.
            for (int i = 1; i < points.Length; i++)
            {
                path.AddLine(points[i - 1], points[i]);
            }
            return path;
        }
        /// <summary>
        /// Sets the merge indices of the dropdown items of one toolstripmenuitem so that they are merged into another after a given entry.
        /// </summary>
        /// <param name="itemtoMerge">The item whose dropdown items get the merge indices.</param>
        /// <param name="itemMergeto">The item to merge into.</param>
        /// <param name="tsmi">The entry in the second list after which the items are merged.</param>
        public static void MergeMenuItems(ref ToolStripMenuItem itemtoMerge, ToolStripMenuItem itemMergeto, ToolStripItem tsmi)
        {
            // IndexOf gives -1 when tsmi is not in the list, and the merged items then get indices
            // 0, 1, 2 and so on. With tsmi at index 3 they get 4, 5, 6 in their current order.
            int ind = itemMergeto.DropDownItems.IndexOf(tsmi);
            for (int i = 0; i < itemtoMerge.DropDownItems.Count; i++)
            {
                itemtoMerge.DropDownItems[i].MergeIndex = ind + i + 1;
            }
        }
        /// <summary>
        /// Calculates the angle between the x-axis and an arbitrary vector (xdiff,ydiff).
        /// </summary>
        /// <param name="xdiff">Vector's x component.</param>
        /// <param name="ydiff">Vector's y component.</param>
        /// <returns>The angle to the x-axis. </returns>
        public static double NormalizeAngle(double xdiff, double ydiff)
        {
            // Returns radians in the range [0, 2π), with the same angles as Math.Atan2(ydiff,
            // xdiff) after shifting. (0,0) gives 0. For (-1,-1) the result is -π + atan(1) =
            // -3π/4, which is shifted to 5π/4.
            double ret;

            if (xdiff == 0)
            {
                if (ydiff == 0)
                {
                    ret = 0;
                }
                else if (ydiff < 0)
                {
                    ret = -halfPi;
                }
                else  // (ydiff > 0)
                {
                    ret = halfPi;
                }
            }
            else // xdiff != 0
            {
                if (ydiff == 0)
                {
                    if (xdiff < 0)
                    {
                        ret = Math.PI;
                    }
                    else
                    {
                        ret = 0;
                    }
                }
                else // ydiff != 0
                {
                    // For x<0, atan(y/x) falls in the opposite half-plane, so adding or
                    // subtracting π moves it to the quadrant of (x,y).
                    if (xdiff > 0)
                    {
                        ret = Math.Atan(ydiff / xdiff);
                    }
                    else // xdiff < 0
                    {
                        if (ydiff > 0)
                        {
                            ret = Math.PI + Math.Atan(ydiff / xdiff);
                        }
                        else  // (ydiff < 0)
                        {
                            ret = -Math.PI + Math.Atan(ydiff / xdiff);
                        }
                    }
                }
            }
            // Negative results come only from y<0. They are shifted by 2π so the result is never
            // negative.
            if (ret < 0)
            { ret += fullCircle; }
            return ret;
        }

        /// <summary>
        /// Calculates the pixel-width of a string using a certain font.
        /// </summary>
        /// <param name="teststrDimension">String to measure</param>
        /// <param name="font">The font to use</param>
        /// <returns>The width of the string in pixels</returns>
        public static int MeasureWidth(string teststrDimension, Font font)
        {
            // Text longer than the 1000-pixel layout width wraps onto further lines.
            // GenericTypographic leaves out the padding MeasureString otherwise adds. Fractions
            // are rounded up, so 37.2 becomes 38.
            return (int)Math.Ceiling(MeasureGraphics.MeasureString(teststrDimension, font, 1000, StringFormat.GenericTypographic).Width);
        }
        /// <summary>
        /// Calculates the pixel-height of a string using a certain font.
        /// </summary>
        /// <param name="teststrDimension">String to measure</param>
        /// <param name="font">The font to use</param>
        /// <returns>The height of the string in pixels</returns>
        public static int MeasureHeight(string teststrDimension, Font font)
        {
            // This is the same measurement as MeasureWidth, returning the rounded-up height.
            return (int)Math.Ceiling(MeasureGraphics.MeasureString(teststrDimension, font, 1000, StringFormat.GenericTypographic).Height);
        }
        /// <summary>
        /// Calculates the pixel-dimension of a string using a certain font.
        /// </summary>
        /// <param name="teststrDimension">String to measure</param>
        /// <param name="font">The font to use</param>
        /// <returns>The dimension of the string in pixels</returns>
        public static Size MeasureTextSize(string teststrDimension, Font font)
        {
            // Each dimension is rounded up on its own, so 37.2 by 14.6 gives 38 by 15.
            SizeF fnt = MeasureGraphics.MeasureString(teststrDimension, font, 1000, StringFormat.GenericTypographic);
            Size sz = new Size((int)Math.Ceiling(fnt.Width), (int)Math.Ceiling(fnt.Height));
            return sz;
        }

        private static double halfPi = Math.PI / 2;
        private static double fullCircle = Math.PI * 2;

        /// <summary>
        /// One Graphics on a 100x100 bitmap is created on first use and shared by every measuring
        /// call without locking. The bitmap size does not bound the measured text.
        /// </summary>
        private static Graphics MeasureGraphics
        {
            get
            {
                if (measureGraphics == null)
                {
                    measureGraphics = Graphics.FromImage(new Bitmap(100, 100));
                    measureGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                }
                return measureGraphics;
            }
        }
        /// <summary>
        /// Gets a statically defined StringFormat right-aligned on top.
        /// </summary>
        public static StringFormat FarNearFormat
        {
            get
            {
                // The format is built on first use and cached. Every caller receives the same
                // instance, so changing or disposing it affects every later user. The other format
                // properties follow the same rule.
                if (farNearFormat == null)
                {
                    farNearFormat = new StringFormat();
                    farNearFormat.Alignment = StringAlignment.Far;
                    farNearFormat.LineAlignment = StringAlignment.Near;
                }
                return farNearFormat;
            }
        }

        /// <summary>
        /// Gets a statically defined StringFormat right-aligned and vertically centered. 
        /// </summary>
        public static StringFormat FarCenterFormat
        {
            get
            {
                if (farCenterFormat == null)
                {
                    farCenterFormat = new StringFormat();
                    farCenterFormat.Alignment = StringAlignment.Far;
                    farCenterFormat.LineAlignment = StringAlignment.Center;
                }
                return farCenterFormat;
            }
        }
        /// <summary>
        /// Gets a statically defined StringFormat left-aligned at the bottom. 
        /// </summary>
        public static StringFormat NearFarFormat
        {
            get
            {
                if (nearFarFormat == null)
                {
                    nearFarFormat = new StringFormat();
                    nearFarFormat.Alignment = StringAlignment.Near;
                    nearFarFormat.LineAlignment = StringAlignment.Far;
                }
                return nearFarFormat;
            }
        }
        /// <summary>
        /// Gets a statically defined StringFormat left-aligned and vertically centered.
        /// </summary>
        public static StringFormat NearCenterFormat
        {
            get
            {
                if (nearCenterFormat == null)
                {
                    nearCenterFormat = new StringFormat();
                    nearCenterFormat.Alignment = StringAlignment.Near;
                    nearCenterFormat.LineAlignment = StringAlignment.Center;
                }
                return nearCenterFormat;
            }
        }
        /// <summary>
        /// Gets a statically defined StringFormat right-aligned at the bottom. 
        /// </summary>
        public static StringFormat FarFarFormat
        {
            get
            {
                if (farFarFormat == null)
                {
                    farFarFormat = new StringFormat();
                    farFarFormat.Alignment = StringAlignment.Far;
                    farFarFormat.LineAlignment = StringAlignment.Far;
                }
                return farFarFormat;
            }
        }
        /// <summary>
        /// Gets a statically defined StringFormat left-aligned on top.
        /// </summary>
        public static StringFormat NearNearFormat
        {
            get
            {
                if (nearNearFormat == null)
                {
                    nearNearFormat = new StringFormat();
                    nearNearFormat.Alignment = StringAlignment.Near;
                    nearNearFormat.LineAlignment = StringAlignment.Near;
                }
                return nearNearFormat;
            }
        }
        /// <summary>
        /// Gets a statically defined StringFormat horizontally centered at the bottom.
        /// </summary>
        public static StringFormat CenterFarFormat
        {
            get
            {
                if (centerFarFormat == null)
                {
                    centerFarFormat = new StringFormat();
                    centerFarFormat.Alignment = StringAlignment.Center;
                    centerFarFormat.LineAlignment = StringAlignment.Far;
                }
                return centerFarFormat;
            }
        }
        /// <summary>
        /// Gets a statically defined StringFormat horizontally and vertically centered.
        /// </summary>
        public static StringFormat CenterFormat
        {
            get
            {
                if (centerFormat == null)
                {
                    centerFormat = new StringFormat();
                    centerFormat.Alignment = StringAlignment.Center;
                    centerFormat.LineAlignment = StringAlignment.Center;
                }
                return centerFormat;
            }
        }
        /// <summary>
        /// Gets a statically defined StringFormat horizontally centered on top. 
        /// </summary>
        public static StringFormat CenterNearFormat
        {
            get
            {
                if (centerNearFormat == null)
                {
                    centerNearFormat = new StringFormat();
                    centerNearFormat.Alignment = StringAlignment.Center;
                    centerNearFormat.LineAlignment = StringAlignment.Near;
                }
                return centerNearFormat;
            }
        }
        private static StringFormat nearCenterFormat;
        private static StringFormat farCenterFormat;
        private static StringFormat nearFarFormat;
        private static StringFormat farNearFormat;
        private static StringFormat centerFarFormat;
        private static StringFormat centerNearFormat;
        private static StringFormat centerFormat;
        private static StringFormat nearNearFormat;
        private static StringFormat farFarFormat;
        private static Graphics measureGraphics;

        /// <summary>Gets the static hand cursor.</summary>
        public static Cursor HandCursor
        {
            get
            {
                if (handCursor == null)
                {
                    // Cursor(Type, string) looks the resource up in the assembly of Static,
                    // prefixed with its namespace. The embedded file must therefore keep that name
                    // and folder.
                    handCursor = new Cursor(typeof(Static), "Resources.CursorHand.cur");
                }
                return handCursor;
            }
        }
        private static Cursor handCursor;
        /// <summary>Gets the static closed hand cursor.</summary>
        public static Cursor HandClosedCursor
        {
            get
            {
                if (handClosedCursor == null)
                {
                    handClosedCursor = new Cursor(typeof(Static), "Resources.CursorHandClosed.cur");
                }
                return handClosedCursor;
            }
        }
        private static Cursor handClosedCursor;
        /// <summary>
        /// Changes the brightness of a color by adding a specified value.
        /// </summary>
        /// <param name="basecolor">The original color.</param>
        /// <param name="factor">The value added to the brightness.</param>
        /// <returns>The result color</returns>
        public static Color ShiftColor(Color basecolor, double factor)
        {
            // The brightness is shifted in HSB. Only R, G and B are taken from the converted
            // color, and the alpha of basecolor is copied back.
            C2Hsb conv = new C2Hsb();
            Hsb oldcol = conv.Convert(basecolor);
            // The cast to decimal throws OverflowException for NaN, infinity or values beyond the
            // decimal range.
            oldcol.Brightness += (decimal)factor;
            Hsb2C conv1 = new Hsb2C();
            Color colarr = conv1.Convert(oldcol);
            return Color.FromArgb((int)basecolor.A, (int)colarr.R, (int)colarr.G, (int)colarr.B);
        }
    }
}
