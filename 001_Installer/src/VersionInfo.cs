/*
 * A plain record of settable properties describing one release: its version, type, client,
 * changelog link and status.
 */
using System;

namespace Installer
{
    public class VersionInfo
    {
        public string Name { get; set; }
        public string VersionNumber { get; set; }
        public VersionType Type { get; set; }
        public string UrlChangelog { get; set; }
        public ClientType ClientType { get; set; }
        public string BetaNumber { get; set; }
        public string Batch { get; set; }
        public VersionInfoStatus Status { get; set; }
    }
}
