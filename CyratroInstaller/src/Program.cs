using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace Cyratro.Installer
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] Args)
        {
            string strPath = null;
            if ((Args != null) && (Args.Length > 0))
            {
                strPath = Args[0];
            }

            //load
            try
            {
                //load installer dll
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("EInstaller.dll");
                byte[] EasmBuff = new byte[stream.Length];
                stream.Read(EasmBuff, 0, EasmBuff.Length);
                stream.Close();
                //load Install assembly
                Assembly Easm = Assembly.Load(EasmBuff);
                Type classType = Easm.GetType("EInstaller.InstallForm");
                // Run is invoked with no target object, so it must be static.
                MethodInfo methMain = classType.GetMethod("Run");
                // Run gets one argument: the first command-line argument, or null when none was
                // given.
                object[] pars = { strPath };
                //run installer
                methMain.Invoke(null, pars);
            }
            catch (Exception exc)
            {
                // Any failure while loading or running the installer is shown here, the
                // installer's own one in place of the invocation's wrapper, and Main returns 1.
                MessageBox.Show((exc is TargetInvocationException ? exc.InnerException : exc).Message, "Cyratro Installer", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return 1;
            }
            return 0;
        }
    }
}
