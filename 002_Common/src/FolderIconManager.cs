/*
 * Sets or clears a folder's custom icon through the shell's SHGetSetFolderCustomSettings call,
 * filling only the icon fields of the marshalled settings struct. Both methods log any exception
 * instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using Foundation.Logging;

namespace Common
{
    public class FolderIconManager
    {
        [DllImport("Shell32.dll", CharSet = CharSet.Auto)]
        private static extern uint SHGetSetFolderCustomSettings(
            ref LPSHFOLDERCUSTOMSETTINGS pfcs, string pszPath, uint dwReadWrite);

        /// <summary>
        /// Field order and types must match the native settings struct exactly, because it is
        /// marshalled sequentially. The readonly fields stay zero or null and are sent that way.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct LPSHFOLDERCUSTOMSETTINGS
        {
            public uint dwSize;
            public uint dwMask;
            public readonly IntPtr pvid;
            public readonly string pszWebViewTemplate;
            public readonly uint cchWebViewTemplate;
            public readonly string pszWebViewTemplateVersion;
            public readonly string pszInfoTip;
            public readonly uint cchInfoTip;
            public readonly IntPtr pclsid;
            public readonly uint dwFlags;
            public string pszIconFile;
            public readonly uint cchIconFile;
            public int iIconIndex;
            public readonly string pszLogo;
            public readonly uint cchLogo;
        }

        private readonly ILog _log;

        public FolderIconManager(ILog log = null)
        {
            _log = log;
        }

        public void SetFolderIcon(string icoFile, string FolderPath, int index)
        {
            try
            {
                var folderSettings = new LPSHFOLDERCUSTOMSETTINGS();
                // dwSize must hold the marshalled size of the struct for the native call to accept
                // it.
                folderSettings.dwSize = (uint)Marshal.SizeOf(folderSettings);
                folderSettings.dwMask = 0x00000010; // FOLDERCUSTOMSETTINGS.FCSM_ICONFILE;
                folderSettings.pszIconFile = icoFile;
                // index selects which icon inside icoFile is used, for files that hold several
                // icons.
                folderSettings.iIconIndex = index;
                SHGetSetFolderCustomSettings(ref folderSettings, FolderPath,
                    0x00000002);
            }
            catch (Exception e)
            {
                _log?.LogException(e);
            }
        }

        public void DeleteFolderIcon(string FolderPath)
        {
            try
            {
                // desktop.ini is deleted first when present; a missing file is not an error.
                if (System.IO.File.Exists(FolderPath + "\\" + "desktop.ini"))
                {
                    System.IO.File.Delete(FolderPath + "\\" + "desktop.ini");
                }

                // The same write as in SetFolderIcon follows, with the icon mask set but no icon
                // file or index given.
                var folderSettings = new LPSHFOLDERCUSTOMSETTINGS();
                folderSettings.dwSize = (uint)Marshal.SizeOf(folderSettings);
                folderSettings.dwMask = 0x00000010; // FOLDERCUSTOMSETTINGS.FCSM_ICONFILE;
                SHGetSetFolderCustomSettings(ref folderSettings, FolderPath,
                    0x00000002);
            }
            catch (Exception e)
            {
                _log?.LogException(e);
            }
        }
    }
}
