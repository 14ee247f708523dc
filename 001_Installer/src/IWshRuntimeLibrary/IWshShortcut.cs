/*
 * Declares the members of the shell shortcut object that managed code calls through COM: reading
 * the shortcut's full path, reading and writing its description, icon location and target path,
 * and saving it. Each accessor has no managed body, so every get, set or Save call becomes a COM
 * dispatch call on the object the reference was cast from.
 */
namespace IWshRuntimeLibrary{using System;
    
    
    /// <summary>
    /// COM interface for a Windows Script Host shortcut; only the members declared here can be
    /// called through it. It is bound through IDispatch, so each call goes by its dispatch id.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [System.Reflection.DefaultMemberAttribute("FullName")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWshShortcut {
        
        /// <summary>
        /// Dispatch id 0 is the COM default member and matches the DefaultMember attribute on the
        /// interface. FullName has only a getter, so the path cannot be set through this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string FullName {
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The dispatch ids must equal the ones the COM object uses. The gaps between 1001, 1003
        /// and 1005 are members left out, so renumbering any id would call a different member.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1001)]
        string Description {
            [System.Runtime.InteropServices.DispIdAttribute(1001)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter passes the .NET string in as a BSTR, and the getter returns a BSTR that
            // is marshalled back to a string.
            [System.Runtime.InteropServices.DispIdAttribute(1001)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(1003)]
        string IconLocation {
            [System.Runtime.InteropServices.DispIdAttribute(1003)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1003)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// TargetPath is the file the shortcut opens. Like the other values set here, it reaches
        /// the file on disk only after Save.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1005)]
        string TargetPath {
            [System.Runtime.InteropServices.DispIdAttribute(1005)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1005)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Save writes the values set so far to the shortcut file at FullName.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2001)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Save();
    }
}
