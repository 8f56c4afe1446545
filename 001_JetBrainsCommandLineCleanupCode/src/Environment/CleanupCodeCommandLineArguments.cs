/*
 * Checks and interprets the cleanup tool's command line. ProcessSettings takes the positional
 * arguments as a possible solution file. It rejects missing or ambiguous input with a logged
 * negative verdict plus usage text. It then splits the semicolon-separated include and exclude
 * settings into path wildcard arrays. The remaining overrides decide help, version and log
 * verbosity from the same parsed settings object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.HostParameters;
using JetBrains.Application.Hosting;
using JetBrains.CommandLine.CleanupCode.Environment.Settings;
using JetBrains.Diagnostics;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.BatchTool.Settings;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util;
using JetBrains.Util;
using JetBrains.Util.Console;
using JetBrains.Util.Extension;

namespace JetBrains.CommandLine.CleanupCode.Environment
{
  [EnvironmentComponent]
  public sealed class CleanupCodeCommandLineArguments : ProductCommandLineArguments<CleanupCodeSettingsData>,
    IProductCommandLineArguments<SettingsData>
  {
    private static readonly string ExeName;
    /// <summary>
    /// Recognised solution extensions, compared with the library's file-system path equality rather
    /// than plain ordinal string comparison.
    /// </summary>
    private static readonly HashSet<string> ourSolutionExtensions = new(FileSystemDefinition.PathStringEquality) { ".sln", ".slnf" };

    /// <summary>
    /// The executing assembly's name, used only to build the usage, help and example lines.
    /// </summary>
    static CleanupCodeCommandLineArguments() => 
      ExeName = Assembly.GetExecutingAssembly().GetName().Name;

    // WildCardArray are [CanBeNull] because of the 'ProcessSettings' implementation
    [CanBeNull] public PathWildcard[] IncludeWildcards { get; private set; }
    [CanBeNull] public PathWildcard[] ExcludeWildcards { get; private set; }

    public CleanupCodeCommandLineArguments(ILogger logger, IHostProductInfo hostProductInfo,
      IProductCommandLine commandLine, [CanBeNull] ConsoleLoggerMixin consoleLoggerMixin = null,
      [CanBeNull] IComponentContainer componentContainer = null,
      [CanBeNull] EnvironmentPartCatalogSet partCatalogSet = null,
      [CanBeNull] IContainerComposing containerComposing = null) : base(logger,
      hostProductInfo, commandLine, consoleLoggerMixin, componentContainer, partCatalogSet,
      containerComposing)
    {
    }

    /// <summary>
    /// Affirmative verdicts leave the wildcards set or null. Negative ones are logged and followed
    /// by usage text before returning.
    /// </summary>
    protected override ProductCanBeStartedVerdict ProcessSettings(ICommandLine commandLine)
    {
      // Quotes are stripped before parsing, so "C:\src\A.sln" yields ".sln" and becomes
      // SolutionFile. A single .csproj argument is neither assigned nor rejected here.
      var files = commandLine.NonKeyedParameters;
      // Only one solution file can be used
      if (files.CountIs(1) && ourSolutionExtensions.Contains( 
            FileSystemPath.TryParse(files[0].Unquote())
              .ExtensionWithDot) // cannot be null because of the indexing 0 in files[0]
         )
        SettingsRaw.SolutionFile = files.Single();
      // Let's try to see if a solution file is actually in the files
      // In this case, the below code would give the very same result as using files.Single(), giving user a better
      // error message
      else if (files.HasMoreThan(1))
      {
        // With two or more arguments, any solution-like one makes the whole set ambiguous. Several
        // non-solution arguments fall through without error.
        var hasSolutionFile = files.Any(s =>
          ourSolutionExtensions.Contains(FileSystemPath.TryParse(s.Unquote()).ExtensionWithDot));
        if (hasSolutionFile)
        {
          var verdict = LogVerdict(ProductCanBeStartedVerdict.NegativePermanentByError("Specify only one solution file", 1));
          ShowUsage();
          AdvertiseHelp();
          return verdict;
        }
      }

      var solutionFile = SettingsRaw.SolutionFile;
      // Without an explicit solution, the run can still proceed through config-create or an
      // include scope.
      var hasNoExplicitSolution = solutionFile.IsEmpty();
      if (hasNoExplicitSolution)
      {
        // Returns before the wildcard parsing below, so IncludeWildcards and ExcludeWildcards stay
        // null in this mode.
        var configCreate = commandLine.IsKeyDefined("config-create");
        if (configCreate)
          return LogVerdict(ProductCanBeStartedVerdict.Affirmative(null));

        // Fails only when there are no positional arguments and no include scope. An include value
        // alone lets the run continue without a solution.
        var hasNoParamsDefined = files.IsEmpty() && SettingsRaw.Include.IsNullOrWhitespace();
        if (hasNoParamsDefined)
        {
          var verdict = LogVerdict(ProductCanBeStartedVerdict.NegativePermanentByError("Solution file is not specified", 1));
          ShowUsage();
          AdvertiseHelp();
          return verdict;
        }
      }

      var include = SettingsRaw.Include;
      if (!include.IsNullOrWhitespace())
      {
        IncludeWildcards = include.Split(';', StringSplitOptions.RemoveEmptyEntries)
          .Select(s => new PathWildcard(s.ToString()))
          .ToArray();
      }
      
      var exclude = SettingsRaw.Exclude;
      if (!exclude.IsNullOrWhitespace())
      {
        ExcludeWildcards = exclude.Split(';', StringSplitOptions.RemoveEmptyEntries)
          .Select(s => new PathWildcard(s.ToString()))
          .ToArray();
      }
      
      return LogVerdict(ProductCanBeStartedVerdict.Affirmative(null));
    }

    // SettingsRaw must have been initialized by now
    protected override bool IsShowHelp() => SettingsRaw?.ShowHelp == true;
    /// <summary>
    /// The null-conditional check yields false while settings are not yet parsed, instead of
    /// throwing.
    /// </summary>
    protected override bool IsShowVersion() => SettingsRaw?.ShowVersion == true;

    /// <summary>
    /// Prints the usage line before the base help text and appends a sample invocation.
    /// </summary>
    protected override void ShowHelp()
    {
      ShowUsage();

      base.ShowHelp();
      OutputUtil.WriteLineOutput("Example:");
      OutputUtil.WriteLineOutput($"  {ExeName} --caches-home=\"C:\\Temp\\Cache\" \"C:\\src\\MySolution.sln\"");
    }
    
    /// <summary>
    /// The debug flag forces VERBOSE whatever Verbosity says. Otherwise the configured level is
    /// used, or null when settings are absent.
    /// </summary>
    protected override LoggingLevel? Verbosity => SettingsRaw?.Debug == true ? LoggingLevel.VERBOSE : SettingsRaw?.Verbosity;

    private static void ShowUsage() => OutputUtil.WriteLineOutput($"Usage: {ExeName} [options] [solution or project file]");
    private static void AdvertiseHelp() => OutputUtil.WriteLineOutput($"Show help: {ExeName} --help");
    
    #region Implementation of IProductCommandLineArguments
    /// <summary>
    /// Exposes the cleanup-specific settings through the non-generic SettingsData view that the
    /// interface expects.
    /// </summary>
    SettingsData IProductCommandLineArguments<SettingsData>.SettingsRaw => base.SettingsRaw;
    #endregion
  }
}
