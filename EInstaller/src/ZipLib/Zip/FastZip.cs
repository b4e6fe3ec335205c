namespace EInstaller.ZipLib.Zip
{
    /// <summary>
    /// SharpZipLib's FastZip under the name the installer uses.
    /// </summary>
    public class FastZip : ICSharpCode.SharpZipLib.Zip.FastZip
    {
    }
}
