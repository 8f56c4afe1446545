/*
 * Holds the cleanup tool's own options on top of the shared SettingsData. Each property is mapped
 * both to an XML element under the CleanupCodeOptions type name and to a command-line option
 * described by its Option attribute.
 */
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.BatchTool.Settings;
using System.Xml.Serialization;
using JetBrains.Annotations;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util.Options;

namespace JetBrains.CommandLine.CleanupCode.Unattended.Settings
{
    [XmlType("CleanupCodeOptions")]
    public class CleanupCodeSettingsData : SettingsData, ICodeSettingsDataWithExtensions
    {
        /// <summary>
        /// In XML the element is named CustomSettingFile, which differs from the property name;
        /// files must use the element name.
        /// </summary>
        [CanBeNull]
        [XmlElement("CustomSettingFile")]
        [Option(Key = "settings", ShortKey = "s",
            Description =
                "Path to the file to use custom settings from (default: Use R#'s solution shared settings if exists)")]
        public string CustomSettingsProfile { get; set; }

        /// <summary>
        /// Passed unchanged into CleanupCodeSettings.CleanupProfileName.
        /// </summary>
        [CanBeNull]
        [XmlElement("CleanupProfileName")]
        [Option(Key = "profile", ShortKey = "p",
            Description = "Name of the code cleanup profile. Full cleanup profile is used if nothing specified")]
        public string CleanupProfileName { get; set; }

        /// <summary>
        /// Raw ';'-separated text; CleanupCodeCommandLineArguments splits it into IncludeWildcards.
        /// </summary>
        [CanBeNull]
        [XmlElement("CleanupScopeInclude")]
        [Option(Key = "include", Description = "Set of relative paths separated by ';' that defines which files should be cleaned up. Might contains single ('*') and double ('**') wildcards.")]
        public string Include { get; set; }

        /// <summary>
        /// Same format as Include; it is split into ExcludeWildcards.
        /// </summary>
        [CanBeNull]
        [XmlElement("CleanupScopeExclude")]
        [Option(Key = "exclude", Description = "Set of relative paths separated by ';' that defines which files should not be cleaned up. Might contains single ('*') and double ('**') wildcards. If defined along with 'included' takes higher priority')")]
        public string Exclude { get; set; }

        /// <summary>
        /// Exposes the base Extensions through ICodeSettingsDataWithExtensions.
        /// </summary>
        string[] ICodeSettingsDataWithExtensions.Extensions => base.Extensions;
    }
}
