using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// The Windows Script Host shell ("WScript.Shell"), bound through IDispatch; only CreateShortcut
    /// is declared.
    /// </summary>
    [ComImport]
    [Guid("F935DC21-1CF0-11D0-ADB9-00C04FD58A0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [CoClass(typeof(WshShellClass))]
    public interface WshShell
    {
        /// <summary>
        /// Returns an IWshShortcut for the .lnk path; the file is written by its Save.
        /// </summary>
        [DispId(1002)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateShortcut([In, MarshalAs(UnmanagedType.BStr)] string PathLink);
    }

    [ComImport]
    [Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class WshShellClass
    {
    }
}
