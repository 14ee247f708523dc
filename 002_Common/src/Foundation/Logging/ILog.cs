using System;

namespace Foundation.Logging
{
    /// <summary>
    /// The log that the library's callers hand in.
    /// </summary>
    public interface ILog
    {
        void LogException(Exception e);
        void LogException(Exception e, string message);
        void LogError(string message);
        void LogInfo(string message);
    }
}
