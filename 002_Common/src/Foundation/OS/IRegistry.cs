using System;
using Microsoft.Win32;

namespace Foundation.OS
{
    public interface IRegistry
    {
        IRegistryKey OpenMachineHive(bool writable);
        IRegistryKey OpenUserHive(bool writable);
    }

    public interface IRegistryKey : IDisposable
    {
        IRegistryKey OpenSubKey(string name, bool writable);
        object GetValue(string name);
    }

    /// <summary>
    /// The Windows registry through Microsoft.Win32; a hive is always opened as it is, so writable
    /// applies to its sub keys only.
    /// </summary>
    public class WindowsRegistry : IRegistry
    {
        public IRegistryKey OpenMachineHive(bool writable)
        {
            return new WindowsRegistryKey(RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default));
        }

        public IRegistryKey OpenUserHive(bool writable)
        {
            return new WindowsRegistryKey(RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default));
        }
    }

    public class WindowsRegistryKey : IRegistryKey
    {
        private readonly RegistryKey _key;

        public WindowsRegistryKey(RegistryKey key)
        {
            _key = key;
        }

        /// <summary>
        /// Returns null when the sub key does not exist.
        /// </summary>
        public IRegistryKey OpenSubKey(string name, bool writable)
        {
            var subKey = _key.OpenSubKey(name, writable);
            return subKey == null ? null : new WindowsRegistryKey(subKey);
        }

        public object GetValue(string name)
        {
            return _key.GetValue(name);
        }

        public void Dispose()
        {
            _key.Dispose();
        }
    }
}
