/*
 * Serializable enum of three association kinds, numbered zero to two.
 */
using System;

namespace Common
{
    [Serializable]
    public enum AssociationType
    {
        Extrenal,
        Internal,
        Admin
    }
    
}
