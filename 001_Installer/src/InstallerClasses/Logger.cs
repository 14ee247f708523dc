/*
 * Appends lines to a log file whose path is set after construction, and uses a per-instance Mutex
 * so that one writer appends at a time. A failed write, including one with an unset path, is
 * swallowed and does not throw.
 */
using System;
using System.IO;
using System.Threading;

namespace Installer.InstallerClasses
{
    public class Logger
    {
        public string Path { set { LogPath = value; } }
        private String LogPath = "";
        private Mutex mutex = new Mutex();

        public void Destroy()
        {
            mutex.Dispose();
        }
        public void WriteToFileThreadSafe(string text)
        {
            mutex.WaitOne();
            try
            {
                File.AppendAllText(LogPath, text + Environment.NewLine);
            }
            catch (Exception)
            {
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }
    }
}
