/*
 * Picks the code cleanup profile named in the tool settings, or the built-in full cleanup profile
 * when no name is given. It then queues cleanup under a read lock over the files chosen by the
 * injected files provider. Run returns false only when a named profile cannot be found.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.CommandLine.CleanupCode.Unattended.Settings;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Feature.Services.CodeCleanup;
using JetBrains.ReSharper.Features.Altering.CodeCleanup;
using JetBrains.Util;

namespace JetBrains.CommandLine.CleanupCode.Unattended.CodeEditing
{
  [SolutionComponent]
  public class CleanupCodeLauncher
  {
    [NotNull] private readonly Lifetime myLifetime;
    [NotNull] private readonly ILogger myLogger;
    [NotNull] private readonly IShellLocks myLocks;
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly ICleanupCodeSettings myCleanupCodeSettings;
    [NotNull] private readonly CodeCleanupSettingsComponent myCodeCleanupSettings;
    [NotNull] private readonly ICodeCleanupFilesProvider myCodeCleanupFilesProvider;


    public CleanupCodeLauncher(
      [NotNull] Lifetime lifetime,
      [NotNull] ILogger logger,
      [NotNull] IShellLocks locks,
      [NotNull] ISolution solution,
      [NotNull] ICleanupCodeSettings cleanupCodeSettings,
      [NotNull] CodeCleanupSettingsComponent codeCleanupSettingsComponent,
      [NotNull] ICodeCleanupFilesProvider codeCleanupFilesProvider)
    {
      myLifetime = lifetime;
      myLogger = logger;
      myLocks = locks;
      mySolution = solution;
      myCleanupCodeSettings = cleanupCodeSettings;
      myCodeCleanupSettings = codeCleanupSettingsComponent;
      myCodeCleanupFilesProvider = codeCleanupFilesProvider;
    }

    public bool Run()
    {
      var cleanupProfileName = myCleanupCodeSettings.CleanupProfileName;
      CodeCleanupProfile codeCleanupProfile;
      // A null name means no profile was requested, so the default full cleanup profile is used
      // and no settings store lookup happens.
      if (cleanupProfileName == null)
      {
        codeCleanupProfile = myCodeCleanupSettings.GetDefaultProfile(CodeCleanup.DefaultProfileType.FULL_CLEANUP);
        myLogger.Info("Cleanup profile is not specified. Predefined 'Full cleanup' profile will be used to run cleanup");
      }
      else
      {
        var settingsStore = mySolution.GetSettingsStore();

        var profiles = myCodeCleanupSettings.GetProfiles(settingsStore);
        // Matching is ordinal, so case counts: a setting of 'full cleanup' does not match a
        // profile named 'Full Cleanup'. SingleOrDefault throws if two profiles share the exact
        // name.
        codeCleanupProfile = profiles.SingleOrDefault(profile =>
          profile.Name.Equals(cleanupProfileName, StringComparison.Ordinal));

        if (codeCleanupProfile == null)
        {
          myLogger.Info("Failed to run cleanup. Can not find code cleanup profile with '{0}' name", cleanupProfileName);
          return false;
        }

        myLogger.Info("Cleanup profile is specified. '{0}' profile will be used to run cleanup",
          codeCleanupProfile.Name);
      }

      // The method returns true once the cleanup has been handed to ExecuteOrQueueReadLock, so the
      // result reports that a profile was found, not that any file changed.
      myLocks.ExecuteOrQueueReadLock(myLifetime, "Code Cleanup", () =>
      {
        CodeCleanupRunner.CleanupFiles(myCodeCleanupFilesProvider, codeCleanupProfile);
      });

      return true;
    }
  }
}
