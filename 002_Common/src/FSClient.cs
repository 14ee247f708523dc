/*
 * Models a file tree: each VirtualFile node owns a DirectoryEnumerationContext listing its
 * children, and LocalJournal records one change kind against a VirtualFile. VirtualFile.AddFile
 * puts a child into the node's own context and copies the parent link, parent id, share id and
 * managed share down to it, so a child added to an already-filled parent inherits those values.
 * The context keeps a cursor that GetNextFile advances and that every successful add or remove
 * resets to the start. Parent and ManagedShare are kept out of serialization, so a deserialized
 * tree has no back links.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Common
{
  [Serializable]
  public class LocalJournal
  {
    public ClientJournalEventType LocalJournalType;
    public DateTime JournalCreate;
    public string OldName;
    public bool Transmitting;
    public string UploadUrl;
    public VirtualFile vFile;
  }

  [Serializable]
  public class DirectoryEnumerationContext
  {
    /// <summary>
    /// Children in insertion order; AddFile keeps out duplicates by Equals, which VirtualFile does
    /// not override, so the check compares references.
    /// </summary>
    public List<VirtualFile> mFileList;
    /// <summary>
    /// The cursor is not serialized, so a deserialized context starts enumeration at zero.
    /// </summary>
    [NonSerialized]
    private int mIndex = 0;

    public DirectoryEnumerationContext()
    {
      mFileList = new List<VirtualFile>();
    }

    /// <summary>
    /// Returns the child at the cursor and advances it; past the end it sets vfile to null and
    /// returns false without moving. Example: with two children, three calls give the first, the
    /// second, then false.
    /// </summary>
    public bool GetNextFile(ref VirtualFile vfile)
    {
      bool retVal = false;
      if (mIndex < mFileList.Count)
      {
        vfile = mFileList[mIndex];
        mIndex++;
        retVal = true;
      }
      else
      {
        vfile = null;
      }
      return retVal;
    }

    /// <summary>
    /// Case-insensitive linear search by PublicName that skips entries whose name is null. If the
    /// loop throws, for example because the list changed during the foreach, the whole search
    /// restarts, and it returns false after the 51st failure. A null FileName throws on every pass,
    /// so it also ends in false.
    /// </summary>
    public bool GetFile(string FileName, ref VirtualFile vfile)
    {
      int tryAgain = 0;
      while (true)
        try
        {
          foreach (VirtualFile file in mFileList)
          {
            if (file.PublicName?.ToLower().Equals(FileName.ToLower()) == true)
            {
              vfile = file;
              return true;
            }
          }
          // A full pass without a match ends the retry loop.
          break;
        }
        catch (Exception)
        {
          tryAgain++;
          if (tryAgain > 50)
            return false;
        }
      return false;
    }

    /// <summary>
    /// Random access that leaves the cursor unchanged; an index at or past Count returns false and
    /// leaves vfile as it was passed in.
    /// </summary>
    public bool GetFile(int Index, ref VirtualFile vfile)
    {
      bool retVal = false;
      if (Index < mFileList.Count)
      {
        vfile = mFileList[Index];
        retVal = true;
      }
      return retVal;
    }

    public void AddFile(VirtualFile vfile)
    {
      if (!mFileList.Contains(vfile))
      {
        mFileList.Add(vfile);
        // Resetting makes an enumeration in progress start over, so it also sees the new child.
        ResetEnumeration();
      }
    }

    public void Remove(VirtualFile vfile)
    {
      if (mFileList.Contains(vfile))
      {
        mFileList.Remove(vfile);
        // Removal resets the cursor too, so no later child is skipped by the shifted indexes.
        ResetEnumeration();
      }
    }

    public void ResetEnumeration()
    {
      mIndex = 0;
    }

    public bool IsEmpty()
    {
      return (mFileList.Count == 0);
    }
  }

  /// <summary>
  /// Node for a file or folder; its public fields are serialized with it except Parent and
  /// ManagedShare, and XML serialization also skips TransmitIdList.
  /// </summary>
  [Serializable]
  [DebuggerDisplay("{PublicName} [{InternalName}]")]
  public class VirtualFile
  {
    // share_credentials.ShareId
    public string InternalName = null;

    //Used on the server to identify the current version of the file
    //metadata.VersionId
    public string DiskName;
    public string LocalTemporaryID;
    public RfVirtualFile LockFile;
    public String Mime;
    public long EndOfFile;
    public long AllocationSize;
    public long LocalPos;
    public string PublicName;
    public DateTime CreationTime;
    public DateTime LastAccessTime;
    public DateTime LastWriteTime;
    public System.IO.FileAttributes Attributes;
    public DirectoryEnumerationContext Context;

    /// <summary>
    /// Back link set by the parent's AddFile. It is excluded from binary and JSON serialization, so
    /// it is null after loading, and the exclusion also keeps the child-to-parent cycle out of the
    /// JSON graph.
    /// </summary>
    [NonSerialized]
    [Newtonsoft.Json.JsonIgnore]
    public VirtualFile Parent;
    //share_credentials.SubShareOf
    public string ParrentId;

    //ShareId identify all files belong to share
    public string ShareId;
    public string UploadUrl;
    //metadata.Name
    public string UploadName;
    public string ArchivedFullName;

    public int Tick;

    public int NoOfChildren;

    //share_credentials.Local
    public bool Local;

    public DateTime LocalDate;
    public string User;


    /// <summary>
    /// Copied to children by AddFile; not serialized, so null after loading.
    /// </summary>
    [NonSerialized]
    [Newtonsoft.Json.JsonIgnore]
    public ManagedShare ManagedShare;

    public string OfficeFix;
    // metadata.IsDeleted
    public bool Deleted;
    // metadata.ItMine
    public bool ItMine;
    public SyncType Sync;
    public bool ChangeTrigger;
    public string hash = null;
    public bool CancelDownload;
    public DateTime CancelDownloadTime;
    public bool Logged;

    /// <summary>
    /// Hidden only from XmlSerializer; the initializer makes it an empty list, not null, for
    /// objects created with new.
    /// </summary>
    [XmlIgnore]
    public List<string> TransmitIdList = new List<string>();

    public long LastUploadPosition;

    /// <summary>
    /// OptionalField lets binary data written without these fields still deserialize, leaving them
    /// at default values.
    /// </summary>
    [OptionalField]
    public FileLock FileLock;

    [OptionalField]
    public bool IsFileLocked;

    [OptionalField]
    public bool FileLockedMessShowed;

    [OptionalField]
    public DateTime LockedMessShowedTime;

    public VirtualFile()
    {
    }

    /// <summary>
    /// Sets PublicName, creates an empty child context and sets InternalName to the literal "None";
    /// children added afterwards get "None" as ParrentId until InternalName is replaced.
    /// </summary>
    public VirtualFile(string name)
    {
      Initializer(name);
      
      try
      {
        Context = new DirectoryEnumerationContext();
        InternalName = "None";
      }
      catch (Exception)
      {
        Debug.WriteLine("");
      }
    }


    /// <summary>
    /// Lists vfile as a child, with duplicates skipped there, and then, whether or not that
    /// succeeded, points it at this node and copies ParrentId from InternalName. ShareId and
    /// ManagedShare are copied only when this node has them set, so otherwise the child keeps its
    /// own values.
    /// </summary>
    public void AddFile(VirtualFile vfile)
    {
      try
      {
        Context.AddFile(vfile);
      }
      catch (Exception)
      {
        Debug.WriteLine("");
      }

      vfile.Parent = this;
      vfile.ParrentId = InternalName;
      if (ShareId != null)
      {
        vfile.ShareId = ShareId;
      }
      if (this.ManagedShare != null)
      {
        vfile.ManagedShare = this.ManagedShare;
      }
    }

    private void Initializer(string name)
    {
      PublicName = name;
    }

    public string FolderPath { get; set; }

    public bool Uploading { get; set; }
  }
}
