using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace KryptonInstaller
{
    [RunInstaller(true)]
    public class KryptonInstallerHelp : Installer
    {
        /// <summary>
        /// Base runs first; a failing script never aborts setup because ExecuteFile swallows every
        /// exception.
        /// </summary>
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

            // Help registration is only performed on operating systems before Vista
            if (Environment.OSVersion.Version.Major < 6)
            {
                // Version.Major below 6 means releases before Vista; the Vista check uses the
                // major number only.
                ExecuteFile("RegisterHelp2.bat");
            }
        }

        public override void Uninstall(IDictionary savedState)
        {
            //Call Uninstaller's uninstall method
            base.Uninstall(savedState);

            if (Environment.OSVersion.Version.Major < 6)
            {
                ExecuteFile("UnRegisterHelp2.bat");
            }
        }

        public void ExecuteFile(string filename)
        {
            try
            {
                // Work out the Krypton help location from our installed assembly
                Assembly asm = Assembly.GetExecutingAssembly();
                // The scripts are looked up beside this installer assembly, not in the current
                // directory.
                FileInfo fi = new FileInfo(asm.Location);
                string installPath = fi.DirectoryName;

                //create a new process info
                ProcessStartInfo startinfo = new ProcessStartInfo();

                //set the file name of the process
                startinfo.FileName = installPath + @"\" + filename;
                startinfo.WorkingDirectory = installPath;
                // Quoted so a folder path with spaces reaches the batch script as a single
                // argument.
                startinfo.Arguments = "\"" + installPath + "\"";
                // Shell execute is off so CreateNoWindow applies and the script runs without a
                // console window.
                startinfo.UseShellExecute = false;
                startinfo.CreateNoWindow = true;

                //start the process from process class
                Process process = new Process();

                process.StartInfo = startinfo;
                process.Start();
                // Blocks until the script finishes, so the installer step does not complete while
                // registration is still running.
                process.WaitForExit();
            }
            catch 
            {
            }
        }
    }
}
