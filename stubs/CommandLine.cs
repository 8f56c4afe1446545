// Stand-in for the host's command-line layer: parsing, option binding, help, version, config files,
// the console logger and the tool settings that the tool's own classes derive from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using JetBrains.Application;
using JetBrains.Application.Hosting;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util.Logging;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util.Options;
using JetBrains.Util;
using JetBrains.Util.Console;

namespace JetBrains.Application.Hosting
{
  public interface ICommandLine
  {
    IList<string> NonKeyedParameters { get; }
    bool IsKeyDefined(string key);
    string GetValue(string key);
  }

  /// <summary>"--key=value", "-k=value" and "--flag" are keys; anything else is a non-keyed parameter. Quotes are removed.</summary>
  public sealed class ParsedCommandLine : ICommandLine
  {
    private readonly Dictionary<string, string> myKeys = new();

    public ParsedCommandLine(IEnumerable<string> args)
    {
      foreach (var arg in args)
      {
        var key = Regex.Match(arg, "^--?([^=]+)(?:=(.*))?$", RegexOptions.Singleline);
        if (key.Success)
          myKeys[key.Groups[1].Value] = key.Groups[2].Success ? key.Groups[2].Value.Trim('"') : null;
        else
          NonKeyedParameters.Add(arg.Trim('"'));
      }
    }

    public IList<string> NonKeyedParameters { get; } = new List<string>();
    public bool IsKeyDefined(string key) => myKeys.ContainsKey(key);
    public string GetValue(string key) => myKeys.GetValueOrDefault(key);
  }
}

namespace JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util.Logging
{
  public interface IToolLogger
  {
    void Log(string category, LoggingLevel level, string message);
  }

  /// <summary>The process's one console logger; each line begins with its level.</summary>
  public sealed class ConsoleToolLogger : ILogger, IToolLogger
  {
    public static readonly ConsoleToolLogger Instance = new();

    public LoggingLevel Level { get; set; } = LoggingLevel.INFO;

    public void Log(LoggingLevel level, string message)
    {
      if (level <= Level)
        System.Console.Out.WriteLine("{0}: {1}", level, message);
    }

    public void Log(string category, LoggingLevel level, string message) => Log(level, message);
  }
}

namespace JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util.Options
{
  public sealed class OptionAttribute : Attribute
  {
    public string Key { get; set; }
    public string ShortKey { get; set; }
    public string Description { get; set; }
  }

  public static class OptionsUtils
  {
    public static FileSystemPath ToAbsolute(FileSystemPath directory, string path) =>
      string.IsNullOrEmpty(path) ? FileSystemPath.Empty : directory.Combine(path);
  }
}

namespace JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util
{
  public enum ParseCommandLineResult { OK, ERROR, Help, Failed }

  public interface IProductCommandLineArguments
  {
    LoggingLevel? Verbosity { get; }
    string Serialize();
  }

  public interface IProductCommandLineArguments<out T> : IProductCommandLineArguments
  {
    T SettingsRaw { get; }
    ParseCommandLineResult CommandLineResult { get; }
  }

  public interface ICodeSettingsDataWithExtensions
  {
    string[] Extensions { get; }
  }
}

namespace JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.BatchTool.Settings
{
  public class SettingsData
  {
    public string SolutionFile { get; set; }

    [Option(Key = "caches-home", Description = "Folder to keep the solution caches in (default: a folder under the system temp folder)")]
    public string CachesHomeDirectory { get; set; }

    [Option(Key = "toolset", Description = "MSBuild toolset version to use, such as 18.9 (default: the highest found)")]
    public string Toolset { get; set; }

    [Option(Key = "debug", Description = "Log at VERBOSE and dump the platform, the SDKs and the options")]
    public bool Debug { get; set; }

    [Option(Key = "verbosity", Description = "Log level: ERROR, WARN, INFO or VERBOSE (default: INFO)")]
    public LoggingLevel? Verbosity { get; set; }

    [XmlIgnore] [Option(Key = "help", ShortKey = "h", Description = "Show this help and exit")]
    public bool ShowHelp { get; set; }

    [XmlIgnore] [Option(Key = "version", Description = "Show the version and exit")]
    public bool ShowVersion { get; set; }

    [Option(Key = "no-updates", Description = "Don't check for updates")]
    public bool NoUpdates { get; set; }

    [XmlIgnore] [Option(Key = "config", Description = "Read the options from this XML file first (see config-create)")]
    public string Config { get; set; }

    [XmlIgnore] [Option(Key = "config-create", Description = "Write the options given to this XML file and exit")]
    public string ConfigCreate { get; set; }

    public string[] Extensions { get; set; }
  }

  public interface ICommandLineToolSettings
  {
    bool NoCheckForUpdates { get; }
    FileSystemPath CustomSettingsProfilePath { get; }
  }

  /// <summary>
  /// Binds the [Option] properties of T: the file of "--config" first, then the keys given. Help and version
  /// end in Help; else ProcessSettings decides, and "--config-create" then writes the options and ends in Help.
  /// </summary>
  public abstract class ProductCommandLineArguments<T> : IProductCommandLineArguments<T> where T : SettingsData, new()
  {
    private static readonly (PropertyInfo Property, OptionAttribute Option)[] ourOptions = typeof(T).GetProperties()
      .Select(property => (property, property.GetCustomAttribute<OptionAttribute>()))
      .Where(option => option.Item2 != null).ToArray();

    protected ProductCommandLineArguments(IToolLogger logger, IHostProductInfo hostProductInfo, ICommandLine commandLine)
    {
      Logger = logger;
      var config = commandLine.GetValue("config");
      SettingsRaw = config == null ? new T() : (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(File.ReadAllText(config)));
      foreach (var (property, option) in ourOptions)
      {
        var key = new[] { option.Key, option.ShortKey }.FirstOrDefault(name => name != null && commandLine.IsKeyDefined(name));
        if (key == null)
          continue;
        var text = commandLine.GetValue(key);
        property.SetValue(SettingsRaw, property.PropertyType == typeof(bool) ? text == null || bool.Parse(text)
          : property.PropertyType == typeof(LoggingLevel?) ? Enum.Parse<LoggingLevel>(text, true) : text);
      }

      if (IsShowHelp())
      {
        ShowHelp();
        CommandLineResult = ParseCommandLineResult.Help;
      }
      else if (IsShowVersion())
      {
        OutputUtil.WriteLineOutput("{0} {1}", hostProductInfo.ProductPresentableName, hostProductInfo.VersionMarketingString);
        CommandLineResult = ParseCommandLineResult.Help;
      }
      else if (ProcessSettings(commandLine) == ParseCommandLineResult.ERROR)
        CommandLineResult = ParseCommandLineResult.Failed;
      else if (commandLine.IsKeyDefined("config-create"))
      {
        File.WriteAllText(SettingsRaw.ConfigCreate, Serialize());
        CommandLineResult = ParseCommandLineResult.Help;
      }
      else
        CommandLineResult = ParseCommandLineResult.OK;
    }

    protected IToolLogger Logger { get; }
    public T SettingsRaw { get; }
    public ParseCommandLineResult CommandLineResult { get; }
    public virtual LoggingLevel? Verbosity => SettingsRaw.Verbosity;

    protected abstract ParseCommandLineResult ProcessSettings(ICommandLine commandLine);
    protected abstract bool IsShowHelp();
    protected abstract bool IsShowVersion();

    protected virtual void ShowHelp()
    {
      OutputUtil.WriteLineOutput("Options:");
      foreach (var (_, option) in ourOptions)
        OutputUtil.WriteLineOutput("  --{0}{1}: {2}", option.Key, option.ShortKey == null ? "" : " (-" + option.ShortKey + ")", option.Description);
    }

    public string Serialize()
    {
      var stream = new MemoryStream();
      using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
        new XmlSerializer(typeof(T)).Serialize(writer, SettingsRaw);
      return Encoding.UTF8.GetString(stream.ToArray());
    }
  }

  /// <summary>Keeps the parsed options (null unless parsing ended OK) and the folder the tool started in.</summary>
  public abstract class CommandLineToolSettings<T> : ICommandLineToolSettings where T : SettingsData, new()
  {
    protected readonly T myData;
    protected readonly FileSystemPath myStartupDirectory = FileSystemPath.Parse(System.Environment.CurrentDirectory);

    protected CommandLineToolSettings(ICommandLine commandLine, ProductCommandLineArguments<T> arguments) =>
      myData = arguments.CommandLineResult == ParseCommandLineResult.OK ? arguments.SettingsRaw : null;

    public bool NoCheckForUpdates => myData?.NoUpdates == true;

    /// <summary>The custom settings file, taken from the startup folder; empty when none is given.</summary>
    public FileSystemPath CustomSettingsProfilePath => OptionsUtils.ToAbsolute(myStartupDirectory, GetCustomSettingsProfile());

    protected abstract string GetCustomSettingsProfile();
  }
}
