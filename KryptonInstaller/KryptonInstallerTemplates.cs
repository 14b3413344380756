using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;
using Microsoft.Win32;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;

namespace KryptonInstaller
{
	// Marks this class as an installer to be run during setup
	[RunInstaller(true)]
	public class KryptonInstallerTemplates : Installer
	{
        // Performs installation
		public override void Install(IDictionary stateSaver)
		{
			// Invoke base installation event handler
			base.Install(stateSaver);

            // Only install the templates on versions before Vista, as on later versions
            // running devenv triggers a UAC prompt.
            if (System.Environment.OSVersion.Version.Major < 6)
                InstallTemplates();
		}

		// Performs uninstallation
		public override void Uninstall(IDictionary savedState)
		{
			// Invoke base un-installation event handler
			base.Uninstall(savedState);

            // Only uninstall the templates on versions before Vista, as on later versions
            // running devenv triggers a UAC prompt.
            if (System.Environment.OSVersion.Version.Major < 6)
                UninstallTemplates();
		}

        // Copy templates to the Visual Studio template directories
        private void InstallTemplates()
        {
            // Every failure is caught below and only written to the console, so a missing folder,
            // a copy error or a failed devenv launch never fails or rolls back the setup.
            try
            {
                // Get the installation directory from the registry
                string installDir = Registry.GetValue(
                                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\VisualStudio\8.0",
                                        "InstallDir", "").ToString();

                // The registry value is used as a prefix for the folder paths. If the value is
                // absent, the "" default becomes "\", the folder checks below fail and the method
                // returns.
                if (!installDir.EndsWith(@"\")) installDir += @"\";

                // Given the installation directory build a set of new template paths
                string csItemTemplates = installDir + @"ItemTemplates\CSharp\";
                string vbItemTemplates = installDir + @"ItemTemplates\VisualBasic\";
                string csProjectTemplates = installDir + @"ProjectTemplates\CSharp\Windows\";
                string vbProjectTemplates = installDir + @"ProjectTemplates\VisualBasic\Windows\";

                // Make sure folders exist before trying to copy template zip files to them
                if (!Directory.Exists(csItemTemplates) ||
                    !Directory.Exists(vbItemTemplates) ||
                    !Directory.Exists(csProjectTemplates) ||
                    !Directory.Exists(vbProjectTemplates))
                {
                    // All four folders must exist or nothing is copied. This keeps a partial copy
                    // from leaving one language registered and not the other.
                    return;
                }

                // Get our executing folder
                string localDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Without the trailing separator, localDir + fi.Name would join the folder and
                // file names with no backslash between them.
                if (!localDir.EndsWith(@"\")) localDir += @"\";

                bool install = false;
                DirectoryInfo d = new DirectoryInfo(localDir);
                // Files are routed by substring of the file name, and the checks are
                // case-sensitive. A name containing both "CS" and "VB" is copied into both
                // languages' folders. A zip containing neither is skipped. Any name containing
                // "Project" goes to the project folder; every other match goes to the item folder.
                foreach (FileInfo fi in d.GetFiles("*.zip"))
                {
                    if (fi.Name.Contains("CS"))
                    {
                        if (fi.Name.Contains("Project"))
                            File.Copy(localDir + fi.Name, csProjectTemplates + fi.Name, true);
                        else
                            File.Copy(localDir + fi.Name, csItemTemplates + fi.Name, true);
                        // The flag is set as soon as any archive is copied, so devenv runs at most
                        // once, after all copies finish.
                        install = true;
                    }

                    if (fi.Name.Contains("VB"))
                    {
                        if (fi.Name.Contains("Project"))
                            File.Copy(localDir + fi.Name, vbProjectTemplates + fi.Name, true);
                        else
                            File.Copy(localDir + fi.Name, vbItemTemplates + fi.Name, true);
                        install = true;
                    }
                }

                // If we installed any files into the template folders then also install
                // the templates into VS itself so they are usable.
                if (install)
                {
                    // This runs after every copy, so the refreshed list includes all the new
                    // archives. WaitForExit keeps setup from moving on while devenv is still
                    // rebuilding its template cache.
                    Process p = Process.Start(installDir + "devenv.exe",  "/installvstemplates");
                    p.WaitForExit();
                }
            }
            catch(Exception ex)
            {
                // The exception message is the only trace of a failure. The caller is never told.
                Console.WriteLine("Exception: {0}", ex.Message);
            }
        }

        // Remove templates from the Visual Studio template directories
        private void UninstallTemplates()
        {
            try
            {
                // Get the installation directory from the registry
                string installDir = Registry.GetValue(
                                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\VisualStudio\8.0",
                                        "InstallDir", "").ToString();

                if (!installDir.EndsWith(@"\")) installDir += @"\";

                // Given the installation directory build a set of new template paths
                string csItemTemplates = installDir + @"ItemTemplates\CSharp\";
                string vbItemTemplates = installDir + @"ItemTemplates\VisualBasic\";
                string csProjectTemplates = installDir + @"ProjectTemplates\CSharp\Windows\";
                string vbProjectTemplates = installDir + @"ProjectTemplates\VisualBasic\Windows\";

                // Make sure folders exist before trying to delete the template zip files
                if (!Directory.Exists(csItemTemplates) ||
                    !Directory.Exists(vbItemTemplates) ||
                    !Directory.Exists(csProjectTemplates) ||
                    !Directory.Exists(vbProjectTemplates))
                {
                    return;
                }

                // Get our executing folder
                string localDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (!localDir.EndsWith(@"\")) localDir += @"\";

                // Removal uses the same name-based routing as install. Only archives still present
                // beside this assembly are looked for, so a zip deleted from here stays in the
                // template folders.
                bool remove = false;
                DirectoryInfo d = new DirectoryInfo(localDir);
                foreach (FileInfo fi in d.GetFiles("*.zip"))
                {
                    if (fi.Name.Contains("CS"))
                    {
                        if (fi.Name.Contains("Project"))
                        {
                            // The existence check skips templates that were never installed or are
                            // already gone. Only a real deletion sets the flag, so devenv is not
                            // run needlessly.
                            if (File.Exists(csProjectTemplates + fi.Name))
                            {
                                File.Delete(csProjectTemplates + fi.Name);
                                remove = true;
                            }
                        }
                        else
                        {
                            if (File.Exists(csItemTemplates + fi.Name))
                            {
                                File.Delete(csItemTemplates + fi.Name);
                                remove = true;
                            }
                        }
                    }

                    if (fi.Name.Contains("VB"))
                    {
                        if (fi.Name.Contains("Project"))
                        {
                            if (File.Exists(vbProjectTemplates + fi.Name))
                            {
                                File.Delete(vbProjectTemplates + fi.Name);
                                remove = true;
                            }
                        }
                        else
                        {
                            if (File.Exists(vbItemTemplates + fi.Name))
                            {
                                File.Delete(vbItemTemplates + fi.Name);
                                remove = true;
                            }
                        }
                    }
                }

                // If we removed any installed zip files then refresh
                // the list of installed templates
                if (remove)
                {
                    // The refresh runs once, after all deletions, so the removed templates drop
                    // out of the template list.
                    Process p = Process.Start(installDir + "devenv.exe", "/installvstemplates");
                    p.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                // As with install, errors are swallowed so that uninstall always goes on.
                Console.WriteLine("Exception: {0}", ex.Message);
            }
        }
    }
}
