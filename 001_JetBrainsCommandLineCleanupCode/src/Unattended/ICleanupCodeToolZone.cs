using JetBrains.ReSharper.Feature.Services;

namespace JetBrains.CommandLine.CleanupCode.Unattended
{
  /// <summary>
  /// The cleanup tool's zone: the console zone activator turns it on, and it brings code editing with it.
  /// </summary>
  public interface ICleanupCodeToolZone : ICodeEditingZone
  {
  }
}
