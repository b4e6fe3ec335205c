#region Using
using System.Drawing;
#endregion

namespace EInstaller.Utilities
{
    public static class SoftwareSettings
    {
        /// <summary>
        /// The installer window's client size, which InstallForm's layout is made for.
        /// </summary>
        public static Size DialogSize = new Size(480, 380);
    }
}
