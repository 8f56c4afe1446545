/*
 * Turns the parsed settings data into the values a cleanup run uses. Paths are made absolute
 * against the startup directory, and the include and exclude filters are rooted at the solution's
 * directory. It also carries the profile name and an optional toolset version. IsValid checks that
 * the solution file and any custom settings profile exist. Both the constructor and IsValid depend
 * on myData and myStartupDirectory from the base class.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Hosting;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.BatchTool.Settings;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util.Options;
using JetBrains.Util;

namespace JetBrains.CommandLine.CleanupCode.Unattended.Settings.BatchTool
{
  [ShellComponent]
  public class CleanupCodeSettings : CommandLineToolSettings<CleanupCodeSettingsData>, ICleanupCodeSettings
  {
    [NotNull] private readonly FileSystemPath mySolutionFile;

    public CleanupCodeSettings([NotNull] ICommandLine commandLine, [NotNull] CleanupCodeCommandLineArguments commandLineArguments)
        : base(commandLine, commandLineArguments)
    {
      // Without settings data the constructor stops here, leaving the solution file, caches
      // directory, filters and profile name unset.
      if (myData == null)
      {
        return;
      }

      // Both paths are resolved relative to the directory the tool was started from.
      mySolutionFile = OptionsUtils.ToAbsolute(myStartupDirectory, myData.SolutionFile);
      CachesHomeDirectory = OptionsUtils.ToAbsolute(myStartupDirectory, myData.CachesHomeDirectory);

      // Wildcards are matched relative to the solution file's folder, not the startup directory.
      FileSystemPath directory = mySolutionFile.Directory;
      // Include defaults to true and exclude to false, so with no wildcards every file is included
      // and none is excluded.
      IncludeFilter = new FileSystemPathFiler(commandLineArguments.IncludeWildcards, directory, true);
      ExcludeFilter = new FileSystemPathFiler(commandLineArguments.ExcludeWildcards, directory, false);

      CleanupProfileName = myData.CleanupProfileName;
    }

    [NotNull]
    public FileSystemPath SolutionFile => mySolutionFile;

    [CanBeNull]
    public string CleanupProfileName { get; }

    [CanBeNull]
    public Version2 Toolset
    {
      get
      {
        // Null or empty text gives null; otherwise the result is whatever Version2.TryParse
        // returns.
        return !string.IsNullOrEmpty(myData?.Toolset)
          ? Version2.TryParse(myData.Toolset)
          : null;
      }
    }

    [CanBeNull]
    public FileSystemPath CachesHomeDirectory { get; }

    public bool Debug => myData?.Debug ?? false;

    [NotNull]
    public FileSystemPathFiler IncludeFilter { get; set; }

    [NotNull]
    public FileSystemPathFiler ExcludeFilter { get; set; }

    /// <summary>
    /// Returns false with a message for the first failed check: an unparseable solution path, a
    /// missing solution file, or a missing custom settings profile. Missing data returns false with
    /// an empty message.
    /// </summary>
    public bool IsValid(out string errorDescription)
    {
      try
      {
        errorDescription = "";
        if (myData == null)
          return false;

        string solutionFile = myData.SolutionFile;
        // Parsing the raw text catches names that are not valid paths before they are combined
        // with the startup directory.
        FileSystemPath solutionFilePath = FileSystemPath.TryParse(solutionFile);
        if (solutionFilePath.IsEmpty)
        {
          errorDescription = "'" + solutionFile + "' is not a valid file name";
          return false;
        }

        // Existence is checked on the raw option combined with the startup directory.
        FileSystemPath absoluteSolutionFile = myStartupDirectory.Combine(solutionFile);
        if (!absoluteSolutionFile.ExistsFile)
        {
          errorDescription = $"Can't find target solution file on path {absoluteSolutionFile}";
          return false;
        }

        // The profile is checked only when one was given.
        if (!myData.CustomSettingsProfile.IsEmpty())
        {
          FileSystemPath customSettingsProfilePath = myStartupDirectory.Combine(myData.CustomSettingsProfile);
          if (!customSettingsProfilePath.ExistsFile)
          {
            errorDescription = $"Can't find custom settings profile on path {customSettingsProfilePath}";
            return false;
          }
        }

        return true;
      }
      catch (Exception e)
      {
        // Any exception during the checks becomes a false result carrying its message instead of
        // propagating.
        errorDescription = e.Message;
        return false;
      }
    }

    protected override string GetCustomSettingsProfile()
    {
      // Null when there is no settings data or no profile option.
      return myData?.CustomSettingsProfile;
    }
  }
}
