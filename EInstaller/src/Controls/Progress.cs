#region Using
using System.Drawing;
using System.Windows.Forms;
using EInstaller.Utilities;
#endregion

namespace EInstaller.Controls
{
    /// <summary>
    /// A bar filled Value / Max of its width, with the percent or "Value / Max" written on it.
    /// </summary>
    public class Progress : Control
    {
        private int MyMax = 100;
        private int MyValue = 0;
        private Color LightColor = Color.FromArgb(216, 244, 251);

        public bool IsPercent = true;

        #region Constructor
        public Progress()
        {
            // ResizeRedraw repaints the whole bar on resize, so the fill width follows the new
            // width.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        }
        #endregion

        public int Max
        {
            get { return MyMax; }
            set
            {
                MyMax = value;
                Invalidate();
            }
        }

        public int Value
        {
            get { return MyValue; }
            set
            {
                MyValue = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Art.Smooth(e.Graphics);
            // One pixel less in each direction keeps the right and bottom edges of the outline
            // inside the control.
            Rectangle Area = new Rectangle(0, 0, Width - 1, Height - 1);
            // Integer arithmetic multiplies before dividing, which keeps precision: width 199,
            // Value 3 and Max 7 give 597 / 7 = 85 pixels. A Max of 0 throws DivideByZeroException
            // while painting.
            using (SolidBrush Fill = new SolidBrush(LightColor))
                e.Graphics.FillRectangle(Fill, 0, 0, Area.Width * MyValue / MyMax, Area.Height);
            e.Graphics.DrawRectangle(Pens.SteelBlue, Area);
            // The percent is truncated the same way: 3 of 7 shows "42 %". With IsPercent false the
            // label reads "3 / 7".
            string Text = IsPercent ? (MyValue * 100 / MyMax) + " %" : MyValue + " / " + MyMax;
            Art.DrawText(e.Graphics, Text, Height * 0.5f, Brushes.Black, Area, StringAlignment.Center, StringAlignment.Center);
            base.OnPaint(e);
        }
    }
}
