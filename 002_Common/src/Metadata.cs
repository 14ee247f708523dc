using System;

/// <summary>
/// Internal, so visible only inside this assembly; being const, each value is copied into the using
/// code at compile time, so a change takes effect only where that code is rebuilt.
/// </summary>
internal static class Metadata
{
    public const string COMPANY = "IxreVex A/S";
    public const string PRODUCT = "Ixrevex";
    public const string DESCRIPTION = "";
    public const string TITLE = "Ixrevex";
    public const string COPYRIGHT_NOTICE = "Copyright © IxreVex A/S 2020";
    public const string FILE_VERSION = "2.3.61.0";
    public const string ASSEMBLY_VERSION = "2.3.61.0";
    public const string ASSEMBLY_INFO_VERSION = "2.3.61.0 Custom";
    public const string ASSEMBLY_DESCRIPTION = " (Custom)";
    public const string BUILD_YEAR = "2020";
    /// <summary>
    /// The string version parts and the Int32 parts below must be kept in step by hand; neither is
    /// derived from the other.
    /// </summary>
    public const string PRODUCT_VERSION_MAJOR = "2";
    public const string PRODUCT_VERSION_MINOR = "3";
    public const string PRODUCT_VERSION_BUILD = "61";
    public const string PRODUCT_VERSION_REVISION = "0";
    public const Int32 VERSION_MAJOR = 2;
    public const Int32 VERSION_MINOR = 3;
    public const Int32 VERSION_BUILD = 61;
    public const Int32 VERSION_REVISION = 0;
    public const string BUILD_INFO = "Custom";
}
