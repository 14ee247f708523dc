/*
 * ShareACL is one permission entry on a share, built from user or group models by the two
 * ToShareAcl overloads, each returning null for null input. A user entry takes the user id as
 * AclToken and copies ByUserId; a group entry takes the group id and gets ByUserId "Admin".
 */
using System;

namespace Common
{
  [Serializable]
  public class ShareACL
  {
    public String ShareId;
    public ACLType AclType;
    public ShareShareRights ShareShareRights;
    public FileShareRights FileShareRights;
    public String AclToken;
    public String ByUserId;

    /// <summary>
    /// Equality compares ShareId only, so entries for different users on the same share are equal,
    /// and List Contains or Remove match by share.
    /// </summary>
    public override bool Equals(object obj)
    {
      ShareACL acl = obj as ShareACL;
      return acl != null && acl.ShareId == this.ShareId;
    }

    public static ShareACL ToShareAcl(UserAcl acl)
    {
      ShareACL newAcl = null;

      if (acl != null)
      {
        newAcl = new ShareACL();
        newAcl.AclType = acl.AclType;
        newAcl.ByUserId = acl.ByUserId;
        newAcl.FileShareRights = acl.FileRights;
        newAcl.ShareId = acl.ShareId;
        newAcl.ShareShareRights = acl.ShareRights;
        newAcl.AclToken = acl.UserId;
      }
      return newAcl;
    }

    public static ShareACL ToShareAcl(GroupAcl acl)
    {
      ShareACL newAcl = null;

      if (acl != null)
      {
        newAcl = new ShareACL();
        newAcl.AclType = acl.AclType;
        newAcl.ByUserId = "Admin";
        newAcl.FileShareRights = acl.FileRights;
        newAcl.ShareId = acl.ShareId;
        newAcl.ShareShareRights = acl.ShareRights;
        newAcl.AclToken = acl.GroupId;
      }
      return newAcl;
    }
  }
}
