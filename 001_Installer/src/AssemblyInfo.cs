using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;

    #region [Assembly Metadata]
        [assembly: AssemblyCompany(Metadata.COMPANY)]
        [assembly: AssemblyConfiguration(Metadata.ASSEMBLY_INFO_VERSION)]
        [assembly: AssemblyCopyright(Metadata.COPYRIGHT_NOTICE)]
        [assembly: AssemblyCulture("")]
        [assembly: AssemblyDescription(Metadata.DESCRIPTION)]
        [assembly: AssemblyFileVersion(Metadata.FILE_VERSION)]
        [assembly: AssemblyInformationalVersion(Metadata.ASSEMBLY_INFO_VERSION)]
        [assembly: AssemblyProduct(Metadata.PRODUCT)]
        [assembly: AssemblyTitle(Metadata.TITLE)]
        [assembly: AssemblyTrademark("")]
        [assembly: AssemblyVersion(Metadata.ASSEMBLY_VERSION)]
        [assembly: ComVisible(false)]
        [assembly: AllowPartiallyTrustedCallers()]
        [assembly: CLSCompliant(true)]
    #endregion

/// <summary>
    /// Metadata contains common version information for the application's assembly
    /// </summary>
    /// <remarks>
    /// The <see cref="Metadata"/> class contains version information for the application's assembly and
    /// can also be used by other parts of the application (e.g. loggers and exception handlers)
    /// </remarks>
    static class Metadata
    {
        #region [CONSTANT FIELDS (Product-related Metadata)]
            /// <summary>
            /// The <c>COMPANY</c> constant associated with the <see cref="Metadata"/> class contains metadata related to the company with which the application is associated.
            /// </summary>
            public const string COMPANY = "alvitia hugbúnaður ehf.";

            /// <summary>
            /// The <c>PRODUCT</c> constant associated with the <see cref="Metadata"/> class contains metadata related to the product with which the application is associated.
            /// </summary>
            public const string PRODUCT = "bridaBex";

            /// <summary>
            /// The <c>DESCRIPTION</c> constant associated with the <see cref="Metadata"/> class contains metadata that may appear in an assembly's model-of-display, or as a description of the file's corresponding version number information.
            /// </summary>
            public const string DESCRIPTION =
            "bridaBex"
            ;

            /// <summary>
            /// The <c>TITLE</c> constant associated with the <see cref="Metadata"/> class contains metadata that may appear in an assembly's model-of-display, or as a description of the file's corresponding version number information.
            /// </summary>
            public const string TITLE =
            "bridaBex"
            ;

            /// <summary>
            /// The <c>COPYRIGHT_NOTICE</c> constant associated with the <see cref="Metadata"/> class contains metadata that may be used to describe the file's copyright notice.
            /// </summary>
            public const string COPYRIGHT_NOTICE = "Copyright © IxreVex A/S 2020";

            /// <summary>
            /// The <c>FILE_VERSION</c> constant associated with the <see cref="Metadata"/> class contains metadata that may be used to describe the file version (used by Windows Installer), which is typically a string encoding of four integers delimited by dots (.)
            /// </summary>
            public const string FILE_VERSION = "2.3.61.0";

            /// <summary>
            /// The <c>ASSEMBLY_VERSION</c> constant associated with the <see cref="Metadata"/> class contains metadata that may be used to describe the file version (used by Windows Installer), which is typically a string encoding of four integers delimited by dots (.)
            /// </summary>
            public const string ASSEMBLY_VERSION = "2.3.61.0";

            /// <summary>
            /// The <c>ASSEMBLY_INFO_VERSION</c> constant associated with the <see cref="Metadata"/> class contains metadata that may be used to describe the full version of the product, which is typically a string encoding of four integers delimited by dots (.) that indicate a major (first integer), minor (second integer), and build (third integer) version, with the fourth integer denoting the branch (or clone) of the product.
            /// </summary>
            public const string ASSEMBLY_INFO_VERSION = "2.3.61.0 Custom";
        #endregion

        #region [CONSTANT FIELDS (Assembly-related Metadata)]
            /// <summary>
            /// The <c>ASSEMBLY_DESCRIPTION</c> constant associated with the <see cref="Metadata"/> class contains metadata that may appear in an assembly's model-of-display, or as a description of the file's corresponding version number information.
            /// </summary>
            public const string ASSEMBLY_DESCRIPTION = "bridaBex (Custom)";
        #endregion

        #region [CONSTANT FIELDS (Build-related Metadata)]
            /// <summary>
            /// The <c>BUILD_YEAR</c> constant associated with the <see cref="Metadata"/> class contains metadata that may be used to describe the target year in which an acceptable build of the application is considered suitable for release; this value is also used in determining if an application has expired.
            /// </summary>
            public const string BUILD_YEAR = "2020";
        #endregion

        #region [CONSTANT FIELDS (Version-related Metadata)]
                        /// <summary>
                        /// The <c>PRODUCT_VERSION_MAJOR</c> constant associated with the <see cref="Metadata"/> class contains metadata that describes the major product version.
                        /// </summary>
                        public const string PRODUCT_VERSION_MAJOR = "2";

                        /// <summary>
                        /// The <c>PRODUCT_VERSION_MINOR</c> constant associated with the <see cref="Metadata"/> class contains metadata that describes the minor product version.
                        /// </summary>
                        public const string PRODUCT_VERSION_MINOR = "3";

                        /// <summary>
                        /// The <c>PRODUCT_VERSION_BUILD</c> constant associated with the <see cref="Metadata"/> class contains metadata that describes the product build version.
                        /// </summary>
                        public const string PRODUCT_VERSION_BUILD = "61";

                        /// <summary>
                        /// The <c>PRODUCT_VERSION_REVISION</c> constant associated with the <see cref="Metadata"/> class contains metadata that describes the product revision.
                        /// </summary>
                        public const string PRODUCT_VERSION_REVISION = "0";

                        /// <summary>
                        /// The <c>VERSION_MAJOR</c> constant associated with the <see cref="Metadata"/> class contains the major version number for the application.
                        /// </summary>
                        public const int VERSION_MAJOR = 2;

                        /// <summary>
                        /// The <c>VERSION_MINOR</c> constant associated with the <see cref="Metadata"/> class contains the minor version number for the application.
                        /// </summary>
                        public const int VERSION_MINOR = 3;

                        /// <summary>
                        /// The <c>VERSION_BUILD</c> constant associated with the <see cref="Metadata"/> class contains the build version number for the application.
                        /// </summary>
                        public const int VERSION_BUILD = 61;

                        /// <summary>
                        /// The <c>VERSION_REVISION</c> constant associated with the <see cref="Metadata"/> class contains the revision number for the application.
                        /// </summary>
                        public const int VERSION_REVISION = 0;

                        /// <summary>
                        /// The <c>BUILD_INFO</c> constant associated with the <see cref="Metadata"/> class contains the build information for the application.
                        /// </summary>
                        public const string BUILD_INFO = "Custom";
        #endregion
    };

    #region [Enumerations]
namespace Installer {
    /// <summary>
    /// The <c>ClientType</c> enumeration contains metadata that describe types of clients that can be installed be the system.
    /// </summary>
    public enum ClientType {
        #region [Values]
        /// <summary>
        /// The <see cref="ClientGateway"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkFileCache (IIS), a Windows-based client that is associated with a server/client network configuration capable of hosting (and providing based upon authentication) data to client devices that are employed by end users.
        /// </summary>
        ClientGateway,
        /// <summary>
        /// The <see cref="Xchange"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkHost (IIS), a Windows-based client associated with a server/client network configuration capable of handling database, login/security information for client devices that are employed by end users.
        /// </summary>
        Xchange,
        /// <summary>
        /// The <see cref="PcClient"/> constant associated with the <see cref="ClientType"/> enumeration describes a bridaBex, a Windows client device employed by end users.
        /// </summary>
        PcClient,
        /// <summary>
        /// The <see cref="Vshare"/> constant associated with the <see cref="ClientType"/> enumeration describes a bridaBex Server, a Linux service.
        /// </summary>
        Vshare,
        /// <summary>
        /// The <see cref="Filecache"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkFileCache, a Linux service.
        /// </summary>
        Filecache,
        /// <summary>
        /// The <see cref="ArchiveIndex"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkArchiveIndex, a caching server.
        /// </summary>
        ArchiveIndex,
        /// <summary>
        /// The <see cref="FileServer"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkFileServer, a Windows service that is capable of providing data to client devices (such as bridaBex).
        /// </summary>
        FileServer,
        /// <summary>
        /// The <see cref="ArchiveServer"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkArchiveServer, a Windows service that is capable of serving archive data to authenticated client devices.
        /// </summary>
        ArchiveServer,
        /// <summary>
        /// The <see cref="DomainMaster"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkDomain, a (native) database management tool that is employed for user and organization management.
        /// </summary>
        DomainMaster,
        /// <summary>
        /// The <see cref="Browser"/> constant associated with the <see cref="ClientType"/> enumeration describes a bridaBex Admin page, a mobile device-based document management client device employed by end users.
        /// </summary>
        Browser,
        /// <summary>
        /// The <see cref="EmailServer"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkEmail, a Windows application which can configure Exchange/mail TCP/IP based networks and SMTP delivery to email recipients in said network configuration.
        /// </summary>
        EmailServer,
        /// <summary>
        /// The <see cref="ResellerConfigurator"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkConfigurator, a (native) database management tool that is employed for reseller management.
        /// </summary>
        ResellerConfigurator,
        /// <summary>
        /// The <see cref="CompanyConfigurator"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkConfigurator, a (native) database management tool capable of retrieving database login information for cloud applications.
        /// </summary>
        CompanyConfigurator,
        /// <summary>
        /// The <see cref="CompanyApi"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkConfigurator API, IIS-based API for dkConfigurator services.
        /// </summary>
        CompanyApi,
        /// <summary>
        /// The <see cref="ResellerApi"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkConfigurator API, IIS-based API for dkConfigurator services.
        /// </summary>
        ResellerApi,
        /// <summary>
        /// The <see cref="Overview"/> constant associated with the <see cref="ClientType"/> enumeration describes a dkOverview, evaluative utility for Users.
        /// </summary>
        Overview,
        /// <summary>
        /// The <see cref="Unknown"/> constant associated with the <see cref="ClientType"/> enumeration describes an element that cannot be described -- a deviation from enumerative convention is used to prevent issues arising Windows WMI and other platforms.
        /// </summary>
        Unknown
        #endregion
    };

    /// <summary>
    /// The <c>InstallationView</c> enumeration contains metadata that describes installation views that can appear during the deployment of the software. 
    /// </summary>
    public enum InstallationView {
        #region [Values]
        /// <summary>
        /// The <see cref="AlreadyInstalled"/> constant associated with the <see cref="InstallationView"/> enumeration describes the view that the user will be presented with if there is an already existing version of the software on a client device.
        /// </summary>
        AlreadyInstalled,
        /// <summary>
        /// The <see cref="Installation"/> constant associated with the <see cref="InstallationView"/> enumeration describes the view that the user will be presented with when there is no existing version of the software on a client device.
        /// </summary>
        Installation,
        /// <summary>
        /// The <see cref="Welcome"/> constant associated with the <see cref="InstallationView"/> enumeration describes the welcome/foyer/nexus/home point view that the user will be presented with prior to any deployment prompt.
        /// </summary>
        Welcome,
        /// <summary>
        /// The <see cref="InstallationDone"/> constant associated with the <see cref="InstallationView"/> enumeration describes the view that the user will be presented with once deployment of the software has been completed.
        /// </summary>
        InstallationDone
        #endregion
    }

    /// <summary>
    /// The <see cref="VersionType"/> enumeration contains metadata that describes version urgency.
    /// </summary>
    public enum VersionType {
        #region [Values]
        /// <summary>
        /// The <see cref="CriticalUpdate"/> constant associated with the <see cref="VersionType"/> enumeration describes a critical patch in software code.
        /// </summary>
        CriticalUpdate,
        /// <summary>
        /// The <see cref="NormalUpdate"/> constant associated with the <see cref="VersionType"/> enumeration describes everyday patches in software code.
        /// </summary>
        NormalUpdate,
        /// <summary>
        /// The <see cref="MajorUpdate"/> constant associated with the <see cref="VersionType"/> enumeration describes a significant update in software code.
        /// </summary>
        MajorUpdate
        #endregion
    }

    /// <summary>
    /// The <see cref="VersionInfoStatus"/> enumeration contains metadata that describes types of version information.
    /// </summary>
    public enum VersionInfoStatus {
            #region [Values]
                /// <summary>
                /// The <see cref="Default"/> constant associated with the <see cref="VersionInfoStatus"/> enumeration describes the current version of the software.
                /// </summary>
                Default = 2, //the correct version to use
                /// <summary>
                /// The <see cref="Deprecated"/> constant associated with the <see cref="VersionInfoStatus"/> enumeration describes deprecated aspects of the software.
                /// </summary>
                Deprecated = 1, //a not any more supported version
                /// <summary>
                /// The <see cref="Active"/> constant associated with the <see cref="VersionInfoStatus"/> enumeration describes aspects of the software that are still in use.
                /// </summary>
                Active = 0 //a still supported version
            #endregion
    }
}
    #endregion
