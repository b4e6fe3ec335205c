using System.IO;
using EInstaller.Utilities;
using Microsoft.Win32;
using Xunit;

namespace Installer.Tests
{
    public class InstallerTests
    {
        private static readonly string Dir = Path.Combine(Sandbox.Location, "Cyratro", "Sample 1");

        public InstallerTests()
        {
            Sandbox.Enter();
        }

        [Fact]
        public void SilentInstall_ExtractsFilesAndWritesShortcutsAssociationAndEntry()
        {
            Sandbox.RunInstaller("SilentInstall");

            foreach (string Name in new[] { "Sample.exe", "Readme.txt", "Uninstall.exe", "Uninstall.exe.config" })
                Assert.True(File.Exists(Path.Combine(Dir, Name)), Name);
            Assert.Empty(Directory.GetFiles(Dir, "*.zip"));
            Assert.True(File.Exists(Path.Combine(Sandbox.Desktop, "Sample 1.lnk")));
            Assert.True(File.Exists(Path.Combine(Sandbox.Desktop, "Readme 1.lnk")));
            Assert.Equal("1.0.0.0", Tools.ReadM("Sample 1", "DisplayVersion"));
            using (RegistryKey Extension = Registry.ClassesRoot.OpenSubKey(".smp"))
                Assert.Equal("Sample.smp", Extension.GetValue(""));
        }

        [Fact]
        public void Silent_StartsTheInstalledProgram()
        {
            string Output = Sandbox.RunInstaller("Silent");

            Assert.Contains("Sample started from", Output);
            Assert.Contains("Sample 1", Output);
        }

        /// <summary>
        /// The action is read from the entry that an install writes, "Sample 1"; a higher major
        /// than the installed one is a fresh install.
        /// </summary>
        [Theory]
        [InlineData(null, "~Install")]
        [InlineData("1.0.0.0", "~Repair")]
        [InlineData("1.0", "~Upgrade")]
        [InlineData("1.1.0.0", "~Downgrade")]
        public void Installer_ChoosesItsActionFromTheInstalledVersion(string Installed, string Action)
        {
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Sample 1", false);
            if (Installed != null)
                Tools.WriteM("Sample 1", "DisplayVersion", Installed);

            Assert.Matches("(?m)^Track: Installer,.*," + Action + "$", Sandbox.RunInstaller("SilentInstall"));
        }
    }
}
