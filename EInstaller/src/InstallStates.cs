namespace EInstaller
{
    /// <summary>
    /// The screens of the installer window. Warning is the opening screen.
    /// </summary>
    public enum InstallStates
    {
        Warning,
        Installing,
        Failed,
        Finished
    }
}
