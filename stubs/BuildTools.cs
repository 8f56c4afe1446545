// Stand-in for the host's toolset and platform discovery: the SDKs of the running dotnet and the MSBuild
// that each of them holds.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using JetBrains.Application;
using JetBrains.ProjectModel.Impl.Sdk;
using JetBrains.Util;

namespace JetBrains.ProjectModel.BuildTools
{
  public interface ISolutionToolset { }

  public class DefaultSolutionToolsetStub : ISolutionToolset { }

  public interface IBuildTool
  {
    Version2 Version { get; }
    FileSystemPath Directory { get; }
  }

  public sealed record BuildTool(Version2 Version, FileSystemPath Directory) : IBuildTool;

  public sealed class BuildToolEnvironment
  {
    public static readonly BuildToolEnvironment EmptyEnvironment = new();
  }

  /// <summary>The MSBuild of each SDK (sdk/*/MSBuild.dll), its version the file's major.minor.</summary>
  [ShellComponent]
  public class BuildToolContainer
  {
    private readonly List<IBuildTool> myTools;

    public BuildToolContainer(ISdkManager sdkManager)
    {
      myTools = sdkManager.SdkFolders.Select(folder => folder.Combine("MSBuild.dll")).Where(file => file.ExistsFile)
        .Select(file => FileVersionInfo.GetVersionInfo(file.FullPath))
        .Select(info => (IBuildTool)new BuildTool(new Version2(info.FileMajorPart, info.FileMinorPart), FileSystemPath.Parse(info.FileName).Directory))
        .OrderBy(tool => tool.Version).ToList();
    }

    /// <summary>The tool of that version, or null; the highest when no version is asked for.</summary>
    public IBuildTool FromToolsetVersion(Version2 version, FileSystemPath solutionDirectory, BuildToolEnvironment environment) =>
      version == null ? GetHighest(environment) : myTools.LastOrDefault(tool => tool.Version.Equals(version));

    public IBuildTool GetHighest(BuildToolEnvironment environment) => myTools.LastOrDefault();
  }
}

namespace JetBrains.ProjectModel.Impl.Sdk
{
  public interface ISdkManager
  {
    IReadOnlyList<FileSystemPath> SdkFolders { get; }
    void Dump(TextWriter writer);
  }

  [ShellComponent]
  public sealed class SdkManager : ISdkManager
  {
    // The runtime lies in <dotnet>/shared/Microsoft.NETCore.App/<version>/.
    private static readonly string ourSdkRoot = Path.GetFullPath(Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "../../../sdk"));

    public IReadOnlyList<FileSystemPath> SdkFolders { get; } = Directory.Exists(ourSdkRoot)
      ? Directory.GetDirectories(ourSdkRoot).Order().Select(FileSystemPath.Parse).ToList()
      : new List<FileSystemPath>();

    public void Dump(TextWriter writer)
    {
      writer.WriteLine("SDKs in {0}:", ourSdkRoot);
      foreach (var folder in SdkFolders)
        writer.WriteLine("  {0}", folder);
    }
  }
}

namespace JetBrains.Application.platforms
{
  [ShellComponent]
  public sealed class PlatformManager
  {
    public void Dump(TextWriter writer)
    {
      writer.WriteLine("OS: {0} ({1})", RuntimeInformation.OSDescription, RuntimeInformation.OSArchitecture);
      writer.WriteLine("Runtime: {0}", RuntimeInformation.FrameworkDescription);
    }
  }
}
