/*
 * Puts the file checks that configuration reading needs behind IFileSystemHelper;
 * FileSystemHelper, the one Factory hands out, passes both calls straight to System.IO.File.
 */
using System.Collections.Generic;
using System.IO;

namespace Foundation.OS
{
    public interface IFileSystemHelper
    {
        bool FileExists(string path);
        IEnumerable<string> ReadLines(string path);
    }

    public class FileSystemHelper : IFileSystemHelper
    {
        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// File.ReadLines reads lazily, so the file is opened when the result is enumerated, not
        /// when this returns.
        /// </summary>
        public IEnumerable<string> ReadLines(string path)
        {
            return File.ReadLines(path);
        }
    }
}
