namespace Foundation.OS
{
    /// <summary>
    /// Hands out the registry and the file system that the library reads its configuration from.
    /// </summary>
    public class Factory
    {
        public static Factory Instance { get; } = new Factory();

        public IFileSystemHelper FileSystemHelper { get; } = new FileSystemHelper();

        public IRegistry GetRegistry()
        {
            return new WindowsRegistry();
        }
    }
}
