#region Using
using System;
using System.Drawing;
using System.Windows.Forms;
using EInstaller.Utilities;
#endregion

namespace EInstaller.Controls
{
    /// <summary>
    /// A folder path box with a browse button. OnChanged hands the path to its handler each time
    /// it is typed or browsed to.
    /// </summary>
    public class PropertyLocation : Control
    {
        private TextBox MyText = new TextBox();
        private Button MyBrowse = new Button();

        public event VObject OnChanged;

        #region Constructor
        public PropertyLocation()
        {
            MyBrowse.Text = "...";
            MyBrowse.Click += new EventHandler(MyBrowse_Click);
            // TextChanged fires for typing, for a browsed folder, and for setting Value, so
            // OnChanged reports all three.
            MyText.TextChanged += new EventHandler(MyText_TextChanged);
            Controls.Add(MyText);
            Controls.Add(MyBrowse);
        }
        #endregion

        public string Value
        {
            get { return MyText.Text; }
            set { MyText.Text = value; }
        }

        private void MyText_TextChanged(object sender, EventArgs e)
        {
            if (OnChanged != null)
                OnChanged(Value);
        }

        private void MyBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog Dialog = new FolderBrowserDialog())
            {
                // The dialog opens on the folder currently typed.
                Dialog.SelectedPath = MyText.Text;
                // On Cancel the text is left unchanged, so OnChanged does not fire.
                if (Dialog.ShowDialog(this) == DialogResult.OK)
                    MyText.Text = Dialog.SelectedPath;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // The browse button is a square as tall as the control, at the right edge. The text
            // box takes the rest less a 5-pixel gap: width 300 and height 30 put the button at x
            // 270 and make the box 265 wide.
            MyBrowse.Bounds = new Rectangle(Width - Height, 0, Height, Height);
            MyText.Bounds = new Rectangle(0, (Height - MyText.Height) / 2, Width - Height - 5, MyText.Height);
            base.OnResize(e);
        }
    }
}
