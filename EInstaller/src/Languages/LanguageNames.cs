namespace EInstaller.Languages
{
    /// <summary>
    /// Each name has a Languages\&lt;name&gt;.txt beside it. English comes first: it is the default.
    /// </summary>
    public enum LanguageNames
    {
        English,
        French
    }
}
