/*
 * Maps a JSON-shaped file record onto RfVirtualFile, a flat description of a file or folder, and
 * defines the FileLock that both carry. The RfVirtualFile constructor copies the fields across
 * under other names, derives IsFile and Attributes from IsDirectory, and turns long tick counts
 * into UTC DateTimes. The lock object is shared by reference, not copied.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Common
{
  /// <summary>
  /// Plain field bag whose time values are longs that the RfVirtualFile constructor reads as
  /// DateTime ticks.
  /// </summary>
  public class RfVirtualFileJsonData
  {
    public string Id;
    public int UpdateShareTick;
    public int CreateShareTick;
    public bool Deleted;
    public List<string> SubShareIds;
    public string VersionId;
    public string Name;
    public bool IsDirectory;
    public long FileSize;
    public string ParentId;
    public string EditedByUserId;
    public long CreationTimeUtc;
    public int ShareTick;
    public int FileTick;
    public long LastAccessTimeUtc;
    public long LastWriteTimeUtc;
    public string ShareId;
    public long DeleteTimeUtc;
    public FileLock FileLock { get; set; }
  }

  [Serializable]
  [DebuggerDisplay("{PublicName} [{InternalName}]")]
  public class RfVirtualFile
  {
    public string ShareId;
    public string UploadUrl;
    public string UploadName;
    public string InternalName;
    public string ArchivedFullName;
    public int Tick;
    public int ShareTick;
    public int UpdateTick;
    public int CreateTick;
    public string ParrentId;
    public int NoOfChildren;
    public long EndOfFile;
    public long AllocationSize;
    public string PublicName;
    public DateTime CreationTime;
    public DateTime LastAccessTime;
    public DateTime LastWriteTime;
    public FileAttributes Attributes;
    public bool Local;
    public string User;
    public bool Deleted;
    public bool IsFile;
    public bool IsOffline;
    public bool HasHistory;
    public string FilehHash;
    public long RetensionTimestamp { get; set; }
    public bool InRetension { get; set; }
    public FileLock FileLock { get; set; }
    public string FolderPath { get; set; }

    public RfVirtualFile()
    {

    }

    /// <summary>
    /// Copies data field by field, and a null data throws at the first read. SubShareIds and
    /// DeleteTimeUtc are not taken over.
    /// </summary>
    public RfVirtualFile(RfVirtualFileJsonData data)
    {
      // Id goes into InternalName, VersionId into UploadName and ParentId into ParrentId.
      InternalName = data.Id;
      UpdateTick = data.UpdateShareTick;
      CreateTick = data.CreateShareTick;
      Deleted = data.Deleted;
      this.FileLock = data.FileLock;
      UploadName = data.VersionId;
      PublicName = data.Name;
      // A directory gets only the Directory attribute and a file only Archive; the source has no
      // other attribute bits to carry over.
      if (data.IsDirectory)
      {
        IsFile = false;
        Attributes = FileAttributes.Directory;
      }
      else
      {
        IsFile = true;
        Attributes = FileAttributes.Archive;
      }
      EndOfFile = data.FileSize;
      ParrentId = data.ParentId;
      this.User = data.EditedByUserId;
      // Each long is read as 100-nanosecond ticks and marked UTC; a value below zero or above
      // DateTime.MaxValue.Ticks throws ArgumentOutOfRangeException. Example: 0 gives
      // DateTime.MinValue with UTC kind.
      CreationTime = new DateTime(data.CreationTimeUtc, DateTimeKind.Utc);
      ShareTick = data.ShareTick;
      Tick = data.FileTick;
      LastAccessTime = new DateTime(data.LastAccessTimeUtc, DateTimeKind.Utc);
      LastWriteTime = new DateTime(data.LastWriteTimeUtc, DateTimeKind.Utc);
      ShareId = data.ShareId;
    }
  }

  /// <summary>
  /// Lock state; LockTime is kept as a string, not parsed.
  /// </summary>
  public class FileLock
  {
    public bool IsLocked;
    public string LockTime;
    public string LockedBy;
    public string DeviceId;
  }
}
