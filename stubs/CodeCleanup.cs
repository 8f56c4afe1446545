// Stand-in for the host's settings, source-file and code-cleanup services. Its cleanup removes the spaces
// and tabs at line ends; it has no parser, so every profile does that same work.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Settings;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Feature.Services.CodeCleanup;
using JetBrains.ReSharper.Features.Altering.CodeCleanup;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.BatchTool.Settings;
using JetBrains.Util;

namespace JetBrains.Application.Settings
{
  public interface ISettingsStore
  {
    IReadOnlyCollection<string> Keys { get; }
  }

  /// <summary>The keys (x:Key attributes) of "solution file.DotSettings" and of the custom settings file, where present.</summary>
  [SolutionInstanceComponent]
  public sealed class SolutionSettingsStore : ISettingsStore
  {
    public SolutionSettingsStore(ISolution solution, ICommandLineToolSettings toolSettings)
    {
      Keys = new[] { solution.SolutionFilePath.FullPath + ".DotSettings", toolSettings.CustomSettingsProfilePath.FullPath }
        .Where(File.Exists)
        .SelectMany(file => XDocument.Load(file).Descendants().Attributes().Where(attribute => attribute.Name.LocalName == "Key"))
        .Select(attribute => attribute.Value).ToHashSet();
    }

    public IReadOnlyCollection<string> Keys { get; }
  }

  public static class SettingsStoreEx
  {
    public static ISettingsStore GetSettingsStore(this ISolution solution) => solution.GetComponent<ISettingsStore>();
  }
}

namespace JetBrains.ReSharper.Psi
{
  public interface IPsiLanguageZone : IZone { }

  public interface IPsiSourceFileProperties
  {
    bool IsNonUserFile { get; }
  }

  public interface IPsiSourceFile
  {
    FileSystemPath Location { get; }
    IPsiSourceFileProperties Properties { get; }
  }

  public sealed record PsiSourceFile(FileSystemPath Location, bool IsNonUserFile) : IPsiSourceFile, IPsiSourceFileProperties
  {
    public IPsiSourceFileProperties Properties => this;
  }

  /// <summary>The host keeps no documents in memory (cleanup edits the files on disk), so there is nothing to commit.</summary>
  public sealed class PsiFiles
  {
    public void CommitAllDocuments() { }
  }

  public sealed class PsiServices
  {
    public PsiFiles Files { get; } = new();
  }

  public static class PsiEx
  {
    public static IEnumerable<IPsiSourceFile> ToSourceFiles(this IProjectFile file) => new[] { new PsiSourceFile(file.Location, file.IsNonUserFile) };
    public static PsiServices GetPsiServices(this ISolution solution) => new();
  }
}

namespace JetBrains.ReSharper.Feature.Services
{
  public interface ICodeEditingZone : IZone { }
}

namespace JetBrains.ReSharper.Feature.Services.CodeCleanup
{
  public sealed record CodeCleanupProfile(string Name);

  public static class CodeCleanup
  {
    public enum DefaultProfileType { FULL_CLEANUP }
  }

  [ShellComponent]
  public class CodeCleanupSettingsComponent
  {
    private const string ProfileKeyPrefix = "/Default/CodeStyle/CodeCleanup/Profiles/=";
    private const string ProfileKeySuffix = "/@EntryIndexedValue";
    private static readonly CodeCleanupProfile ourFullCleanup = new("Built-in: Full Cleanup");

    public CodeCleanupProfile GetDefaultProfile(CodeCleanup.DefaultProfileType type) => ourFullCleanup;

    /// <summary>The built-in profile, then each one that a settings key declares.</summary>
    public IEnumerable<CodeCleanupProfile> GetProfiles(ISettingsStore settingsStore) =>
      settingsStore.Keys.Where(key => key.StartsWith(ProfileKeyPrefix) && key.EndsWith(ProfileKeySuffix))
        .Select(key => new CodeCleanupProfile(key[ProfileKeyPrefix.Length..^ProfileKeySuffix.Length]))
        .Prepend(ourFullCleanup);
  }
}

namespace JetBrains.ReSharper.Features.Altering.CodeCleanup
{
  public interface ICodeCleanupFilesProvider
  {
    ISolution Solution { get; }
    IList<IPsiSourceFile> GetFiles();
  }

  public static class CodeCleanupRunner
  {
    private static readonly Regex ourSpaceAtLineEnd = new(@"[ \t]+(?=\r\n|\n|\r|\z)");

    /// <summary>Removes the spaces and tabs at line ends of the provider's files; a file is written only when that changes it.</summary>
    public static void CleanupFiles(ICodeCleanupFilesProvider provider, CodeCleanupProfile profile)
    {
      var logger = provider.Solution.GetComponent<ILogger>();
      logger.Info("Running code cleanup with profile '{0}'", profile.Name);
      var cleaned = provider.GetFiles().Count(file => Cleanup(file.Location.FullPath));
      logger.Info("Code cleanup finished: {0} file(s) cleaned", cleaned);
    }

    private static bool Cleanup(string path)
    {
      string text;
      Encoding encoding;
      using (var reader = new StreamReader(path, new UTF8Encoding(false), true))
      {
        text = reader.ReadToEnd();
        encoding = reader.CurrentEncoding;
      }

      var cleaned = ourSpaceAtLineEnd.Replace(text, "");
      if (cleaned == text)
        return false;
      File.WriteAllText(path, cleaned, encoding);
      return true;
    }
  }
}
