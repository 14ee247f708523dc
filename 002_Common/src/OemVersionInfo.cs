/*
 * Pairs the application version with an OEM version; the constructor sets both, and both stay
 * writable.
 */
namespace Common
{
    public class OemVersionInfo
    {
        public OemVersionInfo(string applicationVersion, string oemVersion)
        {
            ApplicationVersion = applicationVersion;
            OemVersion = oemVersion;
        }

        public string ApplicationVersion { get; set; }

        public string OemVersion { get; set; }
    }
}
