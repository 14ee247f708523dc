/*
 * Reads what the built Installer.exe carries as embedded resources: its product information as
 * JSON, its language labels as XML, and the graphics, uninstaller and libraries it installs. This
 * checks the build's contents without running the installer.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Json;
using Common;
using Installer.InstallerClasses;
using Xunit;

/// <summary>
/// The installer's window does not run here: these read what the built Installer.exe carries.
/// </summary>
public class InstallerTests
{
    /// <summary>
    /// Any type from the installer would serve; InstallerInfo just locates its assembly.
    /// </summary>
    private static readonly Assembly InstallerAssembly = typeof(InstallerInfo).Assembly;

    [Fact]
    public void Installer_CarriesItsBrandingLabelsAndFiles()
    {
        // Resource names are "Installer." followed by the folder and file name, joined with dots.
        var info = (InstallerInfo)new DataContractJsonSerializer(typeof(InstallerInfo))
            .ReadObject(InstallerAssembly.GetManifestResourceStream("Installer.Information.InstallationInfo.json"));
        Assert.Equal("bridaBex", info.ProductName);
        Assert.Equal("alvitia hugbúnaður ehf.", info.CompanyName);

        string xml;
        using (var reader = new StreamReader(InstallerAssembly.GetManifestResourceStream("Installer.Language.Language2.xml")))
        {
            xml = reader.ReadToEnd();
        }
        // LocalizationHandler returns "No language label" text for a label it lacks, so each label
        // the installer's window uses must be present for English.
        var labels = new LocalizationHandler("en", xml);
        foreach (var label in new[] { "l_ApplicationIsInstalled", "ButtonCancel", "l_install", "l_FirstMessageOne",
                     "l_FirstMessageTwo", "l_FirstMessageThree", "l_Installing", "l_ProgramInstalled", "l_DoneButton" })
        {
            Assert.DoesNotContain("No language label", labels.GetText(label, null));
        }
        // %0 in the label is replaced by the first argument, here the product name.
        Assert.Equal("bridaBex is installed.", labels.GetText("l_ProgramInstalled", new[] { info.ProductName }));

        // Each file the installer writes out must be embedded; a missing one gives a null stream.
        foreach (var name in new[] { "ClientGraphic.about page.bmp", "ClientGraphic.programIcon.ico", "ClientGraphic.root.png",
                     "ClientGraphic.PoweredBy.png", "ClientGraphic.Logo.png", "Uninstaller.uninstall.exe",
                     "Dll.DotNetZip.dll", "Dll.CommandLine.dll" })
        {
            Assert.NotNull(InstallerAssembly.GetManifestResourceStream("Installer." + name));
        }
    }
}
