/*
 * Registers environment components for the cleanup console host. They are an initialization
 * strategy that defers startup work, the licensed-entity description used by license checks, an
 * activator that switches on the tool and PSI language zones, and a zone marker tying these to the
 * console environment zone. Each is found through its attribute rather than called directly.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.Environment.LicenseCheck;
using JetBrains.Application.License2;
using JetBrains.CommandLine.CleanupCode.Unattended;
using JetBrains.DataFlow;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Environment;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.CommandLine.CleanupCode.Environment
{
  /// <summary>
  /// Supplies a delayed initialization strategy; each call creates a new one bound to the given
  /// lifetime and to the reentrancy guard of the injected threading.
  /// </summary>
  [EnvironmentComponent]
  internal class CleanupCodeInitializationStrategyProvider : InitializationStrategyProvider
  {
    private readonly IThreading myThreading;

    public CleanupCodeInitializationStrategyProvider(IThreading threading)
    {
      myThreading = threading;
    }

    public override IInitializationStrategy InitializationStrategy(Lifetime lifetime)
    {
      return new DelayedInitializationStrategy(lifetime, myThreading.ReentrancyGuard);
    }
  }

  /// <summary>
  /// Describes the tool to license checking with fixed names and a version taken from the global
  /// build defines. Purchase URL and product code are null, and the license server and account
  /// lists are empty.
  /// </summary>
  [EnvironmentComponent]
  public class CleanupCodeLicensedEntity : ILicensedEntity, IZoneLicenseChecker
  {
    public IEnumerable<string> Signatures { get; private set; }

    public string TechnicalName
    {
      get { return "CleanupCode"; }
    }

    public string PresentableName
    {
      get { return "Cleanup Code"; }
    }

    public Version EntityVersion
    {
      get
      {
        return new Version(
          Application.BuildScript.GlobalDefines.MajorVersionNumber,
          Application.BuildScript.GlobalDefines.MinorVersionNumber);
      }
    }

    public string EntityMarketingVersionString
    {
      get
      {
        return Application.BuildScript.GlobalDefines.FullMarketingVersionString;
      }
    }

    public ISupportsEvaluation Evaluation { get; private set; }

    public ISupportsUserLicense UserLicense { get; private set; }

    public IEnumerable<ISupportsLicenseServer> LicenseServer { get; private set; }

    public IEnumerable<ISupportsJetBrainsAccount> JetBrainsAccount { get; private set; }

    public string PurchaseUrl
    {
      get { return null; }
    }

    public string ProductCode
    {
      get { return null; }
    }

    public CleanupCodeLicensedEntity()
    {
      // Signature strings are fixed at construction and exposed unchanged; the setter is private,
      // so nothing outside can replace them.
      Signatures = new[]
      {
        "ak6PkCwOtsn6Idw40JH4cIynqtAZDqh+",
        "i0pt5nkkB0Z/5WS9ScSYRML2A+kexViL"
      };
      LicenseServer = EmptyList<ISupportsLicenseServer>.Instance;
      JetBrainsAccount = EmptyList<ISupportsJetBrainsAccount>.Instance;
    }
  }

  /// <summary>
  /// Turns on both the cleanup tool zone and the PSI language zone unconditionally, since
  /// ActivatorEnabled always returns true.
  /// </summary>
  [ZoneActivator]
  internal class CleanupCodeConsoleZonesActivator :
    IActivate<ICleanupCodeToolZone>,
    IActivate<IPsiLanguageZone>
  {
    public bool ActivatorEnabled()
    {
      return true;
    }
  }

  [ZoneMarker]
  public class ZoneMarker : IRequire<ICleanupCodeConsoleEnvironmentZone>
  {
  }
}
