using System.Collections;
using System.Configuration.Install;
using SetupLibrary;

// Does the host's part: hands the installer its targetdir, then installs and commits.
static class Program
{
    static void Main(string[] args)
    {
        var installer = new InstallerAfter { Context = new InstallContext() };
        installer.Context.Parameters["targetdir"] = args.Length > 0 ? args[0] : null;
        var state = new Hashtable();
        installer.Install(state);
        installer.Commit(state);
    }
}
