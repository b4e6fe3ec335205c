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
    /// A named drop-down list. OnChanged hands the chosen text to its handler.
    /// </summary>
    public class PropertyChoice : Control
    {
        private ComboBox MyList = new ComboBox();
        private LangText MyName = new LangText("");
        private bool MyShowName = true;

        public event VObject OnChanged;

        #region Constructor
        public PropertyChoice()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            // With DropDownList the user can only pick listed entries, so Value is either one of
            // Choice or null.
            MyList.DropDownStyle = ComboBoxStyle.DropDownList;
            MyList.SelectedIndexChanged += new EventHandler(MyList_SelectedIndexChanged);
            Controls.Add(MyList);
            // Repaints the caption when the language changes, since the LangText is turned into a
            // string only while painting.
            CyratroSettings.OnLanguageChanged += new VEmpty(Invalidate);
        }
        #endregion

        /// <summary>
        /// 40 pixels leave room for the caption above a standard-height list.
        /// </summary>
        protected override Size DefaultSize
        {
            get { return new Size(100, 40); }
        }

        /// <summary>
        /// This hides Control.Name. Code that holds the control as a Control still reads and writes
        /// the base string, not this caption.
        /// </summary>
        public new LangText Name
        {
            get { return MyName; }
            set
            {
                MyName = value;
                Invalidate();
            }
        }

        /// <summary>
        /// With the name shown it is written above the list; without, the list is centred.
        /// </summary>
        public bool ShowName
        {
            get { return MyShowName; }
            set
            {
                MyShowName = value;
                // OnResize is called directly because toggling the caption does not change the
                // control's size, so no resize event would move the list.
                OnResize(EventArgs.Empty);
                Invalidate();
            }
        }

        public void HideBackground()
        {
            BackColor = Color.Transparent;
        }

        public bool Sort
        {
            get { return MyList.Sorted; }
            set { MyList.Sorted = value; }
        }

        /// <summary>
        /// Replacing the items removes the current selection, so Value reads null until it is set
        /// again.
        /// </summary>
        public string[] Choice
        {
            set
            {
                MyList.Items.Clear();
                MyList.Items.AddRange(value);
            }
        }

        public string Value
        {
            get { return MyList.SelectedItem as string; }
            set { MyList.SelectedItem = value; }
        }

        private void MyList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This fires for selections made in code through Value as well as for user picks.
            if (OnChanged != null)
                OnChanged(Value);
        }

        protected override void OnResize(EventArgs e)
        {
            // With the caption shown, the list sits at the bottom: height 40 and list height 21
            // give Top 19. Without it, the list is centred: (40 - 21) / 2 = 9.
            int Top = MyShowName ? Height - MyList.Height : (Height - MyList.Height) / 2;
            MyList.Bounds = new Rectangle(0, Top, Width, MyList.Height);
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (MyShowName)
            {
                Art.Smooth(e.Graphics);
                // The caption is drawn only in the band above the list, so it never overlaps the
                // list.
                Art.DrawTextInCenterLeft(e.Graphics, MyName.ToString(), Art.TextHeight * 0.7f, Brushes.Black, new Rectangle(0, 0, Width, Height - MyList.Height));
            }
            base.OnPaint(e);
        }
    }
}
