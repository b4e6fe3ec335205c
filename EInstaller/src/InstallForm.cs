/*
 * Runs a single-window installer that reads an embedded settings document, copies and unpacks
 * embedded resources into a folder for the major version, and registers shortcuts, file
 * associations and an uninstall entry. The constructor parses the settings into the file and
 * association lists and sizes the progress bar from their step counts. The button handler then
 * moves the form through its states and starts Install on a worker thread, which marshals straight
 * back to the UI thread. Install calls SaveFile for each resource, AddShortcut for each shortcut
 * and AddRegistry last, advancing the shared progress value after each step, and calls Fail if
 * anything throws. Run chooses between showing the form and a silent install that never enters a
 * message loop.
 */
#region Using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Xml;
using EInstaller.Controls;
using EInstaller;
using EInstaller.Utilities;
using EInstaller.Languages;


    #endregion

namespace EInstaller
{
    public class InstallForm : Form
    {
        private PropertyChoice MyLanguages = new PropertyChoice();
        private PropertyLocation MyLocation = new PropertyLocation();
        /// <summary>
        /// Sum of every step Install reports: each file's Steps, one per file association, and
        /// three fixed steps. It becomes the progress maximum, so Install must add exactly this
        /// much in total for the bar to end full.
        /// </summary>
        private int TotalSteps = 0;
        private string MyProductName = "Untitled";
        private Version MyVersion = new Version(1, 0, 0, 0);
        private Version MyCurrentVersion = new Version(0, 0, 0, 0);
        private PushButton MyNext = new PushButton();
        /// <summary>
        /// The file marked Main in the settings; if several are marked, the last one read wins. It
        /// supplies the program started after install and the uninstall entry's icon.
        /// </summary>
        private InstallFile MyMain = null;
        private List<InstallFile> MyFiles = new List<InstallFile>();
        private List<FileAssociationDetails> MyFileAssociations = new List<FileAssociationDetails>();
        private Progress MyProgress = new Progress();
        /// <summary>
        /// Read by the button handler to pick its action, by OnPaint to pick the status text and by
        /// OnClosing to block closing mid-install.
        /// </summary>
        private InstallStates State;
        /// <summary>
        /// Set by the load and install failure paths and shown by OnPaint while Failed, or in a
        /// message box after a silent run.
        /// </summary>
        private string MyError;
        private string MyChanges;
        /// <summary>
        /// Set only by RunSilent. It stops Pause from sleeping, so a silent install runs without
        /// the half-second delays.
        /// </summary>
        private bool IsSilent;

        #region Constructor
        public InstallForm()
        {
            // Settings and language tables are loaded before the try block, so the catch below can
            // still use Lang.Get to word its message.
            CyratroSettings.Load();
            Lang.Load("EInstaller.Languages");
            try
            {
                this.BackColor = Color.White;
                // The icon is read from an embedded resource found relative to this type's
                // namespace.
                this.Icon = new Icon(typeof(InstallForm), "Installer.ico");

                this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                this.SetStyle(ControlStyles.UserPaint, true);
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

                // The settings document and every installable file are manifest resources of the
                // entry assembly, not of this class's assembly.
                Assembly App = Assembly.GetEntryAssembly();

                MyProgress.IsPercent = false;
                Stream Resource = App.GetManifestResourceStream("Settings.xml");
                XmlDocument Doc = new XmlDocument();
                Doc.Load(Resource);
                Resource.Close();

                // The root element must carry productname and version attributes; a missing one
                // throws and ends in the load-failure path below.
                MyProductName = Doc.DocumentElement.Attributes["productname"].Value;
                // The product name is passed on before anything is installed or the registry is
                // read.
                Tools.CloseApp(MyProductName);
                MyVersion = new Version(Doc.DocumentElement.Attributes["version"].Value);
                // The title shows only major.minor.build, so a change in revision alone does not
                // alter it.
                this.Text = MyProductName + " " + MyVersion.Major + "." + MyVersion.Minor + "." + MyVersion.Build + " " + Lang.Get("Installer");

                // The registry key name is the product name plus the major version, the same key
                // AddRegistry writes, so only an install of the same major version is found here.
                string Temp = Tools.ReadM(MyProductName + " " + MyVersion.Major, "DisplayVersion");

                if (!String.IsNullOrEmpty(Temp))
                {
                    try
                    {
                        MyCurrentVersion = new Version(Temp);
                    }
                    catch { }
                }

                // Only direct children of the root are read. Names are compared in lower case, and
                // elements with any other name are skipped.
                XmlNode Node = Doc.DocumentElement.FirstChild;
                InstallFile File = null;

                while (Node != null)
                {
                    switch (Node.Name.ToLower())
                    {
                        case "changes":
                            MyChanges = Node.InnerText;
                            break;
                        case "file":
                            File = new InstallFile(Node);
                            MyFiles.Add(File);
                            if (File.Main)
                                MyMain = File;
                            // For example, files with 2 and 3 steps plus one association give 2 +
                            // 3 + 1 + 3 fixed steps = 9.
                            TotalSteps += File.Steps;
                            break;
                        case "fileassociation":
                            MyFileAssociations.Add(new FileAssociationDetails(Node));
                            TotalSteps += 1;
                            break;
                    }

                    Node = Node.NextSibling;
                }

                // These three fixed steps match the increments in Install after creating the
                // folder, after saving the uninstaller and after writing the registry.
                TotalSteps += 1;//Unzip
                TotalSteps += 1;//Registry
                TotalSteps += 1;//Starting

                MyProgress.Max = TotalSteps;

                FormBorderStyle = FormBorderStyle.Fixed3D;
                StartPosition = FormStartPosition.CenterScreen;
                MinimizeBox = false;
                MaximizeBox = false;
                Controls.Add(this.MyNext);
                Controls.Add(this.MyLanguages);
                MyLanguages.Name = new LangText("~Language");
                MyLanguages.HideBackground();
                MyLanguages.Sort = true;
                // The language names listed are those the language tables loaded. The handler is
                // attached only after Value is set, so the initial value does not fire it.
                MyLanguages.Choice = Lang.GetLoadedNames();
                MyLanguages.Value = CyratroSettings.Language.ToString();
                MyLanguages.OnChanged += new VObject(MyLanguages_OnChanged);
                MyLanguages.ShowName = false;

                Controls.Add(this.MyLocation);
                // The location starts at the stored or default install root and is saved back to
                // settings whenever the user edits it.
                MyLocation.Value = GetProgramFiles();
                MyLocation.OnChanged += new VObject(MyLocation_OnChanged);

                Controls.Add(this.MyProgress);
                MyProgress.Value = 0;
                MyProgress.Visible = false;

                MyNext.Text = new LangText(InstallText);
                MyNext.Click += new VObject(MyNext_Click);

                bool HasFont = false;

                try
                {
                    // The result only feeds the tracking line below; a font error is swallowed and
                    // leaves HasFont false.
                    new Font(Art.FontName, 14);
                    HasFont = true;
                }
                catch { }

                this.ClientSize = SoftwareSettings.DialogSize;

                this.BringToFront();

                Tools.Track("Installer," + CyratroSettings.Language + "," + HasFont + "," + TotalSteps + "," + InstallText);
                CyratroSettings.OnLanguageChanged += new VEmpty(CyratroSettings_OnLanguageChanged);
            }
            catch (Exception Ex)
            {
                MyError = Lang.Get("ErrorLoad") + "\r\n" + Ex.Message;
                Tools.TrackError(Ex.ToString());
                MessageBox.Show(Ex.Message, Lang.Get("ErrorLoad"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                // A load failure leaves the form showing the error with Retry disabled, as the
                // settings were not all read.
                Fail(false);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Setting TopMost and clearing it again raises the window above others without keeping
            // it pinned on top.
            this.TopMost = true;
            this.TopMost = false;

            base.OnLoad(e);
        }

        private void MyLanguages_OnChanged(object Value)
        {
            try
            {
                // Spaces are removed so a shown name with spaces can match an enum member name. A
                // name that does not parse is ignored and the language is left unchanged.
                CyratroSettings.Language = (LanguageNames)Enum.Parse(typeof(LanguageNames), MyLanguages.Value.Replace(" ", ""));
            }
            catch { }
        }

        private void MyLocation_OnChanged(object Value)
        {
            CyratroSettings.SetString("Location", MyLocation.Value);
        }

        /// <summary>
        /// Rebuilds the title in the newly selected language and repaints, so the painted status
        /// text is redrawn too.
        /// </summary>
        private void CyratroSettings_OnLanguageChanged()
        {
            this.Text = MyProductName + " " + MyVersion.Major + "." + MyVersion.Minor + "." + MyVersion.Build + " " + Lang.Get("Installer");
            this.Invalidate();
        }

        private string InstallText
        {
            get
            {
                if (MyVersion.Major > MyCurrentVersion.Major)
                    return "~Install";
                else if (MyVersion == MyCurrentVersion)
                    return "~Repair";
                else if (MyVersion > MyCurrentVersion)
                    return "~Upgrade";
                else
                    return  "~Downgrade";
            }
        }

        /// <summary>
        /// Uses the same tests as InstallText, giving the caption shown while the install runs.
        /// </summary>
        private string InstallingText
        {
            get
            {
                if (MyVersion.Major > MyCurrentVersion.Major)
                    return "~Installing";
                else if (MyVersion == MyCurrentVersion)
                    return "~Repairing";
                else if (MyVersion > MyCurrentVersion)
                    return "~Upgrading";
                else
                    return "~Downgrading";
            }
        }

        /// <summary>
        /// Installs on the calling thread without showing the form. When Restart is true the main
        /// program is started afterwards, and any recorded error is shown at the end.
        /// </summary>
        public void RunSilent(bool Restart)
        {
            Tools.Track("SilentInstall");

            IsSilent = true;

            Install();

            if (MyMain != null)
            {
                // Start the application
                if (Restart)
                {
                    // Builds the same major-version folder Install used; the main file's name
                    // without ".zip" is the program unpacked there.
                    string Dir = GetProgramFiles() + "\\Cyratro\\" + MyProductName + " " + MyVersion.Major + "\\";
                    try
                    {
                        System.Diagnostics.Process.Start(Dir + MyMain.Name.Replace(".zip", ""));
                    }
                    catch (Exception Ex)
                    {
                        MyError = Lang.Get("Error") + "\r\n" + Ex.Message;
                        Tools.TrackError(Ex.ToString());
                    }
                }
            }

            //Show error message
            if (MyError != null)
            {
                MessageBox.Show(Lang.Get(MyError), this.Text, MessageBoxButtons.RetryCancel, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Warning starts the install, Failed returns to the choices, and Finished starts the
        /// program and closes. A click in any other state, such as Installing, does nothing.
        /// </summary>
        private void MyNext_Click(object sender)
        {
            switch (State)
            {
                case InstallStates.Warning:
                    MyLanguages.Visible = false;
                    MyLocation.Visible = false;
                    // The button is disabled so a second click cannot start another install;
                    // Install or Fail enables it again.
                    MyNext.Enabled = false;
                    MyNext.Text = new LangText(InstallingText);
                    State = InstallStates.Installing;
                    MyProgress.Visible = true;
                    this.Invalidate();
                    ThreadStart ParentTick = new ThreadStart(OnTick);
                    Thread ParentThread = new Thread(ParentTick);
                    // The thread only calls OnTick, which invokes Install back on the UI thread,
                    // so the click handler returns before Install starts.
                    ParentThread.Start();
                    break;

                case InstallStates.Failed:
                    // Resets the progress count so a retried install counts up from zero again to
                    // TotalSteps.
                    MyProgress.Value = 0;
                    State = InstallStates.Warning;
                    MyLocation.Visible = true;
                    MyLanguages.Visible = true;
                    MyNext.Text = new LangText(InstallText);
                    this.Invalidate();
                    break;

                case InstallStates.Finished:
                    // Start the application
                    if (MyMain != null)
                    {
                        string Dir = GetProgramFiles() + "\\Cyratro\\" + MyProductName + " " + MyVersion.Major + "\\";
                        try
                        {
                            System.Diagnostics.Process.Start(Dir + MyMain.Name.Replace(".zip", ""));
                        }
                        catch (Exception Ex)
                        {
                            MyError = Lang.Get("Error") + "\r\n" + Ex.Message;
                            Tools.TrackError(Ex.ToString());
                            Fail(false);
                        }
                    }
                    // Closing is allowed here because the state is no longer Installing. A start
                    // that failed keeps the window open to show it.
                    if (State == InstallStates.Finished)
                        Close();
                    break;
            }
        }

        /// <summary>
        /// Install touches controls, so it must run on the UI thread; Invoke blocks this worker
        /// thread until Install returns.
        /// </summary>
        private void OnTick()
        {
            if (this.InvokeRequired)
                this.Invoke(new VEmpty(Install));
            else
                Install();
        }
        #endregion

        /// <summary>
        /// Lets queued paint and input messages run between steps because Install holds the UI
        /// thread. The half-second sleep applies only to a visible install.
        /// </summary>
        private void Pause()
        {
            Application.DoEvents();
            if (!IsSilent)
                Thread.Sleep(500);
        }

        /// <summary>
        /// The "Location" setting overrides the default. " (x86)" is removed so that a 32-bit
        /// process on 64-bit Windows still targets "C:\Program Files". A trailing backslash is
        /// stripped because callers append "\\Cyratro\\" themselves.
        /// </summary>
        private string GetProgramFiles()
        {
            // For example, with no stored location and "C:\Program Files (x86)" as the system
            // folder, this returns "C:\Program Files".
            string Temp = CyratroSettings.GetString("Location", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).Replace(" (x86)", ""));
            if (Temp.EndsWith("\\"))
                Temp = Temp.Substring(0, Temp.Length - 1);
            return Temp;
        }

        /// <summary>
        /// Removes only the per-user Start menu and desktop shortcuts for this major version; any
        /// failure is ignored so the install continues.
        /// </summary>
        private void DeleteShortcuts()
        {
            try
            {
                // These names match those Install gives the main program's shortcut, so an earlier
                // shortcut for it is replaced instead of left beside the new one.
                string StartMenu = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + "\\Programs\\" + MyProductName + " " + MyVersion.Major + ".lnk";
                string DesktopMenu = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\" + MyProductName + " " + MyVersion.Major + ".lnk";

                if (System.IO.File.Exists(StartMenu))
                    System.IO.File.Delete(StartMenu);
                if (System.IO.File.Exists(DesktopMenu))
                    System.IO.File.Delete(DesktopMenu);
            }
            catch { }
        }

        private void Install()
        {
            Application.DoEvents();

            try
            {
                Tools.Track("StartInstall");
                DeleteShortcuts();

                // The folder is keyed by major version, for example "C:\Program Files\Cyratro\Name
                // 2\". Minor updates reuse it, while a new major installs beside the old one.
                string Dir = GetProgramFiles() + "\\Cyratro\\" + MyProductName + " " + MyVersion.Major + "\\";
                string StartMenu = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + "\\Programs\\";
                string DesktopMenu = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\";
                string CommonDesktopMenu = Tools.CommonDesktop;
                string CommonStartMenu = Tools.CommonStartMenu;
                int LocalPeriod;
                InstallFile Temp = null;

                // This creation counts as the first fixed progress step.
                if (!Directory.Exists(Dir))
                    Directory.CreateDirectory(Dir);

                MyProgress.Value += 1;
                Pause();

                for (int i = 0; i < MyFiles.Count; i++)
                {
                    Temp = MyFiles[i];
                    SaveFile(Temp.Name, Dir);

                    if (Temp.Shortcut)
                    {
                        // Only the per-user Start menu folder is created here. A missing desktop
                        // folder makes AddShortcut return false, and no shortcut is made there.
                        if (!Directory.Exists(StartMenu))
                            Directory.CreateDirectory(StartMenu);

                        if (Temp.Main)
                        {
                            // If no all-users folder is known, or the shortcut cannot be written
                            // there, the per-user folder is used instead.
                            if (String.IsNullOrEmpty(CommonStartMenu) || !AddShortcut(Dir + Temp.Name.Replace(".zip", ""), CommonStartMenu + MyProductName + " " + MyVersion.Major + ".lnk", MyProductName + " " + MyVersion.Major + "." + MyVersion.Minor + "." + MyVersion.Build))
                                AddShortcut(Dir + Temp.Name.Replace(".zip", ""), StartMenu + MyProductName + " " + MyVersion.Major + ".lnk", MyProductName + " " + MyVersion.Major + "." + MyVersion.Minor + "." + MyVersion.Build);

                            if (String.IsNullOrEmpty(CommonDesktopMenu) || !AddShortcut(Dir + Temp.Name.Replace(".zip", ""), CommonDesktopMenu + MyProductName + " " + MyVersion.Major + ".lnk", MyProductName + " " + MyVersion.Major + "." + MyVersion.Minor + "." + MyVersion.Build))
                                AddShortcut(Dir + Temp.Name.Replace(".zip", ""), DesktopMenu + MyProductName + " " + MyVersion.Major + ".lnk", MyProductName + " " + MyVersion.Major + "." + MyVersion.Minor + "." + MyVersion.Build);
                        }
                        else
                        {
                            // For example, "Editor.exe.zip" becomes "Editor.exe"; the last period
                            // is at 6, so the shortcut is named "Editor" plus the major version. A
                            // name with no period gives -1, which makes Substring throw and sends
                            // the install to the catch below.
                            LocalPeriod = Temp.Name.Replace(".zip", "").LastIndexOf('.');
                            if (String.IsNullOrEmpty(CommonStartMenu) || !AddShortcut(Dir + Temp.Name.Replace(".zip", ""), CommonStartMenu + Temp.Name.Substring(0, LocalPeriod) + " " + MyVersion.Major + ".lnk", Temp.Name.Substring(0, LocalPeriod)))
                                AddShortcut(Dir + Temp.Name.Replace(".zip", ""), StartMenu + Temp.Name.Substring(0, LocalPeriod) + " " + MyVersion.Major + ".lnk", Temp.Name.Substring(0, LocalPeriod));

                            if (String.IsNullOrEmpty(CommonDesktopMenu) || !AddShortcut(Dir + Temp.Name.Replace(".zip", ""), CommonDesktopMenu + Temp.Name.Substring(0, LocalPeriod) + " " + MyVersion.Major + ".lnk", Temp.Name.Substring(0, LocalPeriod)))
                                AddShortcut(Dir + Temp.Name.Replace(".zip", ""), DesktopMenu + Temp.Name.Substring(0, LocalPeriod) + " " + MyVersion.Major + ".lnk", Temp.Name.Substring(0, LocalPeriod));
                        }
                    }


                    // Each file advances by its own Steps, matching what the constructor added to
                    // TotalSteps for it.
                    MyProgress.Value += Temp.Steps;
                    Pause();
                }

                FileAssociation.Clean();
                FileAssociationDetails AssociateTemp;
                for (int i = 0; i < MyFileAssociations.Count; i++)
                {
                    AssociateTemp = MyFileAssociations[i];
                    try
                    {
                        if (!String.IsNullOrEmpty(AssociateTemp.Application))
                            FileAssociation.Associate("." + AssociateTemp.Extension, MyProductName.Replace(" ", "") + "." + AssociateTemp.Extension, AssociateTemp.Name, Dir + AssociateTemp.Icon, Dir + AssociateTemp.Application);
                        else
                            FileAssociation.Associate("." + AssociateTemp.Extension, MyProductName.Replace(" ", "") + "." + AssociateTemp.Extension, AssociateTemp.Name, Dir + AssociateTemp.Icon, null);
                    }
                    catch { }

                    MyProgress.Value += 1;
                    Pause();
                }

                // The uninstaller travels as zipped resources like the other files; SaveFile
                // unpacks them into the same folder named in the uninstall entry.
                SaveFile("Uninstall.exe.zip", Dir);
                SaveFile("Uninstall.exe.config.zip", Dir);
                MyProgress.Value += 1;
                Pause();

                // AddRegistry logs its own errors and does not throw, so the install still reaches
                // Finished if the registry write fails.
                AddRegistry(Dir);

                MyProgress.Value += 1;
                Pause();

                MyNext.Enabled = true;
                MyNext.Focus();
                MyNext.Text = new LangText("~Start");
                // Finished lets OnClosing allow the window to close and makes the next click start
                // the program.
                State = InstallStates.Finished;
                MyProgress.Visible = false;
                this.Invalidate();

                Tools.Track("InstallComplete");
            }
            catch (Exception Ex)
            {
                MyError = Lang.Get("Error") + "\r\n" + Ex.Message;
                Tools.TrackError(Ex.ToString());
                // Retry is allowed here, because the settings were read and the install can be
                // tried again from the start.
                Fail(true);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            Tools.Track("Close");
            base.OnClosed(e);
        }

        /// <summary>
        /// Writes the uninstall entry under the same key the constructor reads DisplayVersion from,
        /// so a later run of the installer can detect this version.
        /// </summary>
        private void AddRegistry(string Dir)
        {
            try
            {
                Tools.WriteM(MyProductName + " " + MyVersion.Major, "DisplayName", MyProductName + " " + MyVersion.Major + "." + MyVersion.Minor);
                // The uninstaller is given its own quoted path and the quoted key name as its
                // argument.
                Tools.WriteM(MyProductName + " " + MyVersion.Major, "UninstallString", "\"" + Dir + "Uninstall.exe\" \"" + MyProductName + " " + MyVersion.Major + "\"");
                Tools.WriteM(MyProductName + " " + MyVersion.Major, "NoRepair", 1);
                Tools.WriteM(MyProductName + " " + MyVersion.Major, "NoModify", 1);
                if (MyMain != null)
                    Tools.WriteM(MyProductName + " " + MyVersion.Major, "DisplayIcon", Dir + MyMain.Name.Replace(".zip", ""));
                Tools.WriteM(MyProductName + " " + MyVersion.Major, "DisplayVersion", MyVersion.ToString());
                Tools.WriteM(MyProductName + " " + MyVersion.Major, "Publisher", "Cyratro");
                Tools.WriteM(MyProductName + " " + MyVersion.Major, "HelpLink", "https://www.Cyratro.com");

                DateTime Date = DateTime.Now;

                // Built as four-digit year, two-digit month and two-digit day, so month 3 becomes
                // "03".
                Tools.WriteM(MyProductName + " " + MyVersion.Major, "InstallDate", String.Format("{0:0000}", Date.Year) + String.Format("{0:00}", Date.Month) + String.Format("{0:00}", Date.Day));
            }
            catch (Exception Ex)
            {
                Tools.TrackError(Ex.ToString());
            }
        }

        /// <summary>
        /// Returns false when the shortcut's folder does not exist or saving throws, which lets
        /// Install fall back from the all-users folder to the per-user one.
        /// </summary>
        private bool AddShortcut(string MainFile, string ShortcutFile, string Description)
        {
            try
            {
                string Dir = Path.GetDirectoryName(ShortcutFile);

                if (!System.IO.Directory.Exists(Dir))
                {
                    Tools.TrackError(Dir + " not found");
                    return false;
                }

                ShellLink Shortcut = new ShellLink();
                Shortcut.Description = Description;
                Shortcut.ShortCutFile = ShortcutFile;
                Shortcut.Target = MainFile;
                Shortcut.WorkingDirectory = Path.GetDirectoryName(MainFile.Replace(".zip", ""));
                Shortcut.Save();
            }
            catch (Exception Ex)
            {
                Tools.TrackError(Ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies one embedded resource to Dir, unpacking and deleting it when its name ends in
        /// ".zip". Failures are retried until the copy succeeds or the user cancels.
        /// </summary>
        private void SaveFile(string Name, string Dir)
        {
            bool Saved = false;

            Stream ResourceStream = null;
            FileStream FileStream = null;
            BinaryWriter BinaryWriter = null;
            int Tries = 0;
            do
            {
                // Each attempt starts with no open streams, so the cleanup below closes only what
                // this attempt opened.
                ResourceStream = null;
                FileStream = null;
                BinaryWriter = null;
                try
                {
                    Assembly Project = Assembly.GetEntryAssembly();
                    ResourceStream = Project.GetManifestResourceStream(Name);
                    // Go through the stream area until the indicated size.
                    byte[] Buff = new byte[1024];
                    int length = 0;
                    // Create truncates any earlier file, and FileShare.None keeps other processes
                    // out until it is closed. A locked file throws here, which leads to the retry
                    // below.
                    FileStream = System.IO.File.Open(Dir + Name, FileMode.Create, FileAccess.Write, FileShare.None);
                    BinaryWriter = new BinaryWriter(FileStream);

                    do
                    {
                        length = ResourceStream.Read(Buff, 0, Buff.Length);
                        if (length > 0)
                            BinaryWriter.Write(Buff, 0, length);
                    }
                    while (length > 0);
                    BinaryWriter.Close();
                    FileStream.Close();
                    ResourceStream.Close();

                    if (Name.EndsWith(".zip"))
                    {
                        EInstaller.ZipLib.Zip.FastZip Zip = new EInstaller.ZipLib.Zip.FastZip();
                        // Extracts into the install folder itself, overwriting files left by an
                        // earlier install there.
                        Zip.ExtractZip(Dir + Name, Dir, null);
                        try
                        {
                            System.IO.File.Delete(Dir + Name);
                        }
                        catch { }
                    }
                    Saved = true;
                }
                catch (Exception Ex)
                {
                    Tries += 1;
                    DialogResult Result = DialogResult.OK;
                    // The first nine failures each wait one second and retry without asking; the
                    // tenth asks the user, and choosing Retry restarts the count.
                    if (Tries < 10)
                        System.Threading.Thread.Sleep(1000);
                    else
                    {
                        Result = MessageBox.Show(Lang.Get("SaveFileFailed", Name) + "\r\n\r\n" + Ex.Message,
                         Lang.Get("SaveFile"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Stop);
                        Tries = 0;
                    }

                    // Cancel closes the streams and rethrows, which ends Install in its catch with
                    // Retry enabled.
                    if (Result == DialogResult.Cancel)
                    {
                        try
                        {
                            if (BinaryWriter != null)
                                BinaryWriter.Close();
                        }
                        catch { }
                        try
                        {
                            if (FileStream != null)
                                FileStream.Close();
                        }
                        catch { }
                        try
                        {
                            if (ResourceStream != null)
                                ResourceStream.Close();
                        }
                        catch { }
                        throw Ex;
                    }
                }

                // Runs after every attempt, including a successful one whose streams were already
                // closed, before the loop decides whether to try again.
                try
                {
                    if (BinaryWriter != null)
                        BinaryWriter.Close();
                }
                catch { }
                try
                {
                    if (FileStream != null)
                        FileStream.Close();
                }
                catch { }
                try
                {
                    if (ResourceStream != null)
                        ResourceStream.Close();
                }
                catch { }
            }
            while (!Saved);
        }

        /// <summary>
        /// Puts the form in the Failed state, where OnPaint shows MyError. AllowRetry decides
        /// whether the button can send the user back to the choices.
        /// </summary>
        private void Fail(bool AllowRetry)
        {
            MyNext.Enabled = AllowRetry;
            MyNext.Text = new LangText("~Retry");
            State = InstallStates.Failed;
            MyProgress.Visible = false;
            this.Invalidate();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing is refused while Install runs, since it holds open files and is partway
            // through the install.
            if (State == InstallStates.Installing)
                e.Cancel = true;

            base.OnClosing(e);
        }

        /// <summary>
        /// "Silent" installs and then starts the program, "SilentInstall" installs only, and any
        /// other argument shows the form.
        /// </summary>
        static public void Run(string Argument)
        {
            InstallForm Form = new InstallForm();
            if (Argument == "Silent")
            {
                Form.RunSilent(true);
            }
            else if (Argument == "SilentInstall")
            {
                Form.RunSilent(false);
            }
            else
            {
                Application.Run(Form);
            }
        }

        #region Drawing
        /// <summary>
        /// LightColor has no use in the drawing code shown.
        /// </summary>
        Color LightColor = Color.FromArgb(216, 244, 251);
        Bitmap Logo = new Bitmap(typeof(InstallForm), "Images.Hippo.png");

        protected override void OnResize(EventArgs e)
        {
            MyLanguages.Bounds = new Rectangle(10, 70, 100, MyLanguages.Height);
            // Centers the 30-pixel location box on the language control and fills the remaining
            // width. For example, a 40-high control at 70 puts it at 70 + 5 + 1 = 76, and a
            // 500-wide form makes it 370 wide starting at 120.
            MyLocation.Bounds = new Rectangle(20 + MyLanguages.Width, MyLanguages.Top + ((MyLanguages.Height - 30) / 2) + 1, ClientSize.Width - 30 - MyLanguages.Width, 30);
            MyProgress.Bounds = new Rectangle(10, 100, ClientSize.Width - 20, 30);
            // The button sits 10 pixels in from the bottom-right corner.
            MyNext.Bounds = new Rectangle(ClientSize.Width - 110, ClientSize.Height - 40, 100, 30);

            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Art.Smooth(e.Graphics);

            Rectangle TopArea = new Rectangle(10, 10, ClientSize.Width - 20, 33);
            Rectangle BottomArea = new Rectangle(10, 45, ClientSize.Width - 20, 15);
            // The version drawn comes from Tools.Version, not from the settings version shown in
            // the title.
            Version TrackingVersion = Tools.Version;

            // The logo is drawn at its own size in the bottom-left corner.
            e.Graphics.DrawImage(Logo, 10, ClientSize.Height - 10 - Logo.Height, Logo.Width, Logo.Height);

            Art.DrawTextInCenterLeft(e.Graphics, "www.Cyratro.com", BottomArea.Height * 0.9f, Brushes.Black, new Rectangle(50, ClientSize.Height - 35, 150, 20));

            Art.DrawTextInCenterLeft(e.Graphics, MyProductName, TopArea.Height * 0.95f, Brushes.Black, TopArea);
            Art.DrawTextInCenterLeft(e.Graphics, TrackingVersion.Major + "." + TrackingVersion.Minor + "." + TrackingVersion.Build, BottomArea.Height * 0.9f, Brushes.Black, BottomArea);
        
            Rectangle TotalArea = new Rectangle(10, 75, ClientSize.Width - 20, 265);
            Rectangle Area = TotalArea;

            // Nothing is drawn here in the Warning state, where the language and location controls
            // fill this area.
            switch (State)
            {
                case InstallStates.Failed:
                    // The error is drawn slightly smaller than the other status texts, as it may
                    // span several lines.
                    Art.DrawTextLeft(e.Graphics, Lang.Parse(MyError), Art.TextHeight * 0.8f, Brushes.Black, Area);
                    break;
                case InstallStates.Installing:
                    Art.DrawTextLeft(e.Graphics, Lang.Parse(InstallingText), Art.TextHeight, Brushes.Black, Area);
                    break;
                case InstallStates.Finished:
                    Art.DrawTextLeft(e.Graphics, Lang.Get("Complete"), Art.TextHeight, Brushes.Black, Area);
                    break;
            }

            base.OnPaint(e);
        }
        #endregion

    }
}
