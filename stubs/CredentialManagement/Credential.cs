// Stand-in for the CredentialManagement package (not served here) and the Windows credential
// store behind it: each credential is kept as a file per target under the user's application
// data, in the folder CredentialManagement. Written from WindowsCredentialManagerHelper's calls.
using System;
using System.IO;

namespace CredentialManagement
{
    public enum PersistanceType
    {
        Session = 1,
        LocalComputer = 2,
        Enterprise = 3
    }

    public class Credential
    {
        public Credential()
        {
        }

        public Credential(string username, string password, string target)
        {
            Username = username;
            Password = password;
            Target = target;
        }

        public string Target { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public PersistanceType PersistanceType { get; set; }

        private string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CredentialManagement",
            Uri.EscapeDataString(Target));

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, new[] { Username, Password });
        }

        /// <summary>
        /// Returns false when no credential is stored for the target.
        /// </summary>
        public bool Load()
        {
            if (!File.Exists(FilePath))
            {
                return false;
            }

            var lines = File.ReadAllLines(FilePath);
            Username = lines[0];
            Password = lines[1];
            return true;
        }

        public void Delete()
        {
            File.Delete(FilePath);
        }
    }
}
