/*
 * Installs a client program for the current Windows user. BuildInstaller reads the command line
 * and the embedded installer info, prepares the install folders and files, loads the UI labels and
 * shows the welcome view, or the already-installed view when it applies. StartInstallation then
 * does the heavy work on a background task: it installs .NET 4.7.2 and the VC++ runtime when they
 * are missing, downloads and extracts the current client, writes the per-user uninstall values and
 * creates shortcuts. Paths, installer info and the four UI callbacks are static and shared, so the
 * host must assign the callbacks and call BuildInstaller before StartInstallation.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Installer.InstallerClasses;
using System.Threading.Tasks;
using Microsoft.Win32;
using IWshRuntimeLibrary;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Text;
using System.Xml.Linq;
using System.Linq;
using System.Diagnostics;
using CommandLine;

namespace Installer
{
    public class InitializeInstall
    {
        /// <summary>
        /// Filled by LoadLanguageLabels with an id/name pair for each child of the element whose
        /// Label reads "languages".
        /// </summary>
        private List<LanguageId> LanguageList;
        private Helper installerHelper = new Helper();
        /// <summary>
        /// Lower-case config keys mapped to command-line option values, filled once by
        /// CheckCommands. SetVdiConfigValue matches them against lower-cased config lines, so the
        /// keys must stay lower-case.
        /// </summary>
        private Dictionary<string, string> arguments = new Dictionary<string, string>();
        /// <summary>
        /// Path stays empty until SetupInstallLocation assigns the log file. Writes made before
        /// that fail inside Logger and are silently dropped.
        /// </summary>
        private Logger log = new Logger();
        /// <summary>
        /// Labels for the current UI language, keyed by label name. GetText prefers these over
        /// DefaultLanguageLabels when the text is non-empty.
        /// </summary>
        public static Dictionary<string, string> LanguageLabels;

        /// <summary>
        /// English labels. Null until LoadLanguageLabels gets past its parsing steps; while it is
        /// null, GetText returns the label name unchanged.
        /// </summary>
        private static Dictionary<string, string> DefaultLanguageLabels;
        private const string DotNetExecutable = "DotNet472.exe";
        /// <summary>
        /// Compared with the Release DWORD under NDP\v4\Full. Any smaller value means a .NET
        /// install is needed.
        /// </summary>
        private const uint Net472Release = 461808;  // Minimum for .NET 4.7.2
        /// <summary>
        /// Starts as the directory of the running executable, with a trailing separator.
        /// InstallPcClient cuts the length of "\temp\" off its end on every call.
        /// </summary>
        private static string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Ends with a backslash, so callers append file names directly. Holds the uninstaller, the
        /// language file, the skin files, the log file and the VC++ installer.
        /// </summary>
        private static string InstallLocationFirstTime = "";
        private static string logFilePath;
        /// <summary>
        /// Target folder for the extracted client, ending with a backslash. It is also registered
        /// as InstallLocation in the uninstall key.
        /// </summary>
        private static string PcExtractingDir = "";
        /// <summary>
        /// Set by CheckCommands, with local AppData as the default. It must be set before
        /// SetupInstallLocation derives the two folders above.
        /// </summary>
        private static String InstallLocation = "";
        private static InstallerInfo _installerInfo;
        /// <summary>
        /// Assigned by the UI host. Most calls come from the installation task rather than the UI
        /// thread.
        /// </summary>
        internal static Action<int> UpdateProgressAction;
        /// <summary>
        /// Every call in this class passes 1.
        /// </summary>
        internal static Action<int> SendClose;
        internal static Action<string> UpdateOutPut;
        internal static Action<InstallationView> DisplayView;
        /// <summary>
        /// Set true by BuildInstaller. A failed registry write sets it false, which stops later
        /// RegisterUninstallInfo writes and turns StartInstallation into a no-op.
        /// </summary>
        private bool continueInstallation;
        /// <summary>
        /// From the silent option. It suppresses the extraction error box and makes
        /// CreateDesktopIcon apply the VDI config and close, instead of showing the done view.
        /// </summary>
        private bool SilentInstall;
        private bool Enablevdi;

        /// <summary>
        /// Order matters here. CheckCommands sets InstallLocation before SetupInstallLocation
        /// builds paths, and the info file loads before SetupInstallLocation writes the ini from
        /// it. SetupInstallLocation also extracts Language2.xml before LoadLanguageLabels reads it.
        /// </summary>
        public void BuildInstaller()
        {
            string[] cmdargs = Environment.GetCommandLineArgs();
            CheckCommands(cmdargs);
            try
            {
                continueInstallation = true;
                _installerInfo = LoadInfoFile();
                SetupInstallLocation();
                // True when the per-user uninstall key already has a non-empty DisplayName, which
                // AddUninstallInfoForSingleUser writes.
                var IsInstalled = CheckIfInstalled();
                LoadLanguageLabels();
                DisplayView(InstallationView.Welcome);
                if (IsInstalled)
                {
                    // Shown after Welcome, so it replaces the welcome view on a machine that
                    // already has the client.
                    DisplayView(InstallationView.AlreadyInstalled);
                }
            }
            catch (Exception ex)
            {
                // Any failure in these steps, for example a missing embedded resource, ends up
                // here as a message box. continueInstallation stays true.
                MessageBox.Show($@"Failed to BuildInstaller: Error Message: {ex.GetBaseException()}");
            }
        }

        /// <summary>
        /// Called from the UI, and again by InstallDotNet after a .NET install that needs no
        /// restart. That second call starts a fresh task, which repeats the steps and skips the
        /// .NET branch. Progress trace: 10, 20, then 0 if VC++ is installed, 35, 0 inside
        /// InstallPcClient, 65, and 75 and 85 on success, then 100.
        /// </summary>
        public void StartInstallation()
        {
            if (continueInstallation)
            {
                try
                {

                    // The work runs on a LongRunning task so that downloads and WaitForExit calls
                    // keep off the UI thread. An exception inside the task is stored on the task
                    // and is not seen by the catch below, which covers only creating and starting
                    // it.
                    Task task = new Task(() =>
                    {
                        // Removes the Run entry that PromptRestart adds before a reboot, so the
                        // installer is not launched again at the next logon.
                        RemoveAutoStart();

                        DisplayView(InstallationView.Installation);

                        log.WriteToFileThreadSafe("001: StartInstallation: start");

                        UpdateProgressAction(10);
                        UpdateOutPut("Checking DotNet version");
                        // True when the Release value is below the minimum or cannot be read.
                        var installRequired = DotNetInstallationRequired();

                        UpdateProgressAction(20);
                        if (installRequired)
                        {
                            log.WriteToFileThreadSafe("002: downLoadDotNet: start");
                            // Download .NET
                            DownLoadDotNet();
                            log.WriteToFileThreadSafe("005: downLoadDotNet: End");
                            UpdateOutPut("Installing Microsoft .NET Framework. This might take several minutes.");
                            InstallDotNet();
                            // InstallDotNet starts the installation again, or prompts for a restart.
                            return;
                        }
                        // Runs only once .NET is present, whether from the start or after the
                        // second StartInstallation.
                        UpdateOutPut("Installing Visual Studio C++ redistributable. This might take several minutes.");
                        InstallVCPlusPlus();

                        log.WriteToFileThreadSafe("006: GetPcVersion: start");
                        var version = GetPcVersion();
                        UpdateProgressAction(35);
                        // Downloads the zip for that version, extracts it and runs the extracted
                        // Installer.exe. It returns false when the download or extraction fails;
                        // uninstall info and shortcuts are then skipped, but progress still
                        // reaches 100.
                        var success = InstallPcClient(version);
                        UpdateProgressAction(65);
                        if (success)
                        {
                            UpdateProgressAction(75);
                            AddUninstallInfoForSingleUser();
                            CreateDesktopIcon();
                            UpdateProgressAction(85);
                        }
                        UpdateProgressAction(100);
                        // In silent mode CreateDesktopIcon has already called SendClose after a
                        // success, so the close can be requested twice.
                        if (SilentInstall)
                        {
                            SendClose(1);
                        }
                    }, TaskCreationOptions.LongRunning);
                    task.Start();
                }
                catch (Exception e)
                {

                    // Reached only if creating or starting the task throws.
                    log.WriteToFileThreadSafe("falied to start installation: " + e.Message);
                }
            }
        }

        private void AddUninstallInfoForSingleUser()
        {
            UpdateOutPut("Adding uninstaller registry keys");
            try
            {
                string versionInfoFile = Path.Combine(PcExtractingDir, "Version.info");
                VersionInfo versionInfo = new VersionInfo();
                string jsonString = File.ReadAllText(versionInfoFile, Encoding.Default);
                // DataContractJsonSerializer reads from a stream, so the text is turned back into
                // bytes with the same encoding used to read it.
                using (MemoryStream ms = new MemoryStream(Encoding.Default.GetBytes(jsonString)))
                {
                    versionInfo = (VersionInfo)new DataContractJsonSerializer(typeof(VersionInfo)).ReadObject(ms);
                }
                var version = new System.Version(versionInfo.VersionNumber);
                RegisterUninstallInfo("DisplayVersion", version.ToString(), 0);
                RegisterUninstallInfo("VersionMajor", null, version.Major);
                RegisterUninstallInfo("VersionMinor", null, version.Minor);
                RegisterUninstallInfo("VersionBuild", null, version.Build);
                RegisterUninstallInfo("VersionRevision", null, version.Revision);
            }
            catch (Exception e)
            {
                log.WriteToFileThreadSafe("Exception when setting version in uninstall info");
                log.WriteToFileThreadSafe(e.Message);
            }

            log.WriteToFileThreadSafe("008: AddUninstallInfoForSingleUser: start");

            RegisterUninstallInfo("DisplayName", _installerInfo.ProductName, 0);
            string uninstallPath = InstallLocationFirstTime + "uninstall.exe";
            RegisterUninstallInfo("UninstallString", uninstallPath, 0);
            string quietUninstallPath = InstallLocationFirstTime + "uninstall.exe" + " /S";
            RegisterUninstallInfo("QuietUninstallString", quietUninstallPath, 0);
            RegisterUninstallInfo("InstallLocation", PcExtractingDir, 0);
            string displayIcon = InstallLocationFirstTime + "Skinning\\programIcon.ico";
            RegisterUninstallInfo("DisplayIcon", displayIcon, 0);
            RegisterUninstallInfo("Publisher", _installerInfo.CompanyName, 0);
            RegisterUninstallInfo("HelpLink", _installerInfo.AboutUrl, 0);
            RegisterUninstallInfo("URLUpdateInfo", _installerInfo.AboutUrl, 0);
            RegisterUninstallInfo("URLInfoAbout", _installerInfo.AboutUrl, 0);
            // NoModify and NoRepair set to DWORD 1 hide the Modify and Repair actions in the
            // Windows program list.
            RegisterUninstallInfo("NoModify", null, 1);
            RegisterUninstallInfo("NoRepair", null, 1);

            log.WriteToFileThreadSafe("011: AddUninstallInfoForSingleUser: end");
        }

        /// <summary>
        /// Writes one value under the current user's Uninstall key, creating the key if needed. A
        /// non-empty string is stored as REG_SZ. A null or empty string stores the int as a DWORD
        /// instead, so an empty ProductName becomes DisplayName 0. On failure it stops the
        /// installation, closes the window and launches the uninstaller.
        /// </summary>
        private void RegisterUninstallInfo(string name, string value, int number)
        {
            string keyName = "IxrevexV2";

            string path = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + keyName;
            // Checked on each call, so after one failed write the remaining calls from
            // AddUninstallInfoForSingleUser do nothing.
            if (!continueInstallation)
            {
                return;
            }
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(path))
                {
                    if (!String.IsNullOrEmpty(value))
                    {
                        key.SetValue(name, value);
                    }
                    else
                    {
                        key.SetValue(name, number);

                    }
                }
            }
            catch (Exception e)
            {
                log.WriteToFileThreadSafe("010: AddKey: " + name + "Threw exception: " + e.GetBaseException());
                continueInstallation = false;
                SendClose(1);
                AbortInstallation();
            }
        }

        /// <summary>
        /// Reads the local machine's HKLM, since an empty machine name selects the local registry.
        /// For example, Release 461808 gives false and 460805 gives true. A missing key or value
        /// also gives true. The int cast expects the value to be a DWORD.
        /// </summary>
        private bool DotNetInstallationRequired()
        {
            log.WriteToFileThreadSafe("Starting DotNetInstallationRequired -- Checking current installed framework Version");

            using (RegistryKey ndpKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "").OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full"))
            {
                var releaseKey = ndpKey?.GetValue("Release");
                if (releaseKey != null)
                {
                    return ((int)releaseKey < Net472Release);
                }
            }
            return true;
        }

        /// <summary>
        /// Saves the .NET offline installer next to this executable as DotNet472.exe, through the
        /// default proxy with the user's credentials. A WebException closes the window and is
        /// rethrown, which ends the installation task.
        /// </summary>
        private void DownLoadDotNet()
        {
            var myWebProxy = WebRequest.DefaultWebProxy;
            myWebProxy.Credentials = CredentialCache.DefaultCredentials;
            UpdateOutPut("Downloading Microsoft .NET Framework");

            log.WriteToFileThreadSafe("003: Starting DownLoadDotNet  " + DotNetExecutable);
            var client = new WebClient { Proxy = myWebProxy };
            var url = new Uri("https://go.microsoft.com/fwlink/?LinkId=863265");
            try
            {
                client.DownloadFile(url, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DotNetExecutable));
                log.WriteToFileThreadSafe("004: Finished downloading dot net  " + DotNetExecutable);
            }
            catch (WebException e)
            {
                log.WriteToFileThreadSafe("005: DownLoadDotNet:  threw WebException: " + e);
                SendClose(1);
                throw;
            }
        }

        /// <summary>
        /// Does nothing when both runtime DLLs are found. Otherwise it downloads and runs only the
        /// x86 redistributable.
        /// </summary>
        private void InstallVCPlusPlus()
        {
            if (VCPlusPlusInstalled())
            {
                return;
            }
            UpdateProgressAction(0);
            WriteTolog("Downloading VC++ x86");
            DownloadVCPPVersion("x86");
            WriteTolog("Installing VC++ x86");
            InstallVCPPVersion("x86");
            WriteTolog("Installed VC++ x86");
        }

        /// <summary>
        /// Saves to the FirstTime folder under the name InstallVCPPVersion later runs: "x86" gives
        /// vc_redist.x86.exe. A download failure launches the uninstaller and rethrows.
        /// </summary>
        private void DownloadVCPPVersion(string version)
        {
            var currentDir = InstallLocationFirstTime;
            var vcInstallerName = $"vc_redist.{version}.exe";
            var vcFilePath = Path.Combine(currentDir, vcInstallerName);
            WriteTolog("Starting Download VC++  " + vcFilePath);
            var url = "https://update.example/PcClient/VCRedistributable/" + vcInstallerName;
            DownloadFile(url, vcFilePath);
        }

        /// <summary>
        /// Both DLLs must be in the same folder, either System or SysWOW64. One file in each folder
        /// counts as not installed.
        /// </summary>
        private bool VCPlusPlusInstalled()
        {
            string[] fileNames = new[] { "msvcp140.dll", "vcruntime140.dll" };

            bool installedInSystem = fileNames.All(fileName =>
                                File.Exists(Path.Combine(
                                    Environment.GetFolderPath(Environment.SpecialFolder.System), fileName)));

            bool installedInSysWow64 = fileNames.All(fileName =>
                                File.Exists(Path.Combine("C:\\Windows\\SysWOW64", fileName)));
            return installedInSystem || installedInSysWow64;
        }
        /// <summary>
        /// True when the subkey can be opened under HKEY_CLASSES_ROOT.
        /// </summary>
        private bool KeyExistsInClassesRoot(string key)
        {
            using (RegistryKey k = Registry.ClassesRoot.OpenSubKey(key))
            {
                return k != null;
            }
        }
        /// <summary>
        /// Runs the redistributable with passive UI and no restart, blocks until it exits, then
        /// deletes the downloaded installer.
        /// </summary>
        private void InstallVCPPVersion(string version)
        {
            var vcInstallerPath = Path.Combine(InstallLocationFirstTime, $"vc_redist.{version}.exe");

            var arguments = "/install /passive /norestart";
            Process.Start(new ProcessStartInfo(vcInstallerPath)
            {
                Arguments = arguments
            }).WaitForExit();
            WriteTolog($"Installed VC++ {version}");
            File.Delete(vcInstallerPath);
            WriteTolog($"Deleted VC++ {version} installer");

        }

        /// <summary>
        /// Runs the downloaded .NET installer hidden, waits for it, then checks the Release value
        /// again. If that is now enough, installation restarts through StartInstallation; otherwise
        /// the user is asked to reboot. A failure to start or run it closes the window and launches
        /// the uninstaller.
        /// </summary>
        private void InstallDotNet()
        {

            UpdateProgressAction(0);
            ProcessStartInfo start = new ProcessStartInfo();
            start.CreateNoWindow = true;
            start.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DotNetExecutable);
            start.WindowStyle = ProcessWindowStyle.Hidden;
            start.Arguments = $"/passive /norestart";
            try
            {
                using (var process = Process.Start(start))
                {
                    log.WriteToFileThreadSafe("Starting Installation of .net 4.7.2");
                    process.WaitForExit();
                    if (!DotNetInstallationRequired())
                    {
                        log.WriteToFileThreadSafe(".net 4.7.2 installation done, no restart needed");
                        StartInstallation();
                    }
                    else
                    {
                        log.WriteToFileThreadSafe("DotNetInstallationRequired after installed. Prompting for restart");
                        PromptRestart();

                    }
                }
            }
            catch (Exception e)
            {
                log.WriteToFileThreadSafe("Installing .net 4.7.2 failed" + e.GetBaseException());
                SendClose(1);
                AbortInstallation();
            }
        }

        /// <summary>
        /// Yes adds a Run entry pointing at this executable and reboots at once. No, Cancel or a
        /// closed box go to CancelInstallation, and declining there brings this prompt back. OK is
        /// ignored and any other result throws.
        /// </summary>
        private void PromptRestart()
        {
            var messageBox = MessageBox.Show("Windows must restart before installation can continue. Would you like to restart now?", "Installer", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            switch (messageBox)
            {
                case MessageBoxResult.None:
                    CancelInstallation();
                    break;
                case MessageBoxResult.Cancel:
                    CancelInstallation();
                    break;
                case MessageBoxResult.Yes:
                    SetAutoStart();
                    RestartPc();
                    break;
                case MessageBoxResult.No:
                    CancelInstallation();
                    break;
                case MessageBoxResult.OK:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Opens the existing key writable. If the key is missing, nothing is written. Errors are
        /// only logged.
        /// </summary>
        private void AddRegistryStartupValue(string subKey)
        {
            try
            {
                using (var regKey = Registry.CurrentUser.OpenSubKey(subKey, true))
                {
                    if (regKey == null)
                    {
                        return;
                    }
                    string AppLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    WriteTolog(string.Format("AddRegistryStartupValue-> Adding {0} to {1}", AppLocation, subKey));
                    regKey.SetValue(InstallerStartupKey, AppLocation);
                }

            }
            catch (Exception e)
            {
                WriteTolog("AddRegistryStartupValue-> Error: " + e);
            }
        }

        private const string InstallerStartupKey = "RFInstaller";
        /// <summary>
        /// Checks for the value first because DeleteValue throws on a name that is not present.
        /// Errors from opening the key are not caught here.
        /// </summary>
        private void DeleteRegistryStartupValue(string subKey)
        {
            using (var regKey = Registry.CurrentUser.OpenSubKey(subKey, true))
            {
                if (regKey != null)
                {
                    WriteTolog(string.Format("DeleteRegistryStartupValue-> Removing {0} from {1}", InstallerStartupKey, subKey));
                    if (regKey.GetValue(InstallerStartupKey) != null)
                    {
                        regKey.DeleteValue(InstallerStartupKey);
                        WriteTolog(string.Format("DeleteRegistryStartupValue-> Removed {0} from {1}", InstallerStartupKey, subKey));
                    }
                    else
                    {
                        WriteTolog(string.Format("DeleteRegistryStartupValue-> Removing {0} from {1} not necessary", InstallerStartupKey, subKey));
                    }
                }
                else
                {
                    WriteTolog(string.Format("DeleteRegistryStartupValue-> Removing {0} from {1} not necessary", InstallerStartupKey, subKey));
                }
            }

        }
        /// <summary>
        /// "-r -t 0" restarts Windows immediately, and then the window is asked to close.
        /// </summary>
        private void RestartPc()
        {
            var processStart = new ProcessStartInfo("shutdown.exe", "-r -t 0")
            {
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };
            Process.Start(processStart);
            SendClose(1);
        }


        /// <summary>
        /// SetupInstallLocation stops running processes with both of these names before it prepares
        /// the folders.
        /// </summary>
        private const string OldExecutableName = "RfClientPCV2";
        private const string NewExecutableName = "CM.ClientPC";

        private void SetAutoStart()
        {
            AddRegistryStartupValue(@"Software\Microsoft\Windows\CurrentVersion\Run");
        }

        private void RemoveAutoStart()
        {
            DeleteRegistryStartupValue(@"Software\Microsoft\Windows\CurrentVersion\Run");
        }

        /// <summary>
        /// Yes closes the installer. No returns to the restart prompt.
        /// </summary>
        private void CancelInstallation()
        {
            var cancel = MessageBox.Show("Are you sure you want to cancel installation?", "Installer", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (cancel == MessageBoxResult.Yes)
            {
                SendClose(1);
            }
            else
            {
                PromptRestart();
            }

        }

        public void WriteTolog(string message)
        {
            log.WriteToFileThreadSafe(message);
        }

        /// <summary>
        /// Picks the shared Version.info when UpdateName is empty, and otherwise the one under the
        /// UpdateName folder. After a failed download jsonString stays empty, so ReadObject throws
        /// and the exception leaves the installation task.
        /// </summary>
        private string GetPcVersion()
        {
            try
            {
                WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultCredentials;
            }
            catch (Exception e)
            {
                log.WriteToFileThreadSafe("006.5: Error getting defaultWebProxy.Credentials " + e);
                MessageBox.Show("" + e);
            }

            var client = new WebClient();
            string versionUrl;
            if (string.IsNullOrEmpty(_installerInfo.UpdateName))
            {
                versionUrl = "https://update.example/PcClient/Version.info";
            }
            else
            {
                versionUrl = $"https://update.example/PcClient/install/{_installerInfo.UpdateName}/Version.info";
            }
            string jsonString = string.Empty;
            log.WriteToFileThreadSafe("007: GetPcVersion: " + versionUrl);
            try
            {
                using (var reader = new StreamReader(client.OpenRead(versionUrl)))
                {
                    jsonString = reader.ReadToEnd();
                }
            }
            catch (WebException e)
            {

                log.WriteToFileThreadSafe("008: GetPcVersion: " + versionUrl + " threw an WebException" + e);
                SendClose(1);
            }
            catch( Exception e)
            {
                log.WriteToFileThreadSafe("009: GetPcVersion: " + versionUrl + " threw an exception" + e);
                SendClose(1);
            }
            log.WriteToFileThreadSafe("010: GetPcVersion: Deserialize: " + jsonString);

            using (MemoryStream ms = new MemoryStream(Encoding.Default.GetBytes(jsonString)))
            {
                var deserializer = new DataContractJsonSerializer(typeof(VersionInfo));
                VersionInfo vInfo = (VersionInfo)deserializer.ReadObject(ms);
                return vInfo.VersionNumber;
            }
        }

        /// <summary>
        /// Downloads "&lt;version&gt;.zip" to Update.zip in the extraction folder and returns
        /// ExtractFiles' result. Download errors are rethrown by DownloadFile, logged here, and
        /// turned into false.
        /// </summary>
        private bool InstallPcClient(string version)
        {
            UpdateProgressAction(0);
            UpdateOutPut("Getting latest Pc client");
            var url = "https://update.example/PcClient/" + version + ".zip";
            WriteTolog($"--- Downloading from {url}");
            // Example: "C:\Setup\temp\" (14 chars) becomes "C:\Setup" (8 chars).
            BaseDir = BaseDir.Substring(0, BaseDir.Length - "\\temp\\".Length);

            // PcExtractingDir already ends with a backslash, so the path has a doubled separator,
            // which Windows accepts.
            var localfile = PcExtractingDir + "\\Update.zip";

            try
            {
                DownloadFile(url, localfile);
                return ExtractFiles(localfile);
            }
            catch (Exception exception)
            {
                log.WriteToFileThreadSafe("Exception" + exception);
            }
            return false;
        }

        /// <summary>
        /// Extracts every zip entry with DotNetZip, overwriting existing files. After a successful
        /// extraction it runs the extracted Installer.exe hidden and waits at most 60 seconds (60 *
        /// 1000 ms); it returns true whether or not that program has finished. An extraction error
        /// launches the uninstaller and returns false, and so does a missing zip.
        /// </summary>
        private bool ExtractFiles(string localfile)
        {
            if (File.Exists(localfile))
            {
                log.WriteToFileThreadSafe("Starting extracting files to " + PcExtractingDir);
                UpdateOutPut("Starting extracting files");
                bool success = false;
                try
                {
                    using (Ionic.Zip.ZipFile zipfile = Ionic.Zip.ZipFile.Read(localfile))
                    {
                        foreach (var entry in zipfile)
                        {
                            entry.Extract(PcExtractingDir, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                        }
                        success = true;
                    }
                }

                catch (Exception e)
                {
                    log.WriteToFileThreadSafe($"Extracting files failed" + e);
                    AbortInstallation();
                }

                if (success)
                {
                    UpdateOutPut("Checking eldos version");
                    log.WriteToFileThreadSafe("Checking eldos Version");
                    // Relies on the trailing backslash of PcExtractingDir.
                    var ExecPath = PcExtractingDir + "Installer.exe";
                    var ProcessStartupInfo = new ProcessStartInfo
                    {
                        FileName = ExecPath,
                        UseShellExecute = true, 
                        WindowStyle = ProcessWindowStyle.Hidden
                    };
                    var process = new Process { StartInfo = ProcessStartupInfo };
                    process.Start();
                    process.WaitForExit(60 * 1000);
                }

                if (success)
                {
                    return true;
                }
            }
            else
            {
                log.WriteToFileThreadSafe("Local Zip not found");
                return false;
            }
            return false;
        }

        /// <summary>
        /// Deletes the zip only if it exists. A failed delete launches the uninstaller.
        /// </summary>
        private void DeleteOldUpdateZip(string localfile)
        {
            if (File.Exists(localfile))
            {
                try
                {
                    File.Delete(localfile);
                }
                catch (Exception e)
                {
                    log.WriteToFileThreadSafe("Deleting Update.zip failed" + e);
                    AbortInstallation();
                }
            }
        }

        /// <summary>
        /// Uses the default proxy with the current user's credentials. On failure it launches the
        /// uninstaller and rethrows, so the caller stops too.
        /// </summary>
        private void DownloadFile(string url, string localfile)
        {
            WriteTolog("Starting download to " + localfile);
            try
            {
                var myWebProxy = WebRequest.DefaultWebProxy;
                myWebProxy.Credentials = CredentialCache.DefaultCredentials;
                WebClient webClient = new WebClient { Proxy = myWebProxy };
                webClient.DownloadFile(new Uri(url), localfile);
            }
            catch (Exception exception)
            {
                WriteTolog("Downloading failed " + exception);
                AbortInstallation();
                throw;
            }
        }

        /// <summary>
        /// Installed means the same Uninstall key that RegisterUninstallInfo writes exists and has
        /// a non-empty DisplayName. A registry error closes the window and reports not installed.
        /// </summary>
        private bool CheckIfInstalled()
        {
            string keyName = "IxrevexV2";
            string path = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + keyName;
            try
            {
                var CurrentUserKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, true);
                if (CurrentUserKey != null)
                {
                    var CurrentDisplayName = CurrentUserKey.GetValue("DisplayName")?.ToString();
                    if (!String.IsNullOrEmpty(CurrentDisplayName))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (System.Security.SecurityException e)
            {
                log.WriteToFileThreadSafe("Installer denied access to the registry " + e.GetType());
                SendClose(1);
                return false;
            }
            catch (Exception e)
            {
                log.WriteToFileThreadSafe("Error Accessing registry " + e.GetType());
                SendClose(1);
                return false;
            }
        }

        /// <summary>
        /// The resource name must match the namespace-qualified name of the embedded JSON file.
        /// </summary>
        private InstallerInfo LoadInfoFile()
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var resourceName = "Installer.Information.InstallationInfo.json";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                var deserializer = new DataContractJsonSerializer(typeof(InstallerInfo));
                return (InstallerInfo)deserializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// Stops both client processes, derives the FirstTime and extraction folders from
        /// InstallLocation, creates the log file and copies the embedded uninstaller, language file
        /// and skin files out. It then writes program-name.ini from the installer info; Color is
        /// written only when it is non-empty.
        /// </summary>
        private void SetupInstallLocation()
        {
            EndPcClient(OldExecutableName);
            EndPcClient(NewExecutableName);
            InstallLocationFirstTime = InstallLocation + @"\RushFilesV2\FirstTime\";
            PcExtractingDir = InstallLocation + @"\RushFilesV2\";
            Directory.CreateDirectory(InstallLocationFirstTime);
            Directory.CreateDirectory(InstallLocationFirstTime + @"\Skinning");
            logFilePath = CreateLogFile();
            log.Path = logFilePath;
            ExtractEmbeddedResource(InstallLocationFirstTime + @"Skinning\", "Installer.ClientGraphic.about page.bmp", "about page.bmp");
            ExtractEmbeddedResource(InstallLocationFirstTime + @"Skinning\", "Installer.ClientGraphic.programIcon.ico", "programIcon.ico");
            ExtractEmbeddedResource(InstallLocationFirstTime + @"Skinning\", "Installer.ClientGraphic.root.png", "root.png");
            ExtractEmbeddedResource(InstallLocationFirstTime, "Installer.Uninstaller.uninstall.exe", "uninstall.exe");
            ExtractEmbeddedResource(InstallLocationFirstTime, "Installer.Language.Language2.xml", "Language2.xml");
            ExtractEmbeddedResource(InstallLocationFirstTime + @"Skinning\", "Installer.ClientGraphic.PoweredBy.png", "PoweredBy.png");
            ExtractEmbeddedResource(InstallLocationFirstTime + @"Skinning\", "Installer.ClientGraphic.Logo.png", "Logo.png");



            var filepath = InstallLocationFirstTime + @"Skinning\program-name.ini";

            // Creating and closing the file empties any earlier ini, so the appends below start
            // from nothing.
            var file = File.Create(filepath);
            file.Close();
            File.AppendAllText(filepath, "CompanyName=" + _installerInfo.CompanyName + Environment.NewLine);
            File.AppendAllText(filepath, "ProductName=" + _installerInfo.ProductName + Environment.NewLine);
            File.AppendAllText(filepath, "PrimaryDomain=" + _installerInfo.PrimaryDomain + Environment.NewLine);
            File.AppendAllText(filepath, "UpdateName=" + _installerInfo.UpdateName + Environment.NewLine);
            File.AppendAllText(filepath, "OAuthIsEnabled=" + _installerInfo.OAuthIsEnabled + Environment.NewLine);
            File.AppendAllText(filepath, "OAuthTenant=" + _installerInfo.OAuthTenant + Environment.NewLine);
            if (!string.IsNullOrEmpty(_installerInfo.Color))
            {
                File.AppendAllText(filepath, "Color=" + _installerInfo.Color + Environment.NewLine);

            }

        }

        /// <summary>
        /// The file name carries a yyyy-MM-dd_HH_mm_ss timestamp, so each run gets its own log in
        /// the FirstTime folder.
        /// </summary>
        private string CreateLogFile()
        {

            string LogFile = "";
            try
            {
                var logFile = string.Format("Installer{0}.txt", DateTime.Now.ToString("yyyy-MM-dd_HH_mm_ss"));
                LogFile = InstallLocationFirstTime + logFile;
                File.AppendAllText(LogFile, "Logfile created");
            }
            catch (Exception e)
            {
                MessageBox.Show($@"{e.GetBaseException()}");
                SendClose(1);
            }
            return LogFile;
        }

        /// <summary>
        /// Copies one embedded resource byte by byte, for stream.Length bytes, and overwrites any
        /// existing file. A missing resource gives a null stream; that failure shows a message box
        /// unless the install is silent, and then closes the window.
        /// </summary>
        private void ExtractEmbeddedResource(string outputDir, string resourceLocation, string fileName)
        {
            try
            {
                using (Stream stream = System.Reflection.Assembly.GetExecutingAssembly().
                   GetManifestResourceStream(resourceLocation))
                {
                    using (var file = new FileStream(Path.Combine(outputDir, fileName), FileMode.Create))
                    {
                        for (int i = 0; i < stream.Length; i++)
                        {
                            file.WriteByte((byte)stream.ReadByte());
                        }
                        file.Close();
                    }
                }
            }
            catch (Exception)
            {
                if (!SilentInstall)
                {
                    MessageBox.Show("ExtractEmbeddedResource failed " + Environment.NewLine + "fileName: " + fileName);
                }
                SendClose(1);
            }
        }

        /// <summary>
        /// Rewrites programpcconfiguration.cfg in place. Each argument key replaces the value on
        /// matching lines, and the lines are joined again with a newline after each. File.Exists is
        /// case-insensitive on Windows, so the differently cased file created by IsVdiEnabled is
        /// found here.
        /// </summary>
        private void UpdateVdiConfig()
        {
            if (File.Exists(PcExtractingDir + @"programpcconfiguration.cfg"))
            {
                log.WriteToFileThreadSafe("programpcconfiguration.cfg exists = true");
                var fileString = File.ReadAllLines(PcExtractingDir + @"programpcconfiguration.cfg");
                installerHelper.WriteToConsole("Updating config file");
                foreach (var arg in arguments)
                {
                    SetVdiConfigValue(arg.Key, fileString);
                }

                var newConfigFile = "";
                foreach (var str in fileString)
                {
                    newConfigFile += str + Environment.NewLine;
                }
                File.WriteAllText(PcExtractingDir + @"programpcconfiguration.cfg", newConfigFile);
            }

        }

        /// <summary>
        /// When VDI is enabled and no config exists, it copies the template to a new config.
        /// UpdateVdiConfig is called either way and acts only if a config file exists.
        /// </summary>
        private void IsVdiEnabled()
        {
            log.WriteToFileThreadSafe("Checking If VDI is enabled");
            if (Enablevdi)
            {
                log.WriteToFileThreadSafe("EnableVDI and it is set to true");
                log.WriteToFileThreadSafe("Checking if programpcconfiguration.cfg exists");
                if (!File.Exists(PcExtractingDir + @"programpcconfiguration.cfg"))
                {
                    log.WriteToFileThreadSafe("programpcconfiguration.cfg does not exists creating config file");
                    if (File.Exists(PcExtractingDir + @"Programpcconfiguration.template.cfg"))
                    {
                        log.WriteToFileThreadSafe("Programpcconfiguration.template.cfg does exists creating config file");
                        installerHelper.WriteToConsole("creating config file");
                        var fileConfig = File.ReadAllText(PcExtractingDir + @"\programPcConfiguration.template.cfg");
                        File.WriteAllText(PcExtractingDir + @"ProgramPcConfiguration.cfg", fileConfig);
                    }
                }
            }
            log.WriteToFileThreadSafe("Updating VdiConfig if needed");
            UpdateVdiConfig();
        }

        /// <summary>
        /// Lines match when their lower-cased text starts with the key; a prefix match is enough.
        /// Example: key "cachedelay" with value "30" turns "CacheDelay = 10" into "CacheDelay =30".
        /// Booleans arrive as "True" or "False" and are lower-cased. An empty value leaves the file
        /// unchanged.
        /// </summary>
        private void SetVdiConfigValue(string key, string[] fileString)
        {
            log.WriteToFileThreadSafe("SetVdiConfigValue key " + key);
            if (arguments.ContainsKey(key))
            {
                var value = arguments[key].ToLower();
                if (!String.IsNullOrEmpty(value))
                {
                    for (int i = 0; i < fileString.Length; i++)
                    {
                        if (fileString[i].ToLower().StartsWith(key))
                        {
                            log.WriteToFileThreadSafe("Updating config key " + key + " value: " + value);
                            log.WriteToFileThreadSafe("string before " + fileString[i]);
                            fileString[i] = fileString[i].Substring(0, fileString[i].IndexOf("="));
                            fileString[i] += ("=" + value);
                            log.WriteToFileThreadSafe("string after " + fileString[i]);
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Writes a UTF-16 .url internet shortcut, named after the product, into the extraction
        /// folder. It points at the client executable, and its icon path uses forward slashes.
        /// </summary>
        private void CreateStartIcon()
        {
            var launchExecutable = GetTheExecutableToLaunch();
            var url = PcExtractingDir + _installerInfo.ProductName + ".url";
            var program = PcExtractingDir + launchExecutable + ".exe";
            var iconFile = InstallLocationFirstTime + @"\skinning\programIcon.ico";

            using (var writer = new StreamWriter(url, false, System.Text.Encoding.Unicode))
            {
                writer.WriteLine("[InternetShortcut]");
                writer.WriteLine("URL=file:///" + program);
                writer.WriteLine("IconIndex=0");
                string icon = iconFile.Replace('\\', '/');
                writer.WriteLine("IconFile=" + icon);
                writer.Flush();
            }
        }

        /// <summary>
        /// Creates a .lnk on the user's desktop through the WSH COM object, then the .url file.
        /// Shortcut failures are only logged. Silent installs then apply the VDI config and close;
        /// other installs show the done view.
        /// </summary>
        private void CreateDesktopIcon()
        {

            log.WriteToFileThreadSafe("Creating Desktop Icon");

            var InstallDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            string ShortcutLocation = System.IO.Path.Combine(InstallDir, _installerInfo.ProductName + ".lnk");

            log.WriteToFileThreadSafe("ShortCutLocation " + ShortcutLocation);

            try
            {
                WshShell wshShell = new WshShell(); //Create a new WshShell Interface
                IWshShortcut shortcut = (IWshShortcut)wshShell.CreateShortcut(ShortcutLocation); //Link the interface to our shortcut
                shortcut.Description = _installerInfo.ProductName;
                shortcut.IconLocation = InstallLocationFirstTime + @"\skinning\programIcon.ico";
                var launchExecutable = GetTheExecutableToLaunch();
                shortcut.TargetPath = PcExtractingDir + launchExecutable + ".exe";
                shortcut.Save();
                CreateStartIcon();

            }
            catch (Exception e)
            {
                log.WriteToFileThreadSafe("Creating Desktop failed " + e.GetBaseException());
            }
            if (SilentInstall)
            {
                IsVdiEnabled();
                installerHelper.WriteToConsole("Installation done");
                SendClose(1);
            }
            else
            {
                DisplayView(InstallationView.InstallationDone);
            }
        }

        /// <summary>
        /// The executable name, without .exe, that both shortcuts and StartPcClient launch.
        /// </summary>
        private static string GetTheExecutableToLaunch()
        {
            return NewExecutableName;
        }

        /// <summary>
        /// Targets the all-users Start Menu Programs folder, unlike the per-user desktop shortcut.
        /// </summary>
        private static void AddShortcutToStartMenu()
        {
            var appStartMenuPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), "Programs"), _installerInfo.ProductName + ".lnk");

            var shell = new WshShell(); //Create a new WshShell Interface
            IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(appStartMenuPath); //Link the interface to our shortcut
            shortcut.Description = _installerInfo.ProductName;
            var launchExecutable = GetTheExecutableToLaunch();
            shortcut.TargetPath = PcExtractingDir + launchExecutable + ".exe";
            shortcut.Save();
        }

        /// <summary>
        /// Reinstalls the client and rewrites the VDI config, but only when VDI is enabled and a
        /// config already exists. It does not touch registry values or shortcuts. It calls the UI
        /// callbacks through InstallPcClient, so they must be assigned.
        /// </summary>
        public bool EnabledVdiUpdate()
        {
            installerHelper.WriteToConsole("Installation in progress..");
            if (Enablevdi)
            {
                if (File.Exists(PcExtractingDir + @"programpcconfiguration.cfg"))
                {
                    var version = GetPcVersion();
                    var success = InstallPcClient(version);
                    if (success)
                    {
                        UpdateVdiConfig();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Kills only the first process returned for the name and waits until it has exited.
        /// </summary>
        public void EndPcClient(string processName)
        {
            Process[] workers = Process.GetProcessesByName(processName);
            if (workers.Length != 0)
            {
                workers[0].Kill();
                workers[0].WaitForExit();
            }
        }

        /// <summary>
        /// Starts the installed client and then asks the window to close.
        /// </summary>
        public void StartPcClient()
        {
            var launchExecutable = GetTheExecutableToLaunch();
            var program = PcExtractingDir + launchExecutable + ".exe";
            Process.Start(program);
            SendClose(1);
        }

        /// <summary>
        /// Starts the uninstaller from the FirstTime folder, working in the extraction folder, and
        /// does not wait for it.
        /// </summary>
        private void AbortInstallation()
        {
            var PathToUninstaller = InstallLocationFirstTime + "uninstall.exe";
            var ProcessStartupInfo = new ProcessStartInfo
            {
                FileName = PathToUninstaller,
                WorkingDirectory = PcExtractingDir,
                UseShellExecute = true,
                WindowStyle = ProcessWindowStyle.Normal,
            };
            var process = new Process { StartInfo = ProcessStartupInfo };
            process.Start();
        }

        /// <summary>
        /// Uses the current-language text if it is non-empty, then the English text, then a "No
        /// language label" placeholder. Then %0, %1 and so on are replaced by the variables in
        /// order: "Copying %0 of %1" with ["3","10"] gives "Copying 3 of 10". Any exception returns
        /// "....".
        /// </summary>
        public string GetText(string label, string[] variables)
        {
            if (DefaultLanguageLabels != null)
            {
                string labelText = "";
                try
                {
                    if (InitializeInstall.LanguageLabels.ContainsKey(label) && !String.IsNullOrEmpty(InitializeInstall.LanguageLabels[label]))
                    {
                        labelText = InitializeInstall.LanguageLabels[label];
                    }
                    else if (DefaultLanguageLabels.ContainsKey(label))
                    {
                        labelText = DefaultLanguageLabels[label];
                    }
                    else
                    {
                        labelText = "No language label: " + label;
                    }

                    if (variables != null)
                    {
                        for (int i = 0; i < variables.Count(); i++)
                        {
                            labelText =
                                labelText.Replace("%" + i, variables[i]);
                        }
                    }


                    return labelText.Trim();
                }
                catch (Exception)
                {
                    return "....";
                }
            }
            else
            {
                return label;
            }
        }

        public string GetApplicationName()
        {
            return _installerInfo.ProductName;
        }

        /// <summary>
        /// Each label element holds a Label child plus children named by language code. The first
        /// two letters of the UI culture choose the language, for example "da-DK" gives "da", and
        /// for duplicate keys the first wins. A missing file leaves an empty string, which fails to
        /// parse, so DefaultLanguageLabels stays null.
        /// </summary>
        private void LoadLanguageLabels()
        {
            try
            {
                LanguageList = new List<LanguageId>();
                var startLang = "";
                var languagePath = Path.Combine(InstallLocationFirstTime, "Language2.xml");
                if (File.Exists(languagePath))
                {
                    startLang = File.ReadAllText(languagePath);
                }

                XElement rootElement = XElement.Parse(startLang);
                // Takes every descendant of the parent of the "languages" label. The label itself
                // is skipped below by its value.
                var descendants = rootElement.Descendants("Label").FirstOrDefault(x => x.Value == "languages").Parent.Descendants();
                foreach (var lang in descendants)
                {
                    var id = lang.Name.ToString();
                    var name = lang.Value;
                    if (name != "languages")
                    {
                        LanguageList.Add(new LanguageId() { Id = id, Name = name });
                    }
                }

                // An invariant UI culture has an empty name, so Substring throws and no labels are
                // loaded.
                var uiLanguage = Thread.CurrentThread.CurrentUICulture.Name.Substring(0, 2);
                var desc = rootElement.Descendants(uiLanguage);

                DefaultLanguageLabels = new Dictionary<string, string>();
                InitializeInstall.LanguageLabels = new Dictionary<string, string>();
                foreach (var element in desc)
                {
                    var key = element.Parent.Elements("Label").FirstOrDefault().Value;
                    if (!InitializeInstall.LanguageLabels.ContainsKey(key))
                    {
                        InitializeInstall.LanguageLabels.Add(key, element.Value);
                    }
                }

                var def = rootElement.Descendants("en");
                foreach (var element in def)
                {
                    var key = element.Parent.Elements("Label").FirstOrDefault().Value;
                    if (!DefaultLanguageLabels.ContainsKey(key))
                    {
                        DefaultLanguageLabels.Add(key, element.Value);
                    }
                }
            }
            catch (Exception e)
            {
                log.WriteToFileThreadSafe("Not able to Initialize Language " + e.GetType());
            }
        }

        public void CheckCommands(string[] args)
        {
            Helper helper = new Helper();
            var options = new Installer.InstallerClasses.Options();

            var defaultLocationFolder = "";
            var localFolder = "";
            InstallLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            if (Parser.Default.ParseArguments(args, options))
            {

                if (!string.IsNullOrEmpty(options.InstallerPath))
                {
                    switch (options.InstallerPath.ToLower())
                    {
                        case "default":
                            var dir = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                            defaultLocationFolder = dir.Parent.Parent.Parent.FullName;
                            defaultLocationFolder = defaultLocationFolder + "\\Default\\AppData\\Local";
                            InstallLocation = defaultLocationFolder;
                            break;
                        case "local":
                            localFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                            InstallLocation = localFolder;
                            break;
                        default:
                            {
                                if (Directory.Exists(options.InstallerPath))
                                {
                                    InstallLocation = options.InstallerPath;
                                }
                                else
                                {
                                    Directory.CreateDirectory(options.InstallerPath);
                                    InstallLocation = options.InstallerPath;
                                }
                            }
                            break;
                    }
                }

                if (options.ShowHelp)
                {
                    var help = CommandLine.Text.HelpText.AutoBuild(options);
                    installerHelper.WriteToConsole(help);
                }
                SilentInstall = options.Silent;
                Enablevdi = options.Enablevdi;
                // Dictionary.Add throws on a duplicate key, so this must run only once per
                // instance.
                arguments.Add("userallowedtosetcachedelay", options.Userallowedtosetcachedelay.ToString());
                arguments.Add("enablevdi", options.Enablevdi.ToString());
                arguments.Add("cachedelay", "" + options.Cachedelay);
                arguments.Add("cachefilelocation", options.Cachefilelocation);
                arguments.Add("metadatalocaion", options.Metadatalocation);
                arguments.Add("userallowedtosetdriveletter", options.UserallowedtosetdriveLetter.ToString());
                arguments.Add("defaultdriveletter", options.DriveLetter);
                arguments.Add("userdataencrypt", options.UserDataEncrypt.ToString());
            }
            else
            {
                helper.WriteToConsole("One or more parms are inccorect");
            }
        }
    }
}
