/*
 * Branding and UI settings that SkinningManager fills from a key=value file or from built-in
 * defaults; UpdateName and AboutUrl have no default, so they may stay null.
 */
using System;

namespace Common
{
  public class SkinningLabels
  {
    public string CompanyName { get; set; }

    public string ProductName { get; set; }

    public string GeneralBackground { get; set; }

    public string PrimaryDomain { get; set; }

    public string AboutUrl { get; set; }

    public string SupportUrl { get; set; }

    public bool PoweredByIsVisible { get; set; }

    public bool SupportLinkIsVisible { get; set; }

    public string OpenBrowserUrl { get; set; }

    public bool OpenBrowserIsVisible { get; set; }

    public bool OAuthIsEnabled { get; set; }

    public string OAuthTenant { get; set; }

    public String UpdateName { get; set; }
  }
}
