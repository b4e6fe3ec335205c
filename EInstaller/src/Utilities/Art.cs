#region Using
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
#endregion

namespace EInstaller.Utilities
{
    public static class Art
    {
        public static string FontName = "Arial";
        public static float TextHeight = 18;

        /// <summary>
        /// Applies to everything drawn afterwards with this Graphics, not only text.
        /// </summary>
        public static void Smooth(Graphics Graphics)
        {
            Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
        }

        #region Text
        /// <summary>
        /// One line of text, Height pixels high, left-aligned and centred vertically in Area.
        /// </summary>
        public static void DrawTextInCenterLeft(Graphics Graphics, string Text, float Height, Brush Brush, Rectangle Area)
        {
            DrawText(Graphics, Text, Height, Brush, Area, StringAlignment.Near, StringAlignment.Center);
        }

        /// <summary>
        /// Text Height pixels high from the top left of Area, wrapped at its width.
        /// </summary>
        public static void DrawTextLeft(Graphics Graphics, string Text, float Height, Brush Brush, Rectangle Area)
        {
            DrawText(Graphics, Text, Height, Brush, Area, StringAlignment.Near, StringAlignment.Near);
        }

        public static void DrawText(Graphics Graphics, string Text, float Height, Brush Brush, Rectangle Area, StringAlignment Horizontal, StringAlignment Vertical)
        {
            // Height is in pixels, not points. The font is made on each call, so a new FontName
            // applies at the next draw.
            using (Font Font = new Font(FontName, Height, GraphicsUnit.Pixel))
            using (StringFormat Format = new StringFormat())
            {
                Format.Alignment = Horizontal;
                Format.LineAlignment = Vertical;
                // Without StringFormatFlags.NoClip, text that falls outside Area is cut off.
                Graphics.DrawString(Text, Font, Brush, Area, Format);
            }
        }
        #endregion
    }
}
