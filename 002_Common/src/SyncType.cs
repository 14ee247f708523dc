/*
 * Serializable sync modes; None is zero and so the default value.
 */
using System;

namespace Common
{
    [Serializable]
    public enum SyncType
    {
        None,
        Sync,
        Parent,
        OneTime
    }
    
}
