// Stand-in for the host's licensing interfaces: plain types only. This host checks no licence and makes no key.
using System;
using System.IO;

namespace JetBrains.Application
{
  public static class UltimateLicensingConstants
  {
    /// <summary>When this platform was built: the write time of its assembly.</summary>
    public static readonly DateTime ProductBuiltDateUsedForSubscriptionCheck = File.GetLastWriteTimeUtc(typeof(UltimateLicensingConstants).Assembly.Location);
  }
}

namespace JetBrains.Application.License2
{
  public interface ILicensedEntity { }
  public interface ISupportsEvaluation { }
  public interface ISupportsUserLicense { }
  public interface ISupportsLicenseServer { }
  public interface ISupportsJetBrainsAccount { }
}

namespace JetBrains.Application.Environment.LicenseCheck
{
  public interface IZoneLicenseChecker { }
}
