/*
 * Wraps the CredentialManagement library to save, read and delete one Windows Credential Manager
 * entry per target key, with a fixed default key.
 */
using CredentialManagement;

namespace Common
{
  public class WindowsCredentialManagerHelper
  {
    const string DefaultKey = "IxreVex";

    public void SaveCredentials(string userName, string password, string key = DefaultKey)
    {
      // Enterprise persistence lets the entry roam with the user's profile; saving to an existing
      // target replaces it.
      var cred = new Credential(userName, password, key) { PersistanceType = PersistanceType.Enterprise };

      cred.Save();
    }

    public CredentialsDto GetCredentials(string key = DefaultKey)
    {
      Credential cred = new Credential { Target = key };
        
      // When Load returns false, for example because the target is missing, the result is null.
      if (cred.Load())
        return new CredentialsDto{ UserName = cred.Username, Password = cred.Password};
        
      return null;
    }

    public void DeleteCredentials(string key = DefaultKey)
    {
      Credential cred = new Credential { Target = key };
      cred.Delete();
    }
  }
}
