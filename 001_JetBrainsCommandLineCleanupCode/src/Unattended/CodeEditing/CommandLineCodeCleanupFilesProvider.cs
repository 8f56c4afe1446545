/*
 * Gives code cleanup its file set: source files from user-visible projects whose paths pass the
 * include filter and miss the exclude filter, skipping files flagged as non-user. The element and
 * file suitability checks accept everything, so the path filters are the only selection.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.CommandLine.CleanupCode.Unattended.Settings;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Feature.Services;
using JetBrains.ReSharper.Features.Altering.CodeCleanup;
using JetBrains.ReSharper.Psi;
using JetBrains.Util;

namespace JetBrains.CommandLine.CleanupCode.Unattended.CodeEditing
{
  [SolutionComponent]
  internal class CommandLineCodeCleanupFilesProvider : ICodeCleanupFilesProvider
  {
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly ICleanupCodeSettings myCleanupCodeSettings;

    public CommandLineCodeCleanupFilesProvider(
      [NotNull] ISolution solution,
      [NotNull] ICleanupCodeSettings cleanupCodeSettings)
    {
      mySolution = solution;
      myCleanupCodeSettings = cleanupCodeSettings;
    }

    [NotNull]
    public ISolution Solution
    {
      get { return mySolution; }
    }

    [CanBeNull]
    public IProjectItem ProjectItem { get; private set; }

    public IList<IPsiSourceFile> GetFiles()
    {
      var includeFilter = myCleanupCodeSettings.IncludeFilter;
      var excludeFilter = myCleanupCodeSettings.ExcludeFilter;

      var files = new LocalList<IPsiSourceFile>();
      foreach (var project in mySolution.GetAllProjects())
      {
        // Projects hidden from the user's view are skipped entirely, before any file filtering.
        if (!project.IsProjectFromUserView()) continue;

        foreach (var projectFile in project.GetAllProjectFiles())
        {
          var path = projectFile.Location;
          // Exclude wins over include, so a path matched by both filters is dropped.
          if (includeFilter.Has(path) && !excludeFilter.Has(path))
          {
            // One project file can map to several PSI source files; each is checked on its own.
            foreach (var sourceFile in projectFile.ToSourceFiles())
            {
              if (sourceFile.Properties.IsNonUserFile)
                continue;

              files.Add(sourceFile);
            }
          }
        }
      }

      // Order follows project enumeration, then file order within each project; an empty solution
      // yields an empty list.
      return files.ResultingList();
    }

    public bool IsSuitableProjectElement(IProjectModelElement element)
    {
      return true;
    }

    public bool IsSuitableFile(IProjectFile file)
    {
      return true;
    }
  }

  [ZoneMarker]
  public class ZoneMarker : IRequire<ICodeEditingZone>
  {
  }
}
