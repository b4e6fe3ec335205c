namespace EInstaller.Utilities
{
    /// <summary>
    /// Handler types: VEmpty carries nothing, VObject carries one value.
    /// </summary>
    public delegate void VEmpty();
    public delegate void VObject(object Value);
}
