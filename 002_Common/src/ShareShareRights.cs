/*
 * Serializable enum; None is last, with value two, so it is not the default.
 */
using System;

namespace Common
{
    [Serializable]
    public enum ShareShareRights
    {
        ShareInternal,
        ShareExternal,
        None,
    }
}
