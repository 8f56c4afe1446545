// Stand-in for the host platform's utility layer: annotations, paths, wildcards, versions, collections,
// console output, lifetimes and properties. Only the members that the tool or the stand-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using JetBrains.Util;

namespace JetBrains.Annotations
{
  public sealed class NotNullAttribute : Attribute { }
  public sealed class CanBeNullAttribute : Attribute { }
  public sealed class ItemNotNullAttribute : Attribute { }
}

namespace JetBrains.Util
{
  public enum LoggingLevel { ERROR, WARN, INFO, VERBOSE }

  public interface ILogger
  {
    void Log(LoggingLevel level, string message);
  }

  public static class LoggerEx
  {
    public static void Error(this ILogger logger, string format, params object[] args) => logger.Log(LoggingLevel.ERROR, Format(format, args));
    public static void ErrorOuterWorld(this ILogger logger, string format, params object[] args) => logger.Error(format, args);
    public static void Warn(this ILogger logger, string format, params object[] args) => logger.Log(LoggingLevel.WARN, Format(format, args));
    public static void Info(this ILogger logger, string format, params object[] args) => logger.Log(LoggingLevel.INFO, Format(format, args));
    public static void Verbose(this ILogger logger, string format, params object[] args) => logger.Log(LoggingLevel.VERBOSE, Format(format, args));

    /// <summary>A message without arguments is taken as it is, braces and all.</summary>
    public static string Format(string format, object[] args) => args.Length == 0 ? format : string.Format(format, args);
  }

  public sealed class Lifetime
  {
    public bool IsAlive { get; internal set; } = true;
  }

  public sealed class FileSystemPath
  {
    public static readonly FileSystemPath Empty = new("");

    private FileSystemPath(string path) => FullPath = path;

    public string FullPath { get; }
    public bool IsEmpty => FullPath.Length == 0;
    public bool ExistsFile => File.Exists(FullPath);
    public FileSystemPath Directory => new(Path.GetDirectoryName(FullPath) ?? "");
    public string NameWithoutExtension => Path.GetFileNameWithoutExtension(FullPath);

    public static FileSystemPath Parse(string path) => new(Path.GetFullPath(path));
    public static FileSystemPath TryParse(string path) => string.IsNullOrEmpty(path) ? Empty : new FileSystemPath(path);

    /// <summary>A relative path is taken from this folder; an absolute one stays as it is.</summary>
    public FileSystemPath Combine(string path) => Parse(Path.Combine(FullPath, path));
    public FileSystemPath RemovePrefix(FileSystemPath prefix) => new(Path.GetRelativePath(prefix.FullPath, FullPath));
    public string PathWithCurrentPlatformSeparators() => FullPath.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);

    public static FileSystemPath operator /(FileSystemPath path, RelativePath relative) => path.Combine(relative.Value);
    public static FileSystemPath operator /(FileSystemPath path, string relative) => path.Combine(relative);
    public override string ToString() => FullPath;
  }

  public sealed record RelativePath(string Value)
  {
    public static RelativePath Parse(string path) => new(path.Replace('\\', '/'));
    public override string ToString() => Value;
  }

  /// <summary>'*' and '?' stay within one folder, '**' spans folders ("a/**/b" also takes "a/b"); '/' and '\' are alike.</summary>
  public sealed class PathWildcard
  {
    private readonly Regex myRegex;

    public PathWildcard(string pattern)
    {
      var body = Regex.Replace(pattern.Replace('\\', '/'), @"\*\*/|\*\*|\*|\?|[^*?]+", part => part.Value switch
      {
        "**/" => "(.*/)?",
        "**" => ".*",
        "*" => "[^/]*",
        "?" => "[^/]",
        _ => Regex.Escape(part.Value)
      });
      myRegex = new Regex("^" + body + "$");
    }

    public bool Matches(string path) => myRegex.IsMatch(path.Replace('\\', '/'));
  }

  public sealed record Version2(int Major, int Minor) : IComparable<Version2>
  {
    /// <summary>Null when the text is not at least "major.minor".</summary>
    public static Version2 TryParse(string text) => Version.TryParse(text, out var version) ? new Version2(version.Major, version.Minor) : null;
    public int CompareTo(Version2 other) => (Major, Minor).CompareTo((other.Major, other.Minor));
    public override string ToString() => $"{Major}.{Minor}";
  }

  public sealed class JetSemanticVersion
  {
    private readonly string myText;

    private JetSemanticVersion(Version core, string text)
    {
      Major = core.Major;
      Minor = core.Minor;
      myText = text;
    }

    public int Major { get; }
    public int Minor { get; }

    /// <summary>"major.minor.patch", then an optional "-prerelease" and "+build".</summary>
    public static JetSemanticVersion Parse(string text) => new(Version.Parse(text.Split('-', '+')[0]), text);
    public override string ToString() => myText;
  }

  public static class EmptyArray
  {
    public static T[] GetInstance<T>() => Array.Empty<T>();
  }

  public static class EmptyList<T>
  {
    public static readonly IList<T> Instance = Array.Empty<T>();
  }

  public class LocalList<T> : List<T>
  {
    public IList<T> ResultingList() => this;
  }

  public static class UtilEx
  {
    public static bool IsEmpty(this string text) => string.IsNullOrEmpty(text);
    public static bool IsNullOrEmpty(this FileSystemPath path) => path == null || path.IsEmpty;

    public static string GetAssemblyCustomBuildProperty_SemanticVersion(this Assembly assembly) =>
      assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(attribute => attribute.Key == "SemanticVersion").Value;
  }
}

namespace JetBrains.Util.Extension
{
  public static class CollectionEx
  {
    public static bool CountIs<T>(this IEnumerable<T> items, int count) => items.Take(count + 1).Count() == count;
    public static bool HasMoreThan<T>(this IEnumerable<T> items, int count) => items.Skip(count).Any();
    public static bool IsNullOrWhitespace(this string text) => string.IsNullOrWhiteSpace(text);
  }
}

namespace JetBrains.Util.Console
{
  public static class OutputUtil
  {
    public static void WriteLineOutput(string format, params object[] args) => System.Console.Out.WriteLine(LoggerEx.Format(format, args));
  }
}

namespace JetBrains.Util.Special.GeneralUtil
{
  public static class QuoteEx
  {
    public static string QuoteIfNeeded(this FileSystemPath path) => path.FullPath.Contains(' ') ? $"\"{path}\"" : path.FullPath;
  }
}

namespace JetBrains.Lifetimes
{
  public sealed class LifetimeDefinition
  {
    public Lifetime Lifetime { get; } = new();
    /// <summary>
    /// In this stub, terminating only marks the lifetime dead. It runs no termination actions and
    /// ends no nested lifetimes, unlike JetBrains.Lifetimes, whose Terminate runs the actions
    /// registered on the lifetime and terminates the lifetimes nested in it.
    /// </summary>
    public void Terminate() => Lifetime.IsAlive = false;
  }
}

namespace JetBrains.DataFlow
{
  public interface IProperty<T>
  {
    T Value { get; set; }
    event Action<T> Change;
  }

  public class Property<T> : IProperty<T>
  {
    private T myValue;

    public Property(Lifetime lifetime, string name) { }

    public event Action<T> Change;

    public T Value
    {
      get => myValue;
      set
      {
        myValue = value;
        Change?.Invoke(value);
      }
    }

    public void SetValue(T value) => Value = value;
  }

  public static class PropertyEx
  {
    /// <summary>A property that always holds the opposite of the source.</summary>
    public static IProperty<bool> Invert(this IProperty<bool> source, Lifetime lifetime)
    {
      var inverted = new Property<bool>(lifetime, "Inverted") { Value = !source.Value };
      source.Change += value => inverted.Value = !value;
      return inverted;
    }
  }

  public interface ISimpleSignal { }

  public class SimpleSignal : ISimpleSignal
  {
    public SimpleSignal(Lifetime lifetime, string name) { }
  }
}
