// Stand-in for the client's uninstaller, which is not among the project's files. The installer
// embeds it as uninstall.exe and registers it; it undoes what the installer did: the desktop
// shortcut and .url, the install folder, then the uninstall key. /S asks nothing.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;

namespace Uninstaller
{
    public static class Program
    {
        private const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\IxrevexV2";

        public static int Main(string[] args)
        {
            string displayName;
            string installLocation;
            using (var key = Registry.CurrentUser.OpenSubKey(UninstallKey))
            {
                if (key == null)
                {
                    Console.WriteLine("Nothing is installed.");
                    return 1;
                }

                displayName = (string)key.GetValue("DisplayName");
                installLocation = (string)key.GetValue("InstallLocation");
            }

            var quiet = args.Any(a => a.Equals("/S", StringComparison.OrdinalIgnoreCase));
            if (!quiet)
            {
                Console.Write("Remove " + displayName + " from this computer? (y/n) ");
                if (!(Console.ReadLine() ?? "").Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase))
                {
                    return 1;
                }
            }

            if (!string.IsNullOrEmpty(installLocation) && Directory.Exists(installLocation))
            {
                // A running program cannot delete its own file on Windows, so one inside the
                // install folder hands over to a copy of itself in the temporary folder.
                var self = Assembly.GetEntryAssembly().Location;
                if (Path.GetFullPath(self).StartsWith(Path.GetFullPath(installLocation), StringComparison.OrdinalIgnoreCase))
                {
                    var copy = Path.Combine(Path.GetTempPath(), "uninstall.exe");
                    File.Copy(self, copy, true);
                    Process.Start(new ProcessStartInfo(copy, "/S") { WorkingDirectory = Path.GetTempPath() });
                    return 0;
                }

                // The .url lies in the install folder.
                Directory.SetCurrentDirectory(Path.GetTempPath());
                Directory.Delete(installLocation, true);
            }

            var shortcut = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), displayName + ".lnk");
            if (File.Exists(shortcut))
            {
                File.Delete(shortcut);
            }

            Registry.CurrentUser.DeleteSubKeyTree(UninstallKey, false);
            Console.WriteLine(displayName + " is removed.");
            return 0;
        }
    }
}
