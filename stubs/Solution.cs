// Stand-in for the host's project model: it reads the projects of a .sln, loads their .cs files through
// the load scheduler, and keeps the solution's own components and caches folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.PersistentMap;
using JetBrains.Application.Settings;
using JetBrains.Application.SynchronizationPoint;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Settings.Storages;
using JetBrains.ProjectModel.Tasks;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public sealed class SolutionComponentAttribute : Attribute { }
  public sealed class SolutionInstanceComponentAttribute : Attribute { }

  public interface IProjectModelElement { }
  public interface IProjectItem : IProjectModelElement { }

  public interface IProjectFile : IProjectItem
  {
    FileSystemPath Location { get; }
    bool IsNonUserFile { get; }
  }

  public interface IProject : IProjectModelElement
  {
    bool IsProjectFromUserView();
    IEnumerable<IProjectFile> GetAllProjectFiles();
  }

  public interface ISolution
  {
    FileSystemPath SolutionFilePath { get; }
    FileSystemPath SolutionDirectory { get; }
    IShellLocks Locks { get; }
    T GetComponent<T>();
    Lifetime GetLifetime();
    IEnumerable<IProject> GetAllProjects();
  }

  public sealed record ProjectFile(FileSystemPath Location, bool IsNonUserFile) : IProjectFile;

  /// <summary>A project's files are the .cs files under its folder but those in bin/; those in obj/ are non-user files.</summary>
  public sealed class Project : IProject
  {
    private readonly List<IProjectFile> myFiles;

    public Project(FileSystemPath projectFile)
    {
      var folder = projectFile.Directory.FullPath;
      bool IsIn(string relative, string subfolder) => relative.StartsWith(subfolder + Path.DirectorySeparatorChar);
      myFiles = Directory.EnumerateFiles(folder, "*.cs", SearchOption.AllDirectories)
        .Select(file => (file, relative: Path.GetRelativePath(folder, file)))
        .Where(file => !IsIn(file.relative, "bin"))
        .Select(file => (IProjectFile)new ProjectFile(FileSystemPath.Parse(file.file), IsIn(file.relative, "obj")))
        .ToList();
    }

    /// <summary>Every project read from the .sln is shown to the user: this host has no miscellaneous-files project.</summary>
    public bool IsProjectFromUserView() => true;

    public IEnumerable<IProjectFile> GetAllProjectFiles() => myFiles;
  }

  public sealed class Solution : ISolution
  {
    private readonly ComponentContainer myContainer;
    private readonly Lifetime myLifetime;

    public Solution(FileSystemPath solutionFile, IShellLocks locks, ComponentContainer container, Lifetime lifetime)
    {
      SolutionFilePath = solutionFile;
      Locks = locks;
      myContainer = container;
      myLifetime = lifetime;
    }

    public FileSystemPath SolutionFilePath { get; }
    public FileSystemPath SolutionDirectory => SolutionFilePath.Directory;
    public IShellLocks Locks { get; }
    public List<IProject> Projects { get; } = new();

    public T GetComponent<T>() => myContainer.GetComponent<T>();
    public Lifetime GetLifetime() => myLifetime;
    public IEnumerable<IProject> GetAllProjects() => Projects;
  }
}

namespace JetBrains.ProjectModel.Tasks
{
  public interface ISolutionLoadTasksScheduler
  {
    void Enqueue(Action task);
  }
}

namespace JetBrains.ProjectModel.ProjectsHost.SolutionHost.Impl
{
  public abstract class SolutionHostLoadTasksSchedulerProvider
  {
    protected SolutionHostLoadTasksSchedulerProvider(IShellLocks locks) { }

    public abstract ISolutionLoadTasksScheduler GetTasksScheduler();
  }

  /// <summary>Runs each task at once, under the write lock.</summary>
  public sealed class SolutionLoadTasksSchedulerSync : ISolutionLoadTasksScheduler
  {
    private readonly IShellLocks myLocks;

    public SolutionLoadTasksSchedulerSync(IShellLocks locks) => myLocks = locks;

    public void Enqueue(Action task) => myLocks.ExecuteWithWriteLock(task);
  }

  [ShellComponent]
  public class SolutionHostManager
  {
    private const string SolutionFolderType = "2150E333-8FDC-42A3-9474-1A3956D46DE8";
    private readonly ComponentContainer myShell;
    private readonly IShellLocks myLocks;
    private readonly SolutionHostLoadTasksSchedulerProvider mySchedulerProvider;
    private LifetimeDefinition mySolutionLifetime;

    public SolutionHostManager(ComponentContainer shell, IShellLocks locks, SolutionHostLoadTasksSchedulerProvider schedulerProvider)
    {
      myShell = shell;
      myLocks = locks;
      mySchedulerProvider = schedulerProvider;
    }

    public ISolution CurrentSolution { get; private set; }

    /// <summary>Creates the solution's components, then loads its projects (solution folders are not projects).</summary>
    public void OpenSolution(FileSystemPath solutionFile)
    {
      mySolutionLifetime = new LifetimeDefinition();
      var container = myShell.CreateChild(typeof(SolutionInstanceComponentAttribute), typeof(SolutionComponentAttribute));
      var solution = new Solution(solutionFile, myLocks, container, mySolutionLifetime.Lifetime);
      container.Put(solution);
      container.Put(mySolutionLifetime.Lifetime);
      container.Compose();

      var scheduler = mySchedulerProvider.GetTasksScheduler();
      var entries = Regex.Matches(File.ReadAllText(solutionFile.FullPath), "^Project\\(\"\\{([^}]+)\\}\"\\)\\s*=\\s*\"[^\"]*\",\\s*\"([^\"]+)\"", RegexOptions.Multiline);
      foreach (var entry in entries.Where(entry => !entry.Groups[1].Value.Equals(SolutionFolderType, StringComparison.OrdinalIgnoreCase)))
        scheduler.Enqueue(() => solution.Projects.Add(new Project(solution.SolutionDirectory.Combine(entry.Groups[2].Value.Replace('\\', '/')))));
      scheduler.Enqueue(() => solution.GetComponent<SynchronizationPoints>().AllSyncPointsReached.Value = true);
      CurrentSolution = solution;
    }

    public void CloseSolution()
    {
      mySolutionLifetime.Terminate();
      CurrentSolution = null;
    }
  }
}

namespace JetBrains.ProjectModel.Settings.Storages
{
  [SolutionInstanceComponent]
  public sealed class SolutionSettingsReadyForSolutionInstanceComponent { }
}

namespace JetBrains.Application.SynchronizationPoint
{
  [SolutionInstanceComponent]
  public sealed class SynchronizationPoints
  {
    public SynchronizationPoints(Lifetime lifetime) => AllSyncPointsReached = new Property<bool>(lifetime, nameof(AllSyncPointsReached));

    /// <summary>True once the solution's projects are loaded.</summary>
    public IProperty<bool> AllSyncPointsReached { get; }

    public string GetNotReachedSyncPointsReasons() => AllSyncPointsReached.Value ? "" : "projects are still loading";
  }
}

namespace JetBrains.Application.FileSystemTracker
{
  public interface IFileSystemTracker
  {
    bool Enabled { get; set; }
  }

  [ShellComponent]
  public sealed class FileSystemTracker : IFileSystemTracker
  {
    public bool Enabled { get; set; } = true;
  }
}

namespace JetBrains.Application.PersistentMap
{
  [ShellComponent]
  public sealed class DbDriverManager { }

  [ShellComponent]
  public sealed class PolymorphicMarshallers { }
}

namespace JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util
{
  /// <summary>Creates the solution's caches folder once the solution is open: the custom location, else one under the temp folder.</summary>
  public abstract class CltSolutionCaches
  {
    protected CltSolutionCaches(Lifetime lifetime, ILogger logger, ISettingsStore settingsStore, ISolution solution,
      IApplicationHost applicationHost, SolutionSettingsReadyForSolutionInstanceComponent settingsReady,
      DbDriverManager driverManager, PolymorphicMarshallers polymorphicMarshallers, IShellLocks locks)
    {
      // Queued: the derived class sets its location after this constructor has run.
      JetDispatcher.Queue(() => Directory.CreateDirectory((CustomCachesLocation.IsNullOrEmpty()
        ? FileSystemPath.Parse(Path.GetTempPath()).Combine(Path.Combine(applicationHost.HostShortName, solution.SolutionFilePath.NameWithoutExtension))
        : CustomCachesLocation).FullPath));
    }

    protected virtual FileSystemPath CustomCachesLocation => null;
  }
}
