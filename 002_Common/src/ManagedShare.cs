namespace Common
{
    /// <summary>
    /// The share that a VirtualFile belongs to; VirtualFile.AddFile hands it on to the children.
    /// </summary>
    public class ManagedShare
    {
    }
}
