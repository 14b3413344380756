// Stand-in for the .NET Framework's InstallUtil.exe, which a setup uses to run the installers of
// an assembly. Mono's installutil calls Install for /u too, so it cannot take this place.
// Usage: InstallUtil [/u] ASSEMBLY
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;

public class InstallUtil
{
    public static int Main(string[] args)
    {
        bool uninstall = args.Length == 2 && args[0] == "/u";
        if (args.Length != (uninstall ? 2 : 1))
        {
            Console.Error.WriteLine("usage: InstallUtil [/u] ASSEMBLY");
            return 2;
        }

        Assembly asm = Assembly.LoadFrom(Path.GetFullPath(args[args.Length - 1]));
        foreach (Type t in asm.GetTypes())
        {
            // Only installers marked [RunInstaller(true)] are run, as InstallUtil does
            object[] marks = t.GetCustomAttributes(typeof(RunInstallerAttribute), false);
            if (t.IsAbstract || !typeof(Installer).IsAssignableFrom(t) || marks.Length == 0 ||
                !((RunInstallerAttribute)marks[0]).RunInstaller)
                continue;

            Installer installer = (Installer)Activator.CreateInstance(t);
            Hashtable state = new Hashtable();
            if (uninstall)
                installer.Uninstall(state);
            else
            {
                installer.Install(state);
                installer.Commit(state);
            }
            Console.WriteLine("{0}: {1} done", t.FullName, uninstall ? "uninstall" : "install");
        }
        return 0;
    }
}
