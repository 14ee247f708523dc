/*
 * Serializable enum: a grant came directly, through a group, or both.
 */
using System;

namespace Common
{
  [Serializable]
  public enum SharingOrigin
  {
    Direct,
    Group,
    Both
  }
}
