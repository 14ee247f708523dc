/*
 * User and group ACL records with matching share, rights and access fields; ShareACL.ToShareAcl
 * converts either, taking UserId or GroupId as the token. Only UserAcl carries a date and a
 * granting user.
 */
using System;

namespace Common
{
  public class UserAcl
  {
    public string UserAclId { get; set; }

    public string UserId { get; set; }

    public string ShareId { get; set; }

    public ShareShareRights ShareRights { get; set; }

    public FileShareRights FileRights { get; set; }

    public ACLType AclType { get; set; }

    public DateTime Date { get; set; }

    public string ByUserId { get; set; }
  }

  public class GroupAcl
  {
    public string RelationId { get; set; }

    public string GroupId { get; set; }

    public string ShareId { get; set; }

    public ShareShareRights ShareRights { get; set; }

    public FileShareRights FileRights { get; set; }

    public ACLType AclType { get; set; }
  }
}
