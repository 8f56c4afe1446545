/*
 * Solution component that reuses the platform LINQ-to-XSD support manager for the cleanup tool. It
 * passes every dependency straight to the base constructor and only overrides Sync to be true. Its
 * zone marker limits it to setups that have the ASP language zone.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.changes;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel.Storage;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.ProjectModel.Tasks;
using JetBrains.ReSharper.Psi.Asp;
using JetBrains.ReSharper.Psi.Asp.Impl.Generate.LinqToXsd;
using JetBrains.Util;

namespace JetBrains.CommandLine.CleanupCode.Unattended.Asp
{
  [SolutionComponent]
  internal class CleanupCodeLinqToXsdSupportManager : LinqToXsdSupportManager
  {
    public CleanupCodeLinqToXsdSupportManager(ISolution solution, ILogger logger, IShellLocks locks,
      ChangeManager changeManager, DocumentManager documentManager, Lifetime lifetime,
      IDocumentStorageHelpers documentStorageHelpers, IEnsureWritableHandler ensureWritableHandler,
      ISolutionLoadTasksScheduler scheduler) :
      base(solution, logger, locks, changeManager, documentManager, lifetime, documentStorageHelpers,
        ensureWritableHandler, scheduler)
    {
    }

    /// <summary>
    /// Fixed at true for every instance; this override is the only behavior the class adds to its
    /// base.
    /// </summary>
    protected override bool Sync
    {
      get { return true; }
    }
  }

  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageAspZone>
  {
  }
}
