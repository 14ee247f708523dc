/*
 * Returns the current Windows user's SID as a string by asking the process token for its TokenUser
 * information through advapi32. A first GetTokenInformation call without a buffer only reports the
 * size needed. A buffer of that size is then allocated, and the second call fills it with a
 * TOKEN_USER whose Sid pointer points inside that same buffer. ConvertSidToStringSid allocates the
 * text, which is copied into a managed string before it is freed.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Common
{
  public class WindowsSessionHelper
  {
    /// <summary>
    /// Values follow the Windows numbering, starting at one and then counting up in order, so
    /// inserting a member would shift every later value passed to the API.
    /// </summary>
    private enum TokenInformationClass
    {
      TokenUser = 1,
      TokenGroups,
      TokenPrivileges,
      TokenOwner,
      TokenPrimaryGroup,
      TokenDefaultDacl,
      TokenSource,
      TokenType,
      TokenImpersonationLevel,
      TokenStatistics,
      TokenRestrictedSids,
      TokenSessionId,
      TokenGroupsAndPrivileges,
      TokenSessionReference,
      TokenSandBoxInert,
      TokenAuditPolicy,
      TokenOrigin
    }

    /// <summary>
    /// Sequential layout lets Marshal.PtrToStructure read the native TOKEN_USER: one SID pointer
    /// followed by an int of attribute flags.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TOKEN_USER
    {
      public SID_AND_ATTRIBUTES User;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SID_AND_ATTRIBUTES
    {
      public IntPtr Sid;
      public int Attributes;
    }

    /// <summary>
    /// CharSet.Auto selects the Unicode entry point, which matches PtrToStringAuto reading the
    /// result.
    /// </summary>
    [DllImport("advapi32", CharSet = CharSet.Auto, SetLastError = true)]
    static extern bool ConvertSidToStringSid(IntPtr pSID, out IntPtr ptrSid);

    [DllImport("kernel32.dll")]
    private static extern IntPtr LocalFree(IntPtr hMem);


    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool GetTokenInformation(IntPtr TokenHandle,
      TokenInformationClass TokenInformationClass, IntPtr TokenInformation, int TokenInformationLength, out int ReturnLength);

    /// <summary>
    /// Get the current Windows login session token
    /// </summary>
    public static String GetSessionToken()
    {
      try
      {
        String token = null;
        WindowsIdentity identity = WindowsIdentity.GetCurrent();

        // With a zero length the first call fails on purpose and reports the needed size through
        // the out parameter; its false return is ignored.
        int tokenInfLength = 0;
        // first call gets lenght of tokenInformation
        GetTokenInformation(identity.Token, TokenInformationClass.TokenUser, IntPtr.Zero, tokenInfLength, out tokenInfLength);

        IntPtr tokenInformation = Marshal.AllocHGlobal(tokenInfLength);

        // If the second call fails, token stays null and the method returns null, not "NoId".
        if (GetTokenInformation(identity.Token, TokenInformationClass.TokenUser, tokenInformation, tokenInfLength, out tokenInfLength))
        {
          TOKEN_USER tokenUser = (TOKEN_USER)Marshal.PtrToStructure(tokenInformation, typeof(TOKEN_USER));
          IntPtr pstr = IntPtr.Zero;
          // If conversion fails, pstr stays zero, PtrToStringAuto returns null for it, and token
          // ends as null.
          ConvertSidToStringSid(tokenUser.User.Sid, out pstr);
          token = Marshal.PtrToStringAuto(pstr);
          // The text buffer belongs to ConvertSidToStringSid's allocation and is released here
          // only after the managed copy has been made.
          LocalFree(pstr);
        }

        // The buffer and the identity are released only on the normal path; an exception skips these lines.
        Marshal.FreeHGlobal(tokenInformation); // avoid memory leak
        identity.Dispose();

        return token;
      }
      catch (Exception)
      {
        // Any exception gives the fixed text "NoId" instead of null, so callers see two different
        // failure results.
        return "NoId";
      }
    }
  }
}
