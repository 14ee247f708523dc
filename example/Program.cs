using System;
using Common;

/// <summary>
/// Reads the client's configuration as the client does: the registry, then the .cfg file given
/// on the command line; and the branding from FirstTime/Skinning/program-name.ini beside it.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var configuration = ProgramConfiguration.ReadConfiguration(args.Length > 0 ? args[0] : null);
        var vdi = configuration.VdiConfiguration;
        Console.WriteLine($"VDI client: {configuration.IsVdiClient}, cache delay: {configuration.CacheDeleay}");
        Console.WriteLine($"drive letter: {vdi.DefaultDriveLetter}, roaming metadata: {vdi.RoamingMetadataLocation}, cache: {vdi.CacheFileLocation}");

        var labels = new SkinningManager().LoadSkinningLabels();
        Console.WriteLine($"product: {labels.ProductName} by {labels.CompanyName}, domain: {labels.PrimaryDomain}, colour: {labels.GeneralBackground}");
    }
}
