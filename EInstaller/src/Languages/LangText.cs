namespace EInstaller.Languages
{
    /// <summary>
    /// A text with ~Key parts, shown in the language chosen at the time it is drawn.
    /// </summary>
    public class LangText
    {
        public string Text;

        public LangText(string Text)
        {
            this.Text = Text;
        }

        public override string ToString()
        {
            return Lang.Parse(Text);
        }
    }
}
