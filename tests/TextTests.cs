/*
 * Tests the text-reading helpers: SkinningManager's program-name.ini, LocalizationHandler's XML
 * labels, LanguageCodeMapper's code mapping in both directions, and RfCrypto's encryption round
 * trips. The skinning tests write the .ini under the test's own FirstTime folder and remove it
 * again.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;

public class TextTests
{
    /// <summary>
    /// SkinningManager reads FirstTime/Skinning/program-name.ini beside the running assembly. The
    /// folder exists only while labels load and is removed in finally, even when loading throws.
    /// </summary>
    private static SkinningLabels LoadSkinning(params string[] lines)
    {
        var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FirstTime");
        Directory.CreateDirectory(Path.Combine(folder, "Skinning"));
        try
        {
            File.WriteAllLines(Path.Combine(folder, "Skinning", "program-name.ini"), lines);
            return new SkinningManager().LoadSkinningLabels();
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void LoadSkinningLabels_ReadsTheFileTheInstallerWrites()
    {
        var labels = LoadSkinning("CompanyName=Example ApS", "ProductName=bridaBex", "PrimaryDomain=*",
            "UpdateName=bridaBex", "OAuthIsEnabled=True", "OAuthTenant=tenant", "Color=#123456",
            "", "AboutUrl=https://about.example/?a=b");

        Assert.Equal("Example ApS", labels.CompanyName);
        Assert.Equal("bridaBex", labels.ProductName);
        Assert.Equal("bridaBex", labels.UpdateName);
        Assert.True(labels.OAuthIsEnabled);
        Assert.Equal("tenant", labels.OAuthTenant);
        Assert.Equal("#123456", labels.GeneralBackground);
        // The '=' inside "?a=b" must stay in the value, so a line is split at its first '=' only.
        Assert.Equal("https://about.example/?a=b", labels.AboutUrl);
        // PoweredByIsVisible is not in the file and is expected to be true by default.
        Assert.True(labels.PoweredByIsVisible);
    }

    [Fact]
    public void LoadSkinningLabels_DerivesTheDomainAndFallsBackToDefaults()
    {
        var derived = LoadSkinning("ProductName=QuaBemex", "Color=");
        // With no PrimaryDomain given, it is expected to be derived from the product name:
        // "QuaBemex" becomes "quabemex.example".
        Assert.Equal("quabemex.example", derived.PrimaryDomain);
        // An empty Color falls back to #FA6F14.
        Assert.Equal("#FA6F14", derived.GeneralBackground);
        Assert.Null(derived.AboutUrl);

        // One bad boolean rejects the whole file: even the valid ProductName gives way to the
        // default IxreVex.
        var badBoolean = LoadSkinning("ProductName=bridaBex", "OAuthIsEnabled=yes");
        Assert.Equal("IxreVex", badBoolean.ProductName);
        // A key given twice also rejects the file.
        Assert.Equal("IxreVex", LoadSkinning("ProductName=a", "ProductName=b").ProductName);
        // With no .ini present, since LoadSkinning has deleted the folder, the defaults are
        // expected.
        Assert.Equal("IxreVex", new SkinningManager().LoadSkinningLabels().ProductName);
    }

    /// <summary>
    /// The "languages" label lists the language ids and names. The Danish text of
    /// l_ProgramInstalled is empty, to test the fallback.
    /// </summary>
    private const string Labels = @"<Labels>
  <Text><Label>languages</Label><en>English</en><da>Dansk</da></Text>
  <Text><Label>l_install</Label><en>Install</en><da>Installer</da></Text>
  <Text><Label>l_ProgramInstalled</Label><en>%0 is installed</en><da></da></Text>
</Labels>";

    [Fact]
    public void LocalizationHandler_GivesTheLanguagesAndLabelsWithEnglishFallback()
    {
        var handler = new LocalizationHandler("da", Labels);

        // The order of the list follows the elements in the XML.
        Assert.Equal(new[] { "en:English", "da:Dansk" }, handler.LanguageList.Select(l => l.Id + ":" + l.Name));
        Assert.Equal("Installer", handler.GetText("l_install", null));
        // The empty Danish text falls back to English, and %0 is then filled in.
        Assert.Equal("bridaBex is installed", handler.GetText("l_ProgramInstalled", new[] { "bridaBex" }));
        Assert.Equal("No language label: l_missing", handler.GetText("l_missing", null));

        // An id absent from the XML is expected to fall back to English.
        handler.Language = "de";
        Assert.Equal("Install", handler.GetText("l_install", null));
    }

    [Fact]
    public void LanguageCodeMapper_MapsBothWaysAndPassesUnknownCodesOn()
    {
        var mapper = new LanguageCodeMapper();

        Assert.Equal("da-DK", mapper.GetISOCultureCode("da"));
        // The mapping goes both ways: "sv-SE" maps to "se".
        Assert.Equal("se", mapper.GetProprietaryLanguageCode("sv-SE"));
        // Codes the mapper does not know come back unchanged in both directions.
        Assert.Equal("xx", mapper.UndeterminedToISOCultureCode("xx"));
        Assert.Equal("xx-XX", mapper.UndeterminedToProprietaryLanguageCode("xx-XX"));
    }

    [Fact]
    public void RfCrypto_RoundTripsThroughBothOverloads()
    {
        // The ä checks that non-ASCII text survives the round trip.
        var text = "user@example.com: pässword";

        Assert.Equal(text, RfCrypto.Decrypt(RfCrypto.Encrypt(text, "hash key"), "hash key"));
        // The salt and the IV are both 16 characters.
        var salt = "a salt of 16 chr";
        Assert.Equal(text, RfCrypto.Decrypt(RfCrypto.Encrypt(text, "hash key", salt, null), "hash key", salt, null));
        var iv = "0123456789abcdef";
        Assert.Equal(text, RfCrypto.Decrypt(RfCrypto.Encrypt(text, "hash key", salt, iv), "hash key", salt, iv));
    }

    [Fact]
    public void RfCrypto_DecryptWithTheWrongKeyFails()
    {
        var encrypted = RfCrypto.Encrypt("secret", "right key", "a salt of 16 chr", null);

        // Any exception will do; the test does not require a specific type.
        Assert.ThrowsAny<Exception>(() => RfCrypto.Decrypt(encrypted, "wrong key", "a salt of 16 chr", null));
    }
}
