#region Using
using System;
using System.Diagnostics;
using Microsoft.Win32;
#endregion

namespace EInstaller.Utilities
{
    public static class Tools
    {
        private const string UninstallKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";

        #region Registry
        /// <summary>
        /// Reads a value of the product's Add/Remove Programs entry, or null when there is none.
        /// </summary>
        public static string ReadM(string Key, string Name)
        {
            using (RegistryKey Entry = Registry.LocalMachine.OpenSubKey(UninstallKey + Key))
            {
                object Value = Entry == null ? null : Entry.GetValue(Name);
                return Value == null ? null : Value.ToString();
            }
        }

        /// <summary>
        /// Writes a value of the product's Add/Remove Programs entry; an int is written as a DWORD.
        /// </summary>
        public static void WriteM(string Key, string Name, object Value)
        {
            using (RegistryKey Entry = Registry.LocalMachine.CreateSubKey(UninstallKey + Key))
                Entry.SetValue(Name, Value);
        }
        #endregion

        /// <summary>
        /// Asks each running process of that name to close its window, and ends the ones that
        /// have none or are still running five seconds later.
        /// </summary>
        public static void CloseApp(string Name)
        {
            foreach (Process App in Process.GetProcessesByName(Name))
            {
                try
                {
                    if (!App.CloseMainWindow() || !App.WaitForExit(5000))
                        App.Kill();
                }
                catch (Exception Ex)
                {
                    TrackError(Ex.ToString());
                }
            }
        }

        #region Tracking
        // Stand-ins for the maker's usage-tracking service: the line goes to Trace and nothing is
        // sent.
        public static void Track(string Text)
        {
            Trace.WriteLine("Track: " + Text);
        }

        public static void TrackError(string Text)
        {
            Trace.WriteLine("TrackError: " + Text);
        }
        #endregion

        #region Folders
        /// <summary>
        /// The all-users desktop, ending in "\", or empty where the system has none.
        /// </summary>
        public static string CommonDesktop
        {
            get { return Folder(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory), ""); }
        }

        /// <summary>
        /// The all-users start menu's Programs folder, ending in "\", or empty where the system
        /// has none.
        /// </summary>
        public static string CommonStartMenu
        {
            get { return Folder(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), "\\Programs"); }
        }

        private static string Folder(string Root, string Sub)
        {
            return String.IsNullOrEmpty(Root) ? "" : Root + Sub + "\\";
        }
        #endregion

        public static Version Version
        {
            get { return typeof(Tools).Assembly.GetName().Version; }
        }
    }
}
