/*
 * Serializable enum of the kinds of change a LocalJournal entry records for a file; ToastEvent
 * also carries one.
 */
using System;

namespace Common
{
    [Serializable]
    public enum ClientJournalEventType
    {
        Create,
        Delete,
        Rename,
        Update,
        FileAttributes,
        CatchUp,
        Duplicate,
        ConflictNewVersion,
        FileNotPressent,
        IgnoreDelete,
        RenameConflict,
        Recover, 
        Restore,
        LockFile, 
        UnlockFile,
    }
}
