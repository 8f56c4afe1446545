/*
 * Holds the cleanup tool's options, which can be filled from the command line through the Option
 * attributes or from XML through the serialization attributes. The include and exclude scopes stay
 * raw strings here and are split into wildcards by the command-line arguments component.
 */
using System;
using System.Xml.Serialization;
using JetBrains.Annotations;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.BatchTool.Settings;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util.Options;

// ReSharper disable InconsistentNaming

namespace JetBrains.CommandLine.CleanupCode.Environment.Settings
{
  [XmlType("CleanupCodeOptions")]
  public class CleanupCodeSettingsData : SettingsData
  {
    [XmlArray]
    [XmlArrayItem("CustomSettingsProfile")]
    [Option(Key = "settings", ShortKey = "s",
      Description = "Path to the file to use custom settings from (default: Use R#'s solution shared settings if exists)")]
    public string[] CustomSettingsProfiles { get; set; } = Array.Empty<string>();

    /// <summary>
    /// A singular alias for XML input. Setting it replaces the whole profile array with one
    /// element, and the getter returns null, so the value lives only in CustomSettingsProfiles.
    /// </summary>
    [CanBeNull] [XmlElement("CustomSettingsProfile")]
    public string CustomSettingsProfile
    {
      get => null!;
      set => CustomSettingsProfiles = new[] {value};
    }

    // We can't name this property "ProfileName", because XML serialization of base types is completely broken in NetFx.
    [CanBeNull] [XmlElement("CleanupProfileName")]
    [Option(Key = "profile", ShortKey = "p",
      Description = "Name of the code cleanup profile. Full cleanup profile is used if nothing specified")]
    public string CleanupProfileName { get; set; }

    /// <summary>
    /// Kept unsplit. Blank or whitespace-only means no include filter, and a value here also allows
    /// a run without a solution file.
    /// </summary>
    [CanBeNull]
    [XmlElement("CleanupScopeInclude")]
    [Option(Key = "include", Description = "Set of relative paths separated by ';' that defines which files should be cleaned up. " +
      "Might contains single ('*') and double ('**') wildcards.")]
    public string Include { get; set; }
    
    /// <summary>
    /// Kept unsplit like Include. Each ';' segment becomes one exclusion wildcard, and empty
    /// segments are dropped.
    /// </summary>
    [CanBeNull]
    [XmlElement("CleanupScopeExclude")]
    [Option(Key = "exclude", Description = "Set of relative paths separated by ';' that defines which files should not be cleaned up. " +
      "Might contains single ('*') and double ('**') wildcards. If defined along with 'included' takes higher priority')")]
    public string Exclude { get; set; }
  }
}
