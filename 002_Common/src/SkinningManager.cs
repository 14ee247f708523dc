/*
 * Builds SkinningLabels from a key=value text file found in one of three locations under the
 * application directory, falling back to built-in defaults. LoadSkinningLabels tries each path in
 * order and uses the first one that exists. If none exists, or reading or parsing throws anywhere,
 * the whole default set is returned, never a partial one. Keys absent from the file take their
 * default, except PrimaryDomain, which is chosen from the product name, and AboutUrl, which stays
 * null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Common
{
  public class SkinningManager
  {
    const string CompanyNameKey = "CompanyName";
    const string ProductNameKey = "ProductName";
    const string UpdateNameKey = "UpdateName";
    const string PrimaryDomainKey = "PrimaryDomain";
    const string AboutUrlKey = "AboutUrl";
    const string ColorKey = "Color";
    const string SupportUrlKey = "SupportUrl";
    const string PoweredByIsVisibleKey = "PoweredByIsVisible";
    const string SupportLinkIsVisibleKey = "SupportLinkIsVisible";
    const string OpenBrowserUrlKey = "OpenBrowserUrl";
    const string OpenBrowserIsVisibleKey = "OpenBrowserIsVisible";
    const string OAuthIsEnabledKey = "OAuthIsEnabled";
    const string OAuthTenantKey = "OAuthTenant";

    /// <summary>
    /// Example: with only the second location present, the first check fails and that second path
    /// is read; with none present, the defaults come back and no file is opened.
    /// </summary>
    public SkinningLabels LoadSkinningLabels()
    {
      string basePath = AppDomain.CurrentDomain.BaseDirectory;
      string skinningPath = Path.Combine(basePath, "FirstTime", "Skinning", "program-name.ini");

      //to drop in local/test environment
      if (!File.Exists(skinningPath))
      {
        skinningPath = Path.Combine(basePath, "Images", "Skinning", "program-name.ini");
      }

      //to drop in local/test environment
      if (!File.Exists(skinningPath))
      {
        // Path two directory levels above the base directory, then a fixed subfolder.
        skinningPath = Path.Combine(basePath, "..", "..", "IxreVexV2", "FirstTime", "Skinning", "program-name.ini");
      }

      if (!File.Exists(skinningPath))
        return GetDefaultSkinningLabels();

      return GetSkinningLabels(skinningPath);
    }

    private SkinningLabels GetSkinningLabels(string skinningPath)
    {
      try
      {
        var pairs = new Dictionary<string, string>();
        // Blank and whitespace-only lines are skipped. Every other line must contain '=', because
        // a line without one makes sline[1] throw and the catch returns the defaults; this
        // includes section headers and comment lines.
        foreach (var line in File.ReadLines(skinningPath).Where(l => !string.IsNullOrEmpty(l) && !string.IsNullOrWhiteSpace(l)))
        {
          // A split into at most two parts keeps any later '=' in the value. Example:
          // "SupportUrl=a=b" gives the key SupportUrl and the value "a=b". Nothing is trimmed, so
          // " ProductName" is a different key.
          var sline = line.Split(new[] { '=' }, 2);
          // Dictionary.Add throws on a repeated key, so a duplicate line also leads to the
          // defaults; keys are case-sensitive.
          pairs.Add(sline[0], sline[1]);
        }

        var labels = new SkinningLabels();
        var defaultLabels = GetDefaultSkinningLabels();

        labels.CompanyName = pairs.ContainsKey(CompanyNameKey) ? pairs[CompanyNameKey] : defaultLabels.CompanyName;
        labels.ProductName = pairs.ContainsKey(ProductNameKey) ? pairs[ProductNameKey] : defaultLabels.ProductName;
        labels.UpdateName = pairs.ContainsKey(UpdateNameKey) ? pairs[UpdateNameKey] : defaultLabels.UpdateName;
        if (pairs.ContainsKey(PrimaryDomainKey))
        {
          labels.PrimaryDomain = pairs[PrimaryDomainKey];
        }
        else
        {
          // The product name is compared in lower case: one particular name maps to its own domain
          // and any other name gives "*".
          string productName = labels.ProductName.ToLower();
          if (productName == "quabemex")
          {
            labels.PrimaryDomain = "quabemex.example";
          }
          else
          {
            labels.PrimaryDomain = "*";
          }
        }
        if (pairs.ContainsKey(AboutUrlKey))
        {
          labels.AboutUrl = pairs[AboutUrlKey];
        }
        labels.GeneralBackground = pairs.ContainsKey(ColorKey) ? pairs[ColorKey] : defaultLabels.GeneralBackground;
        // A Color key with an empty value is also replaced by the default, unlike the other string
        // keys, which keep an empty value.
        if (string.IsNullOrEmpty(labels.GeneralBackground)) { labels.GeneralBackground = defaultLabels.GeneralBackground; }
        labels.SupportUrl = pairs.ContainsKey(SupportUrlKey) ? pairs[SupportUrlKey] : defaultLabels.SupportUrl;
        // bool.Parse accepts only "True" or "False" in any letter case, with surrounding
        // whitespace allowed; any other value throws and the catch returns the full defaults.
        labels.PoweredByIsVisible = pairs.ContainsKey(PoweredByIsVisibleKey) ? bool.Parse(pairs[PoweredByIsVisibleKey]) : defaultLabels.PoweredByIsVisible;
        labels.SupportLinkIsVisible = pairs.ContainsKey(SupportLinkIsVisibleKey) ? bool.Parse(pairs[SupportLinkIsVisibleKey]) : defaultLabels.SupportLinkIsVisible;
        labels.OpenBrowserUrl = pairs.ContainsKey(OpenBrowserUrlKey) ? pairs[OpenBrowserUrlKey] : defaultLabels.OpenBrowserUrl;
        labels.OpenBrowserIsVisible = pairs.ContainsKey(OpenBrowserIsVisibleKey) ? bool.Parse(pairs[OpenBrowserIsVisibleKey]) : defaultLabels.OpenBrowserIsVisible;
        labels.OAuthIsEnabled = pairs.ContainsKey(OAuthIsEnabledKey) ? bool.Parse(pairs[OAuthIsEnabledKey]) : defaultLabels.OAuthIsEnabled;
        labels.OAuthTenant = pairs.ContainsKey(OAuthTenantKey) ? pairs[OAuthTenantKey] : defaultLabels.OAuthTenant;
        return labels;
      }
      catch (Exception)
      {
        return GetDefaultSkinningLabels();
      }
    }

    /// <summary>
    /// A new object is built on every call, so a caller may change the returned labels freely.
    /// </summary>
    private SkinningLabels GetDefaultSkinningLabels()
    {
      return new SkinningLabels
      {
        CompanyName = "IxreVex A/S",
        ProductName = "IxreVex",
        GeneralBackground = "#FA6F14",
        PrimaryDomain = "*",
        SupportUrl = @"http://helpdesk.ixrevex.example",
        PoweredByIsVisible = true,
        SupportLinkIsVisible = true,
        OpenBrowserUrl = @"http://frontend.ixrevex.example",
        OpenBrowserIsVisible = true,
        OAuthIsEnabled = false,
        OAuthTenant = string.Empty
      };
    }
  }
}
