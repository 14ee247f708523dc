/*
 * Builds the program's settings by layering sources: built-in defaults, then the machine registry
 * hive, then the user hive, then a key=value text file. Each later source overrides values set
 * earlier. The VDI settings gathered along the way are kept only when VDI is enabled at the end,
 * and their two paths then get environment variables expanded; otherwise the object reports
 * default VDI settings. MSI deployment is detected by a deployment.info file in the application's
 * base directory.
 */
using System;
using System.Text.RegularExpressions;
using Foundation.OS;

namespace Common
{
    public class ProgramConfiguration
    {
        /// <summary>
        /// Matches a {NAME} placeholder and captures the text between the braces.
        /// </summary>
        private const string CustomPlaceHolderRegExp = @"\{([^}]*)\}";
        /// <summary>
        /// Null marks a non-VDI configuration; only the three-argument constructor sets it.
        /// </summary>
        private readonly VdiConfiguration? m_vdiconfiguration;
        
        public ProgramConfiguration(int cacheDelay, bool isMsiDeployment)
        {
            CacheDeleay = cacheDelay;
            m_vdiconfiguration = null;
            IsMsiDeployment = isMsiDeployment;
        }

        public bool IsVdiClient => m_vdiconfiguration != null;

        public bool IsMsiDeployment { get; }

        public ProgramConfiguration(int cacheDelay, bool isMsiDeployment, VdiConfiguration vdiConfiguration)
        {
            CacheDeleay = cacheDelay;
            m_vdiconfiguration = vdiConfiguration;
            IsMsiDeployment = isMsiDeployment;
        }

        public int CacheDeleay { get; }

        public VdiConfiguration VdiConfiguration => m_vdiconfiguration ?? Common.VdiConfiguration.Defaults;

        public static ProgramConfiguration ReadConfiguration(string filePath)
        {
            return ReadConfiguration(filePath, Factory.Instance.GetRegistry(), Factory.Instance.FileSystemHelper);
        }

        /// <summary>
        /// Works on a ref so that a struct field can be rewritten in place. Unknown variables are
        /// left as typed, so "%NOPE%\x" stays the same, and any exception leaves the value
        /// unchanged.
        /// </summary>
        private static void SafeReplaceEnvironmentVariables(ref string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            try
            {
                value = Environment.ExpandEnvironmentVariables(value);
            }
            catch (Exception)
            {
                // Failed to evaluate the path, we are then just using the path as is.
            }
        }

        public static ProgramConfiguration ReadConfiguration(string filePath, IRegistry registry,
            IFileSystemHelper fsHelper)
        {
            bool isVdiClient = false;
            int cacheDelay = 60;
            bool isMsiDeployment = fsHelper.FileExists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "deployment.info"));
            var vdiConfiguration = VdiConfiguration.Defaults;

            // Order matters: machine values are read first, so user values and then file values
            // override them. For example, machine CacheDelay 30 and a file line CacheDelay=90 end
            // as 90.
            using (var machineKey = registry.OpenMachineHive(false))
            {
                ReadRegistryValues(machineKey, ref isVdiClient, ref cacheDelay, ref vdiConfiguration);
            }

            using (var userKey = registry.OpenUserHive(false))
            {
                ReadRegistryValues(userKey, ref isVdiClient, ref cacheDelay, ref vdiConfiguration);
            }

            ReadConfigFileValues(filePath, fsHelper, ref isVdiClient, ref cacheDelay, ref vdiConfiguration);
            // VDI is judged after all sources, so a file line EnableVDI=false discards the VDI
            // values found in the registry.
            if (isVdiClient)
            {
                // These calls pass fields of the local struct by ref, so the expanded paths land
                // in the copy handed to the constructor.
                SafeReplaceEnvironmentVariables(ref vdiConfiguration.UserConfigDrive);
                SafeReplaceEnvironmentVariables(ref vdiConfiguration.CacheFileLocation);

                return new ProgramConfiguration(cacheDelay, isMsiDeployment, vdiConfiguration);
            }
            else
            {
                return new ProgramConfiguration(cacheDelay, isMsiDeployment);
            }
        }

        /// <summary>
        /// Turns access and I/O errors into null, which callers treat like a missing value; other
        /// exceptions propagate.
        /// </summary>
        private static object SafeGetValue(IRegistryKey key, string name)
        {
            try
            {
                return key.GetValue(name);
            }
            catch (System.IO.IOException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            return null;
        }

        private static void UpdateBoolean(IRegistryKey key, string name, ref bool value)
        {
            var rawval = SafeGetValue(key, name);
            if (rawval == null)
            {
                return;
            }

            // Any present value whose string form is not "1" sets false: a DWORD 1 gives true,
            // while a DWORD 2 or the string "true" gives false.
            value = Convert.ToString(rawval) == "1";
        }

        private static void UpdateValue<T>(IRegistryKey key, string name, ref T value)
        {
            var rawval = SafeGetValue(key, name);
            // The stored value must already have type T, so a CacheDelay stored as the string "30"
            // is ignored and the earlier value is kept. A missing value comes back as null, which
            // also fails this check.
            if (!(rawval is T))
            {
                return;
            }

            value = (T) rawval;
        }

        /// <summary>
        /// These names serve both as registry value names and as config file keys, except for the
        /// metadata location, which the file reads under its own key.
        /// </summary>
        public const string CONFIG_KEY_PATH = @"SOFTWARE\RfClient\Config";
        public const string KEY_CACHE_DELAY = "CacheDelay";
        public const string KEY_ENABLE_VDI = "EnableVDI";
        public const string KEY_USER_ALLOWED_TO_SET_CACHE_DELAY = "UserAllowedToSetCacheDelay";
        public const string KEY_USER_ALLOWED_TO_SET_DRIVE_LETTER = "UserAllowedToSetDriveLetter";
        public const string KEY_USER_CONFIG_DRIVE = "UserConfigDrive";
        public const string KEY_ROAMING_METADATA_LOCATION = "RoamingMetadataLocation";
        public const string KEY_DEFAULT_DRIVE_LETTER = "DefaultDriveLetter";
        public const string KEY_CACHE_FILE_LOCATION = "CacheFileLocation";

        private static void ReadRegistryValues(IRegistryKey rootKey, ref bool isVdiClient, ref int cacheDelay,
            ref VdiConfiguration vdiconfig)
        {
            try
            {
                using (IRegistryKey key = rootKey.OpenSubKey(CONFIG_KEY_PATH, false))
                {
                    if (key == null)
                    {
                        return;
                    }

                    UpdateBoolean(key, KEY_ENABLE_VDI, ref isVdiClient);
                    UpdateValue(key, KEY_CACHE_DELAY, ref cacheDelay);
                    UpdateBoolean(key, KEY_USER_ALLOWED_TO_SET_CACHE_DELAY, ref vdiconfig.UserAllowedToSetCacheDelay);
                    UpdateBoolean(key, KEY_USER_ALLOWED_TO_SET_DRIVE_LETTER,
                        ref vdiconfig.UserAllowedToSetDriveLetter);

                    UpdateBoolean(key, KEY_ROAMING_METADATA_LOCATION, ref vdiconfig.RoamingMetadataLocation);
                    UpdateValue(key, KEY_DEFAULT_DRIVE_LETTER, ref vdiconfig.DefaultDriveLetter);
                    UpdateCustomPaths(ref vdiconfig, key);
                }
            }
            catch (System.Security.SecurityException)
            {
            }
        }

        /// <summary>
        /// Placeholder conversion runs on whatever path is current after the read, including a
        /// value from an earlier hive. An already converted path has no braces and passes through
        /// unchanged.
        /// </summary>
        private static void UpdateCustomPaths(ref VdiConfiguration vdiconfig, IRegistryKey configKey)
        {
            string rawCacheLocation = vdiconfig.CacheFileLocation;
            string rawDriveLocation = vdiconfig.UserConfigDrive;
            UpdateValue(configKey, KEY_CACHE_FILE_LOCATION, ref rawCacheLocation);
            UpdateValue(configKey, KEY_USER_CONFIG_DRIVE, ref rawDriveLocation);
            
            vdiconfig.CacheFileLocation = ReplaceCustomPlaceHolder(rawCacheLocation);
            vdiconfig.UserConfigDrive = ReplaceCustomPlaceHolder(rawDriveLocation);
        }

        private static string ReplaceCustomPlaceHolder(string rawPath)
        {
            try
            {
                // Only the first {NAME} is converted, though every copy of that exact text is
                // replaced: "{APPDATA}\Cache" becomes "%APPDATA%\Cache". With no match or a null
                // path the code throws, and the catch returns the input as it was.
                string fullPlaceholdValues = Regex.Match(rawPath, CustomPlaceHolderRegExp).Value;
                string placeHolder = fullPlaceholdValues.Substring(1, fullPlaceholdValues.Length - 2);
                string newStrPlaceHolder = $"%{placeHolder}%";
                return rawPath.Replace(fullPlaceholdValues, newStrPlaceHolder);
            }
            catch
            {
                return rawPath;
            }
        }

        private static void ReadConfigFileValues(string filePath, IFileSystemHelper fsHelper, ref bool isVdiClient,
            ref int cacheDelay,
            ref VdiConfiguration vdiconfig)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            if (!fsHelper.FileExists(filePath))
            {
                return;
            }


            var lines = fsHelper.ReadLines(filePath);
            // Lines starting with # and blank lines are skipped, and a line without = is ignored.
            // Keys are matched exactly, including case and spaces, so "CacheDelay = 30" matches
            // nothing.
            foreach (var l in lines)
            {
                if (l.StartsWith("#") || string.IsNullOrWhiteSpace(l))
                {
                    continue;
                }

                // Only the text between the first and second = is used, so
                // "CacheFileLocation=C:\a=b" stores "C:\a". Paths from the file are stored
                // verbatim and never get {NAME} conversion, only the later %VAR% expansion.
                string[] s = l.Split('=');
                if (s.Length < 2)
                {
                    continue;
                }

                string key = s[0];
                switch (key)
                {
                    case KEY_ENABLE_VDI:
                        // Booleans in the file are true only for the exact lowercase word true.
                        isVdiClient = s[1] == "true";
                        break;
                    case KEY_CACHE_DELAY:
                        if (!int.TryParse(s[1], out int parsedDelay))
                        {
                            // An unparsable delay keeps the earlier value; continue here moves on
                            // to the next line.
                            continue;
                        }

                        cacheDelay = parsedDelay;

                        break;
                    case KEY_USER_ALLOWED_TO_SET_CACHE_DELAY:
                        vdiconfig.UserAllowedToSetCacheDelay = s[1] == "true";
                        break;
                    case KEY_USER_ALLOWED_TO_SET_DRIVE_LETTER:
                        vdiconfig.UserAllowedToSetDriveLetter = s[1] == "true";
                        break;
                    case KEY_USER_CONFIG_DRIVE:
                        vdiconfig.UserConfigDrive = s[1];
                        break;
                    case "MetaDataLocaion":
                        vdiconfig.RoamingMetadataLocation = string.Equals(s[1], "Roaming", StringComparison.OrdinalIgnoreCase);
                        break;
                    case KEY_DEFAULT_DRIVE_LETTER:
                        vdiconfig.DefaultDriveLetter = s[1];
                        break;
                    case KEY_CACHE_FILE_LOCATION:
                        vdiconfig.CacheFileLocation = s[1];
                        break;
                }
            }
        }

        /// <summary>
        /// Fallback instance with cache delay 60, MSI deployment set and no VDI settings.
        /// </summary>
        public static ProgramConfiguration DefaultConfiguration { get; } = new ProgramConfiguration(60, true);
    }
}
