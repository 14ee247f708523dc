/*
 * Writes and removes per-user autostart entries under the Windows Run key, records uninstall
 * values under a per-user uninstall key, and checks whether a key exists in the classes root. The
 * product name, loaded once from the skinning manager, is the default entry name. Every method
 * except the classes-root check logs exceptions and swallows them.
 */
using System;
using Foundation.Logging;
using Microsoft.Win32;

namespace Common
{
    public class RegistryHelper
    {
        private const string WindowsStartupKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string WindowsUninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\";
        private const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\IxrevexV2";
        private readonly ILog _log;
        private readonly SkinningLabels _skinningLabels;

        public RegistryHelper(SkinningManager skinningManager = null, ILog log = null)
        {
            // Without a skinning manager the labels stay null, so the default entry name is null.
            _skinningLabels = skinningManager?.LoadSkinningLabels();
            _log = log;
        }

        public void AddOrUpdateAutomaticallyStart(string startupExePath, string startupKey = null)
        {
            try
            {
                using (var rfRegKey = Registry.CurrentUser.OpenSubKey(WindowsStartupKey, true))
                {
                    if (rfRegKey == null)
                    {
                        _log?.LogError("AddAutomaticallyStart: Auto start Key, could not be collected");
                        return;
                    }

                    if (string.IsNullOrEmpty(startupKey))
                    {
                        // RegistryKey.SetValue treats a null name as the key's unnamed default
                        // value, so without labels the path is stored there.
                        rfRegKey.SetValue(_skinningLabels?.ProductName, startupExePath);
                    }
                    else
                    {
                        rfRegKey.SetValue(startupKey, startupExePath);
                    }

                    _log?.LogInfo("Automatically start added.");
                }
            }
            catch (Exception e)
            {
                _log?.LogException(e, "Auto start registration failed.");
            }
        }

        public void RemoveAutomaticallyStart(string startupKey = null)
        {
            try
            {
                using (var rfRegKey = Registry.CurrentUser.OpenSubKey(WindowsStartupKey, true))
                {
                    if (rfRegKey == null)
                    {
                        _log?.LogError("RemoveAutomaticallyStart: Auto start key, could not be collected");
                        return;
                    }

                    // Whitespace-only keys fall back to the product name here, while
                    // AddOrUpdateAutomaticallyStart falls back only on null or empty keys.
                    if (string.IsNullOrWhiteSpace(startupKey))
                    {
                        // The value is checked first because DeleteValue throws when the named
                        // value does not exist.
                        if (rfRegKey.GetValue(_skinningLabels?.ProductName) == null)
                        {
                            return;
                        }

                        rfRegKey.DeleteValue(_skinningLabels?.ProductName);
                    }
                    else
                    {
                        if (rfRegKey.GetValue(startupKey) == null)
                        {
                            return;
                        }

                        rfRegKey.DeleteValue(startupKey);
                    }

                    _log?.LogInfo("Automatically start removed");
                }
            }
            catch (Exception e)
            {
                _log?.LogException(e, "Auto start removal failed.");
            }
        }

        public bool KeyExistsInClassesRoot(string key)
        {
            // Opens the key read-only; exceptions such as access errors reach the caller.
            using (var classesRootKey = Registry.ClassesRoot.OpenSubKey(key))
            {
                return classesRootKey != null;
            }
        }

        public void RegisterUninstallInfo(string name, object value)
        {
            try
            {
                using (var registry = Registry.CurrentUser.CreateSubKey(UninstallKey))
                {
                    // SetValue picks the registry type from the object: an int is stored as a
                    // DWORD and a string as a string value. CreateSubKey creates the key when it
                    // is missing.
                    registry?.SetValue(name, value);
                }
            }
            catch (Exception e)
            {
                _log?.LogException(e, "Uninstall info registration failed.");
            }
        }
    }
}
