using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The tests share the settings file and the registry of one sandbox, one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Installer.Tests
{
    /// <summary>
    /// A folder that stands for this machine: the user's settings (XDG_CONFIG_HOME), desktop (HOME)
    /// and registry (MONO_REGISTRY_PATH) of this process and of the installer runs it starts.
    /// </summary>
    static class Sandbox
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "InstallerTests-" + Guid.NewGuid().ToString("N"));
        public static readonly string Location = Path.Combine(Folder, "Programs");
        public static readonly string Desktop = Path.Combine(Folder, "Desktop");
        public static readonly string SettingsFile = Path.Combine(Folder, "Cyratro", "Settings.xml");

        static Sandbox()
        {
            Directory.CreateDirectory(Desktop);
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            Environment.SetEnvironmentVariable("HOME", Folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "Registry"));
        }

        /// <summary>
        /// Sets the sandbox up, once, before a test touches the settings or the registry.
        /// </summary>
        public static void Enter()
        {
        }

        public static void WriteSettings(string Attributes)
        {
            File.WriteAllText(SettingsFile, "<settings " + Attributes + "/>");
        }

        /// <summary>
        /// Starts the built installer with Argument; its output holds Tools.Track's lines.
        /// </summary>
        public static Process StartInstaller(string Argument)
        {
            ProcessStartInfo Start = new ProcessStartInfo("mono", "CyratroInstaller.exe " + Argument);
            Start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Start.UseShellExecute = false;
            Start.RedirectStandardOutput = true;
            Start.EnvironmentVariables["MONO_IOMAP"] = "all";
            Start.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";
            return Process.Start(Start);
        }

        /// <summary>
        /// Runs the built installer with Argument, the Location setting at the sandbox, and gives
        /// what it and the programs it starts printed, Tools.Track's lines among it.
        /// </summary>
        public static string RunInstaller(string Argument)
        {
            WriteSettings("Location=\"" + Location + "\"");
            // An error ends in a message box that waits for a click.
            using (Process Installer = StartInstaller(Argument))
                return OutputOf(Installer, "The installer did not end: " + Argument);
        }

        /// <summary>
        /// Runs an X tool (xdotool, xclip) on the test display, as a user's keys and mouse, and
        /// gives what it printed.
        /// </summary>
        public static string X(string Tool, string Arguments)
        {
            ProcessStartInfo Start = new ProcessStartInfo(Tool, Arguments);
            Start.UseShellExecute = false;
            Start.RedirectStandardOutput = true;
            using (Process Run = Process.Start(Start))
                return OutputOf(Run, Tool + " did not end: " + Arguments).Trim();
        }

        /// <summary>
        /// What Run printed until it ended; one that runs past a minute is killed.
        /// </summary>
        private static string OutputOf(Process Run, string Timeout)
        {
            var Output = Run.StandardOutput.ReadToEndAsync();
            if (!Output.Wait(60000))
            {
                Run.Kill();
                throw new TimeoutException(Timeout);
            }
            return Output.Result;
        }
    }
}
