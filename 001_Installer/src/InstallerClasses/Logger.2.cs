#region

using System;
using System.IO;

#endregion

namespace Installer.InstallerClasses {
    /// <summary>
    /// Writes messages to the log file
    /// </summary>
    public class Logger {
        /// <summary>
        /// Static so every Logger instance shares one lock and writes to a file never interleave.
        /// </summary>
        private static readonly object _readWriteLock = new object();

        /// <summary>
        /// Sets the path of the log
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Writes the message in the parameter to the log
        /// </summary>
        /// <param name="text">message to display in log</param>
        public void WriteToFileThreadSafe(string text) {
            // Any write failure is swallowed; logging must never stop the install.
            lock (_readWriteLock) {
                try {
                    using (var sw = File.AppendText(Path)) {
                        // Each line is prefixed with the local time.
                        sw.WriteLine(DateTime.Now + " " + text);
                        sw.Close();
                    }
                } catch (Exception) {}
            }
        }
    }
}
