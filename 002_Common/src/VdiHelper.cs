/*
 * Gives the client a persistent identifier, kept as JSON in a config file under the user's roaming
 * or local application data folder as the VDI configuration chooses. Each read of VdiGuid calls
 * EnsureVdiGuidExists, which loads the file. When the file is absent or unreadable, or holds an
 * empty id, it creates a new prefixed GUID, tries to save it, and stores the result in _vdiGuid.
 * Load and save failures are only logged, so the property still returns an id; while saving keeps
 * failing, each read produces a new one.
 */
using System;
using System.IO;
using Foundation.Logging;
using Newtonsoft.Json;

namespace Common
{
    public class VdiHelper
    {
        #region Members

        /// <summary>
        /// May be null; every use goes through ?., so logging is optional.
        /// </summary>
        private readonly ILog _log;

        private readonly ProgramConfiguration _programConfiguration;

        /// <summary>
        /// Replaced on every EnsureVdiGuidExists call, which VdiGuid makes on each read, so the
        /// file is read again each time.
        /// </summary>
        private string _vdiGuid;

        #endregion

        #region Constructors

        public VdiHelper(ProgramConfiguration programConfiguration, ILog log = null)
        {
            _programConfiguration = programConfiguration;
            _log = log;
        }

        #endregion

        #region Properties

        public string VdiGuid
        {
            get
            {
                EnsureVdiGuidExists();
                return _vdiGuid;
            }
        }

        #endregion

        #region Methods

        public void EnsureVdiGuidExists()
        {
            ClientVdiUserId clientVdiUserId = LoadVdiGuid();
            if (clientVdiUserId == null || string.IsNullOrEmpty(clientVdiUserId.UserGuid))
            {
                // The new id is a fixed prefix, a hyphen and a fresh GUID in its default
                // hyphenated form.
                clientVdiUserId = new ClientVdiUserId($"Ixrevex-{Guid.NewGuid()}");
                SaveVdiGuid(clientVdiUserId);
            }

            _vdiGuid = clientVdiUserId.UserGuid;
        }

        /// <summary>
        /// Returns null when the folder path is empty, the file is missing, reading or JSON parsing
        /// throws, or the file holds a JSON null.
        /// </summary>
        private ClientVdiUserId LoadVdiGuid()
        {
            ClientVdiUserId vdiUserId = null;
            try
            {
                string environmentPath = GetVdiEnvironmentPath();

                if (!string.IsNullOrEmpty(environmentPath))
                {
                    string fullPath = Path.Combine(environmentPath, "RfUserData", "ClientVdiGuidConfig.cfg");
                    if (File.Exists(fullPath))
                    {
                        vdiUserId = JsonConvert.DeserializeObject<ClientVdiUserId>(File.ReadAllText(fullPath));
                    }
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }

            return vdiUserId;
        }

        private void LogException(Exception e)
        {
            _log?.LogException(e, "SSV101 Can't load VdiGuid");
        }

        /// <summary>
        /// Serialization happens before the try, so only directory creation and writing are
        /// guarded; an empty folder path skips saving with no log entry.
        /// </summary>
        private void SaveVdiGuid(ClientVdiUserId clientVdiUserId)
        {
            string environmentPath = GetVdiEnvironmentPath();
            if (!string.IsNullOrEmpty(environmentPath))
            {
                string userDataPath = Path.Combine(environmentPath, "RfUserData");
                string fullPath = Path.Combine(userDataPath, "ClientVdiGuidConfig.cfg");
                string cfg = JsonConvert.SerializeObject(clientVdiUserId);

                try
                {
                    if (!Directory.Exists(userDataPath))
                    {
                        Directory.CreateDirectory(userDataPath);
                    }

                    File.WriteAllText(fullPath, cfg);
                }
                catch (Exception e)
                {
                    _log?.LogException(e, "SSV101 Save clientVdiUserId failed.");
                }
            }
        }

        /// <summary>
        /// Only InvalidOperationException is caught here, and the result is then "". Other
        /// exceptions reach the caller: LoadVdiGuid's catch absorbs them, but SaveVdiGuid calls
        /// this before its try, so they leave EnsureVdiGuidExists. Each branch passes one argument
        /// to Path.Combine, which returns it unchanged.
        /// </summary>
        private string GetVdiEnvironmentPath()
        {
            string environmentPath = "";
            try
            {
                if (_programConfiguration.VdiConfiguration.RoamingMetadataLocation)
                {
                    environmentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                }
                else
                {
                    environmentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                }
            }
            catch (InvalidOperationException e)
            {
                _log?.LogException(e, "SSV101 Get VDI environment path failed because client is not VDI.");
            }

            return environmentPath;
        }

        #endregion
    }
}
