/*
 * Serializable enum of the three access kinds a ShareACL entry carries.
 */
using System;

namespace Common
{
    [Serializable]
    public enum ACLType
    {
        Read,
        Modify,
        Owner
    }
}
