/*
 * Tests InstallerAfter by calling Install directly with a prepared InstallContext. One test fills
 * a temporary folder with empty control files and checks which paths appear in regsvr32.log, and
 * the other runs Install with no targetdir and expects an open form.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SetupLibrary;
using Xunit;

public class InstallerAfterTests
{
    [Theory]
    [InlineData("")]
    [InlineData("\\")]
    public void RegistersEachControlWithBothFiles(string trailing)
    {
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        // Only Calendar and SkinFramework get both an ocx and a lic, so only they are expected to
        // be registered.
        foreach (var file in new[] { "Calendar.Unicode.v13.2.1.ocx", "Calendar.v13.2.1.lic",
            "SkinFramework.Unicode.v13.2.1.ocx", "SkinFramework.v13.2.1.lic",
            "Controls.Unicode.v13.2.1.ocx", "ReportControl.v13.2.1.lic" })
            File.WriteAllText(Path.Combine(dir, "Codejock." + file), "");
        var installer = new InstallerAfter { Context = new InstallContext() };
        // With or without a trailing backslash, logged paths must use exactly one separator.
        installer.Context.Parameters["targetdir"] = dir + trailing;
        installer.Install(new Hashtable());

        Func<string[]> registered = () => File.Exists("regsvr32.log")
            ? File.ReadAllLines("regsvr32.log").Where(l => l.StartsWith(dir + "\\")).ToArray() : new string[0];
        // Waits up to 100 × 100 ms for two lines, then 500 ms more so a late third line still
        // fails.
        for (int i = 0; i < 100 && registered().Length < 2; i++) Thread.Sleep(100);
        Thread.Sleep(500);
        Assert.Equal(new[] { dir + "\\Codejock.Calendar.Unicode.v13.2.1.ocx", dir + "\\Codejock.SkinFramework.Unicode.v13.2.1.ocx" },
            registered().OrderBy(l => l));
    }

    [Fact]
    public void MissingTargetdirShowsMessageBox()
    {
        bool shown = false;
        var timer = new System.Windows.Forms.Timer { Interval = 200 };
        // This WinForms timer ticks only while Install pumps messages on this thread.
        timer.Tick += (s, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray()) { shown = true; form.Close(); }
        };
        timer.Start();
        new InstallerAfter { Context = new InstallContext() }.Install(new Hashtable());
        timer.Stop();
        Assert.True(shown);
    }
}
