#region Using
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
#endregion

namespace EInstaller.Utilities
{
    public static class FileAssociation
    {
        private const string OpenCommand = "\\shell\\open\\command";

        /// <summary>
        /// Points the extension at ProgId, and gives ProgId its description, icon and, when
        /// Application is not null, the command that opens a file with it.
        /// </summary>
        public static void Associate(string Extension, string ProgId, string Description, string Icon, string Application)
        {
            using (RegistryKey Key = Registry.ClassesRoot.CreateSubKey(Extension))
                Key.SetValue("", ProgId);

            using (RegistryKey Key = Registry.ClassesRoot.CreateSubKey(ProgId))
            {
                Key.SetValue("", Description);
                using (RegistryKey IconKey = Key.CreateSubKey("DefaultIcon"))
                    IconKey.SetValue("", Icon);
                if (Application != null)
                    using (RegistryKey Command = Registry.ClassesRoot.CreateSubKey(ProgId + OpenCommand))
                        Command.SetValue("", "\"" + Application + "\" \"%1\"");
            }
        }

        /// <summary>
        /// Removes each ProgId whose open command names a program file that no longer exists, and
        /// the extensions that point at it.
        /// </summary>
        public static void Clean()
        {
            HashSet<string> Stale = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string Name in Registry.ClassesRoot.GetSubKeyNames())
            {
                string Program = GetProgram(ReadDefault(Name + OpenCommand));
                if (Program != null && !File.Exists(Program))
                {
                    Registry.ClassesRoot.DeleteSubKeyTree(Name);
                    Stale.Add(Name);
                }
            }

            foreach (string Name in Registry.ClassesRoot.GetSubKeyNames())
            {
                if (Name.StartsWith(".") && Stale.Contains(ReadDefault(Name)))
                    Registry.ClassesRoot.DeleteSubKeyTree(Name);
            }
        }

        private static string ReadDefault(string Path)
        {
            using (RegistryKey Key = Registry.ClassesRoot.OpenSubKey(Path))
                return Key == null ? null : Key.GetValue("") as string;
        }

        /// <summary>
        /// The program a command starts: its first argument, quoted or not, when that is a full
        /// path; otherwise null, since a bare name is looked up on the system path.
        /// </summary>
        private static string GetProgram(string Command)
        {
            if (String.IsNullOrEmpty(Command))
                return null;

            string Program = Command.StartsWith("\"") ? Command.Split('"')[1] : Command.Split(' ')[0];
            Program = Environment.ExpandEnvironmentVariables(Program);
            return Path.IsPathRooted(Program) ? Program : null;
        }
    }
}
