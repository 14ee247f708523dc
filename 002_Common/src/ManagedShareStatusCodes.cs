/*
 * Serializable share states; Offline is zero, so it is the default.
 */
using System;

namespace Common
{
    [Serializable]
    public enum ManagedShareStatusCodes
    {
        Offline,
        CatchUp,
        Conflict,
        Online,
        Failed
    }
    
}
