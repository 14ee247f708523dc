/*
 * Hands drive work to Windows. SetDriveName runs a script from the application directory through
 * cscript to relabel a drive, and RegisterDriveId stores the drive letter under a per-user
 * registry key. Both methods log any exception and swallow it.
 */
using System;
using System.Diagnostics;
using Foundation.Logging;
using Microsoft.Win32;

namespace Common
{
    public class DriveHelper
    {
        public static void SetDriveName(string driveLetter, string driveName, string appDirectory, ILog log = null)
        {
            var process = new Process();
            try
            {
                // Double quotes are removed because the name is wrapped in quotes on the command
                // line, where a quote inside it would end the argument early.
                var safeDriveName = driveName?.Replace("\"", string.Empty);
                process.StartInfo.FileName = "cscript";
                // appDirectory is joined to the script name with no separator, so it must end with
                // one; a letter such as "R:" becomes the argument R:\.
                process.StartInfo.Arguments = $@"//B //Nologo ""{appDirectory}setDriveName.vbs"" {driveLetter}\ ""{safeDriveName}""";
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.Start();
                // Waits at most 20 seconds; if the script is still running, Close below only
                // releases the handle.
                process.WaitForExit(20000);
            }
            catch (Exception e)
            {
                log?.LogException(e, "Drive Rename failed");
            }
            finally
            {
                process.Close();
            }
        }

        public static void RegisterDriveId(string driveLetter, ILog log = null)
        {
            try
            {
                using (var rfRegKey = Registry.CurrentUser.CreateSubKey("Software\\IxreVexV2"))
                {
                    rfRegKey?.SetValue("driveLetter", driveLetter, RegistryValueKind.String);
                }
            }
            catch (Exception e)
            {
                log?.LogException(e, "Setting driveLetter key entry failed.");
            }
        }
    }
}
