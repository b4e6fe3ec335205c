using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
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
        /// An installer that fails shows its own error, copied from the message box with Ctrl+C.
        /// </summary>
        [Fact]
        public void Start_ShowsTheInstallersOwnError()
        {
            File.WriteAllText(Sandbox.SettingsFile, "<settings");
            using (Process Installer = Sandbox.StartInstaller("SilentInstall"))
            {
                string Box = Sandbox.X("xdotool", "search --sync --name \"^Cyratro Installer$\"").Split('\n')[0];
                // The box may take the key before it is ready for it, so copy until the text is there.
                string Message = "";
                SpinWait.SpinUntil(() =>
                {
                    Sandbox.X("xdotool", "windowfocus --sync " + Box + " key ctrl+c");
                    return (Message = Sandbox.X("xclip", "-o -selection clipboard")) != "";
                }, 10000);
                Sandbox.X("xdotool", "key Return");
                Installer.WaitForExit(60000);

                Assert.Contains("Cyratro Installer", Message);
                Assert.DoesNotContain("target of an invocation", Message);
            }
        }

        /// <summary>
        /// Start on the finished screen closes the window once the program has started, and
        /// keeps it open to show a start that failed.
        /// </summary>
        [Fact]
        public void Start_KeepsTheWindowOpenWhenTheProgramCannotStart()
        {
            Sandbox.WriteSettings("Location=\"" + Sandbox.Location + "\"");
            using (Process Installer = Sandbox.StartInstaller(""))
            {
                string Window = Sandbox.X("xdotool", "search --sync --name \"^Sample 1.0.0 Installer$\"").Split('\n')[0];
                Thread.Sleep(1000);
                Sandbox.X("xdotool", "mousemove --window " + Window + " 420 355 click 1");
                Task Installed = Task.Run(() =>
                {
                    string Line;
                    while ((Line = Installer.StandardOutput.ReadLine()) != null && Line != "Track: InstallComplete") { }
                });
                Assert.True(SpinWait.SpinUntil(() => Installed.IsCompleted, 60000));
                File.Delete(Path.Combine(Dir, "Sample.exe"));
                Sandbox.X("xdotool", "click 1");

                Assert.False(Installer.WaitForExit(3000));
                Installer.Kill();
            }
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
