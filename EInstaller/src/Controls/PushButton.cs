#region Using
using System;
using System.Drawing;
using System.Windows.Forms;
using EInstaller.Languages;
using EInstaller.Utilities;
#endregion

namespace EInstaller.Controls
{
    /// <summary>
    /// A flat button whose text follows the chosen language. Click hands the button to its
    /// handler.
    /// </summary>
    public class PushButton : Control
    {
        private LangText MyText = new LangText("");
        private Color LightColor = Color.FromArgb(216, 244, 251);

        /// <summary>
        /// This hides Control.Click. Handlers attached to the base event still run through
        /// base.OnClick, before this one.
        /// </summary>
        public new event VObject Click;

        #region Constructor
        /// <summary>
        /// No click arrives while Enabled is false. That is how Fail(false) keeps Retry from being
        /// pressed.
        /// </summary>
        public PushButton()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            CyratroSettings.OnLanguageChanged += new VEmpty(Invalidate);
        }
        #endregion

        /// <summary>
        /// This hides Control.Text. The base Text is never painted.
        /// </summary>
        public new LangText Text
        {
            get { return MyText; }
            set
            {
                MyText = value;
                Invalidate();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (Click != null)
                Click(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Art.Smooth(e.Graphics);
            Rectangle Area = new Rectangle(0, 0, Width - 1, Height - 1);
            // A disabled button is drawn in grey so it reads as inactive.
            using (SolidBrush Back = new SolidBrush(Enabled ? LightColor : Color.WhiteSmoke))
                e.Graphics.FillRectangle(Back, Area);
            e.Graphics.DrawRectangle(Enabled ? Pens.SteelBlue : Pens.Silver, Area);
            Art.DrawText(e.Graphics, MyText.ToString(), Height * 0.5f, Enabled ? Brushes.Black : Brushes.Gray, Area, StringAlignment.Center, StringAlignment.Center);
            base.OnPaint(e);
        }
    }
}
