/*
 * Pairs a language identifier string with a display name.
 */
namespace Installer.InstallerClasses {
    public class LanguageId {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
