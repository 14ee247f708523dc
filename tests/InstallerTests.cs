using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Threading;
using Common;
using Installer.InstallerClasses;
using Microsoft.Win32;
using Xunit;

/// <summary>
/// The installer's window does not run here: these read what the built Installer.exe carries.
/// </summary>
public class InstallerTests
{
    private static readonly Assembly InstallerAssembly = typeof(InstallerInfo).Assembly;

    [Fact]
    public void Installer_CarriesItsBrandingLabelsAndFiles()
    {
        var info = (InstallerInfo)new DataContractJsonSerializer(typeof(InstallerInfo))
            .ReadObject(InstallerAssembly.GetManifestResourceStream("Installer.Information.InstallationInfo.json"));
        Assert.Equal("bridaBex", info.ProductName);
        Assert.Equal("alvitia hugbúnaður ehf.", info.CompanyName);

        string xml;
        using (var reader = new StreamReader(InstallerAssembly.GetManifestResourceStream("Installer.Language.Language2.xml")))
        {
            xml = reader.ReadToEnd();
        }
        var labels = new LocalizationHandler("en", xml);
        foreach (var label in new[] { "l_ApplicationIsInstalled", "ButtonCancel", "l_install", "l_FirstMessageOne",
                     "l_FirstMessageTwo", "l_FirstMessageThree", "l_Installing", "l_ProgramInstalled", "l_DoneButton" })
        {
            Assert.DoesNotContain("No language label", labels.GetText(label, null));
        }
        Assert.Equal("bridaBex is installed.", labels.GetText("l_ProgramInstalled", new[] { info.ProductName }));

        foreach (var name in new[] { "ClientGraphic.about page.bmp", "ClientGraphic.programIcon.ico", "ClientGraphic.root.png",
                     "ClientGraphic.PoweredBy.png", "ClientGraphic.Logo.png", "Uninstaller.uninstall.exe",
                     "Dll.DotNetZip.dll", "Dll.CommandLine.dll" })
        {
            Assert.NotNull(InstallerAssembly.GetManifestResourceStream("Installer." + name));
        }
    }

    [Fact]
    public void EmbeddedUninstaller_QuietlyRemovesWhatTheInstallerLaidDown()
    {
        var installLocation = Path.Combine(TempFolder.Create(), "Client") + Path.DirectorySeparatorChar;
        var uninstaller = Path.Combine(installLocation, "FirstTime", "uninstall.exe");
        Directory.CreateDirectory(Path.GetDirectoryName(uninstaller));
        using (var resource = InstallerAssembly.GetManifestResourceStream("Installer.Uninstaller.uninstall.exe"))
        using (var file = File.Create(uninstaller))
        {
            resource.CopyTo(file);
        }
        File.WriteAllText(Path.Combine(installLocation, "IxTestProduct.url"), "[InternetShortcut]");
        var desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        var madeDesktop = !Directory.Exists(desktop);
        Directory.CreateDirectory(desktop);
        var shortcut = Path.Combine(desktop, "IxTestProduct.lnk");
        File.WriteAllText(shortcut, "");

        const string keyPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\IxrevexV2";
        using (var key = new TempUserKey(keyPath))
        {
            key.SetValue("DisplayName", "IxTestProduct");
            key.SetValue("InstallLocation", installLocation);

            Process.Start(uninstaller, "/S").WaitForExit();
            Assert.True(SpinWait.SpinUntil(() =>
            {
                using (var left = Registry.CurrentUser.OpenSubKey(keyPath))
                {
                    return left == null;
                }
            }, 20000));
        }

        Assert.False(Directory.Exists(installLocation));
        Assert.False(File.Exists(shortcut));
        if (madeDesktop)
        {
            Directory.Delete(desktop);
        }
    }
}
