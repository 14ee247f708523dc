/*
 * xUnit tests that drive the Windows helpers against the real registry, Credential Manager, file
 * system and session. Each test writes through a helper, then reads the result back through a key
 * wrapper, the file system or the helper itself. Registry tests then write back the captured value
 * or delete what they created.
 */
using System;
using System.IO;
using Common;
using Microsoft.Win32;
using Xunit;

public class WindowsTests
{
    /// <summary>
    /// Per-user Run key: each value there names a program path started at logon.
    /// </summary>
    private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

    [Fact]
    public void RegistryHelper_TurnsAutostartOnAndOff()
    {
        using (var run = new TempUserKey(RunKey))
        {
            // The prior IxreVex entry is captured because the no-name removal below would
            // otherwise wipe a real autostart entry.
            var before = run.GetValue("IxreVex");
            var helper = new RegistryHelper(new SkinningManager());

            helper.AddOrUpdateAutomaticallyStart("/opt/client/CM.ClientPC.exe", "IxTestStart");
            // With no name given, the helper writes under IxreVex, as the second assertion shows.
            helper.AddOrUpdateAutomaticallyStart("/opt/client/CM.ClientPC.exe");
            Assert.Equal("/opt/client/CM.ClientPC.exe", run.GetValue("IxTestStart"));
            Assert.Equal("/opt/client/CM.ClientPC.exe", run.GetValue("IxreVex"));

            helper.RemoveAutomaticallyStart("IxTestStart");
            helper.RemoveAutomaticallyStart();
            // Removing an already removed name again must not throw, or the test fails here.
            helper.RemoveAutomaticallyStart("IxTestStart");
            Assert.Null(run.GetValue("IxTestStart"));
            Assert.Null(run.GetValue("IxreVex"));
            run.SetValue("IxreVex", before);
        }
    }

    [Fact]
    public void RegistryHelper_WritesUninstallValuesAndFindsClassesRootKeys()
    {
        using (var uninstall = new TempUserKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\IxrevexV2"))
        {
            // The int 7 must read back as a boxed int 7, so the helper keeps the value as an
            // integer, not a string.
            new RegistryHelper().RegisterUninstallInfo("IxTestValue", 7);
            Assert.Equal(7, uninstall.GetValue("IxTestValue"));
            uninstall.SetValue("IxTestValue", null);
        }

        // The key is created and disposed at once so only its existence is tested; the finally
        // deletes it even when the assertion fails.
        Registry.ClassesRoot.CreateSubKey("IxTest.Document").Dispose();
        try
        {
            Assert.True(new RegistryHelper().KeyExistsInClassesRoot("IxTest.Document"));
        }
        finally
        {
            Registry.ClassesRoot.DeleteSubKeyTree("IxTest.Document");
        }
        Assert.False(new RegistryHelper().KeyExistsInClassesRoot("IxTest.Missing"));
    }

    [Fact]
    public void DriveHelper_StoresTheDriveLetterAndRenamesThroughTheScript()
    {
        using (var key = new TempUserKey(@"Software\IxreVexV2"))
        {
            var before = key.GetValue("driveLetter");
            // RegisterDriveId stores the letter as driveLetter under Software\IxreVexV2.
            DriveHelper.RegisterDriveId("J:");
            Assert.Equal("J:", key.GetValue("driveLetter"));
            key.SetValue("driveLetter", before);
        }

        // cscript's stand-in lies beside the tests.
        var folder = AppDomain.CurrentDomain.BaseDirectory;
        var path = Environment.GetEnvironmentVariable("PATH");
        // Prepending the test folder makes the process search it first for the script host; the
        // finally puts the old PATH back.
        Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
        try
        {
            var log = new RecordingLog();
            // The name holds double quotes, so the call must hand them to the script without
            // logging a failure.
            DriveHelper.SetDriveName("J:", "Team \"Files\"", folder, log);
            Assert.Empty(log.Entries);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }

    [Fact]
    public void FolderIconManager_SetsAndDeletesTheFolderIcon()
    {
        var folder = TempFolder.Create();
        var manager = new FolderIconManager(new RecordingLog());

        // The final 0 is the icon index, written after a comma: IconResource=path,0.
        manager.SetFolderIcon("/opt/client/programIcon.ico", folder, 0);
        var ini = File.ReadAllText(Path.Combine(folder, "desktop.ini"));
        Assert.Contains("[.ShellClassInfo]", ini);
        Assert.Contains("IconResource=/opt/client/programIcon.ico,0", ini);

        manager.DeleteFolderIcon(folder);
        Assert.False(File.Exists(Path.Combine(folder, "desktop.ini")));
    }

    [Fact]
    public void WindowsCredentialManagerHelper_SavesGetsAndDeletes()
    {
        var helper = new WindowsCredentialManagerHelper();
        const string target = "IxTest:https://api.example";

        // The '=' in the password checks that it round-trips unchanged.
        helper.SaveCredentials("jdoe", "pass=word", target);
        var saved = helper.GetCredentials(target);
        Assert.Equal("jdoe", saved.UserName);
        Assert.Equal("pass=word", saved.Password);

        helper.DeleteCredentials(target);
        // GetCredentials gives null both for a deleted target and for one never saved.
        Assert.Null(helper.GetCredentials(target));
        Assert.Null(helper.GetCredentials("IxTest:never saved"));
    }

    [Fact]
    public void GetSessionToken_GivesTheUsersSid()
    {
        // Windows account SIDs under the NT authority begin with S-1-5-, so this checks the token
        // is the user's SID string.
        Assert.StartsWith("S-1-5-", WindowsSessionHelper.GetSessionToken());
    }
}
