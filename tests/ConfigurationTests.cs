/*
 * Checks how ProgramConfiguration combines values under HKEY_CURRENT_USER with a .cfg file, and
 * how VdiHelper makes and keeps the VDI id. The tests write into the user's real key and files,
 * with TempUserKey and TempFile undoing it afterwards.
 */
using System;
using System.IO;
using Common;
using Newtonsoft.Json;
using Xunit;

public class ConfigurationTests
{
    /// <summary>
    /// Each call gets a fresh temporary folder, so no test sees another test's file.
    /// </summary>
    private static ProgramConfiguration ReadCfg(params string[] lines)
    {
        var cfg = Path.Combine(TempFolder.Create(), "programpcconfiguration.cfg");
        File.WriteAllLines(cfg, lines);
        return ProgramConfiguration.ReadConfiguration(cfg);
    }

    [Fact]
    public void ReadConfiguration_TakesTheUserHiveThenTheCfgFileWrittenByTheInstaller()
    {
        using (var key = new TempUserKey(@"SOFTWARE\RfClient\Config"))
        {
            // The key sets the delay to 45, and the file later sets it to 30; the expected 30
            // shows that the file wins. The drive-letter flag and the cache path come only from
            // the key.
            key.SetValue(ProgramConfiguration.KEY_CACHE_DELAY, 45);
            key.SetValue(ProgramConfiguration.KEY_USER_ALLOWED_TO_SET_DRIVE_LETTER, 1);
            key.SetValue(ProgramConfiguration.KEY_CACHE_FILE_LOCATION, "{HOME}/cache");

            // The "# vdi settings" line must be skipped rather than break the read.
            var configuration = ReadCfg("# vdi settings", "EnableVDI=true", "CacheDelay=30",
                "MetaDataLocaion=roaming", "DefaultDriveLetter=j:", "UserAllowedToSetCacheDelay=true");

            Assert.True(configuration.IsVdiClient);
            Assert.Equal(30, configuration.CacheDeleay);
            var vdi = configuration.VdiConfiguration;
            Assert.True(vdi.RoamingMetadataLocation);
            Assert.Equal("j:", vdi.DefaultDriveLetter);
            Assert.True(vdi.UserAllowedToSetCacheDelay);
            Assert.True(vdi.UserAllowedToSetDriveLetter);
            // {HOME} in the key's path is expected to be replaced by the HOME environment
            // variable.
            Assert.Equal(Environment.GetEnvironmentVariable("HOME") + "/cache", vdi.CacheFileLocation);
        }
    }

    [Fact]
    public void ReadConfiguration_KeepsTheEarlierValueWhenTheCfgFileIsMissingOrWrong()
    {
        using (var key = new TempUserKey(@"SOFTWARE\RfClient\Config"))
        {
            key.SetValue(ProgramConfiguration.KEY_CACHE_DELAY, 45);

            // A delay that is not a number leaves the key's 45 in place instead of failing the
            // read.
            Assert.Equal(45, ReadCfg("CacheDelay=soon").CacheDeleay);
            // A .cfg path to a file that does not exist is no error: the key's values stand and
            // the VDI flags stay false.
            var missing = ProgramConfiguration.ReadConfiguration(Path.Combine(TempFolder.Create(), "none.cfg"));
            Assert.Equal(45, missing.CacheDeleay);
            Assert.False(missing.IsVdiClient);
            Assert.False(missing.VdiConfiguration.RoamingMetadataLocation);

            // A key without the paths keeps the defaults; a flag or number written as text is no crash.
            key.SetValue(ProgramConfiguration.KEY_ENABLE_VDI, "1");
            key.SetValue(ProgramConfiguration.KEY_CACHE_DELAY, "30");
            // With null as the path, the results come from the key alone.
            var text = ProgramConfiguration.ReadConfiguration(null);
            Assert.True(text.IsVdiClient);
            // The expected 60 is neither the key's "30" nor the earlier 45, so a delay stored as
            // text is not taken.
            Assert.Equal(60, text.CacheDeleay);
            Assert.Equal(VdiConfiguration.CACHE_FILE_LOCATION_MAGIC_VALUE, text.VdiConfiguration.CacheFileLocation);
            Assert.False(text.VdiConfiguration.HasUserConfigDrive);
        }

        // This runs after the key is deleted. The value "local" means the metadata location is not
        // roaming.
        Assert.False(ReadCfg("MetaDataLocaion=local").VdiConfiguration.RoamingMetadataLocation);
    }

    [Fact]
    public void VdiGuid_IsMadeOnceAndKeptUnderRoamingApplicationData()
    {
        // The configuration is built directly rather than read, so this test does not touch the
        // registry.
        var roaming = new ProgramConfiguration(60, false,
            new VdiConfiguration(false, false, null, true, "U:", VdiConfiguration.CACHE_FILE_LOCATION_MAGIC_VALUE));
        var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "RfUserData", "ClientVdiGuidConfig.cfg");
        using (new TempFile(path))
        {
            // TempFile puts back any id file the user already had. Deleting it here forces a new
            // id to be made.
            File.Delete(path);
            var id = new VdiHelper(roaming).VdiGuid;

            Assert.StartsWith("Ixrevex-", id);
            Assert.Equal(id, JsonConvert.DeserializeObject<ClientVdiUserId>(File.ReadAllText(path)).UserGuid);
            // A second helper reads the saved file instead of making another id.
            Assert.Equal(id, new VdiHelper(roaming).VdiGuid);

            // A file that is not JSON must be replaced by a new, saved id, with exactly one log
            // entry for the failed read.
            File.WriteAllText(path, "{ not json");
            var log = new RecordingLog();
            var newId = new VdiHelper(roaming, log).VdiGuid;
            Assert.NotEqual(id, newId);
            Assert.Equal(newId, new VdiHelper(roaming).VdiGuid);
            Assert.Single(log.Entries);
        }
    }
}
