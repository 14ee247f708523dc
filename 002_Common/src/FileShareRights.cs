/*
 * Serializable enum of internal or external file sharing; ShareInternal is zero.
 */
using System;

namespace Common
{
    [Serializable]
    public enum FileShareRights
    {       
        ShareInternal,       
        ShareExternal
    }
}
