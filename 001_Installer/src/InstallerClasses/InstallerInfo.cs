namespace Installer.InstallerClasses {
    /// <summary>
    /// Product settings used to brand the installer and name its install and update folders.
    /// </summary>
    public class InstallerInfo {
        /// <summary>
        /// Sets the title in the installer info bar
        /// </summary>

        public string CompanyName { get;  set; }

        public string Color { get; set; }

        /// <summary>
        /// sets Xchnage secret encode this before insert
        /// </summary>
        public string PrimaryDomain { get; set; }
        /// <summary>
        /// ex <c>bridaBex</c> the name the user will se during install
        /// </summary>
        public string ProductName { get; set; }

        public string TrimeName { get; set; }
        /// <summary>
        /// Url to the site where clients can get more info (During install)
        /// </summary>
        public string AboutUrl { get; set; }
        /// <summary>
        /// ex <c>bridaBex</c> sets the folder name for install.
        /// <c>bridaBex
        /// </c>
        /// </summary>
        public string OutFile { get; set; }
        /// <summary>
        /// ex <c>bridaBex</c> sets the foldername for Update
        /// </summary>
        public string UpdateName { get; set; }

        /// <summary>
        /// OAuthTenant is only meaningful when this flag is true.
        /// </summary>
        public bool OAuthIsEnabled { get; set; }

        public string OAuthTenant { get; set; }
    }
}
