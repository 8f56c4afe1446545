// Stand-in for the host's build-script layer: the version defines, and the artifacts that a build step
// gets from the product's build host and hands back to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Util;
using JetBrains.Util.Storage;

namespace JetBrains.Application.BuildScript
{
  /// <summary>The version this build is stamped with (the SemanticVersion build property).</summary>
  public static class GlobalDefines
  {
    public static readonly string FullMarketingVersionString = typeof(GlobalDefines).Assembly.GetAssemblyCustomBuildProperty_SemanticVersion();
    private static readonly JetSemanticVersion ourVersion = JetSemanticVersion.Parse(FullMarketingVersionString);
    public static readonly int MajorVersionNumber = ourVersion.Major;
    public static readonly int MinorVersionNumber = ourVersion.Minor;
  }

  public sealed record ProductHomeDirArtifact(FileSystemPath ProductHomeDir);
}

namespace JetBrains.Application.BuildScript.Solution
{
  public sealed record SubplatformName(RelativePath RelativePath);

  public sealed class AllAssembliesOnSources
  {
    private readonly HashSet<SubplatformName> mySubplatforms;

    public AllAssembliesOnSources(IEnumerable<SubplatformName> subplatforms) => mySubplatforms = subplatforms.ToHashSet();

    public bool Has(SubplatformName subplatform) => mySubplatforms.Contains(subplatform);
  }
}

namespace JetBrains.Application.BuildScript.Application.Add
{
  public sealed record CopyFileToOutputRequest(SimpleFileItem File, SubplatformName Subplatform);
}

namespace JetBrains.Build
{
  public sealed class BuildStepAttribute : Attribute { }
}

namespace JetBrains.Util.Storage
{
  public sealed class SimpleFileItem
  {
    private SimpleFileItem(FileSystemPath location) => Location = location;

    public FileSystemPath Location { get; }

    /// <summary>The file must exist.</summary>
    public static SimpleFileItem CreateFromDisk(FileSystemPath location) =>
      location.ExistsFile ? new SimpleFileItem(location) : throw new FileNotFoundException("No such file", location.FullPath);
  }
}
