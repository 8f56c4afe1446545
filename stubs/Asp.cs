// Stand-in for the host's ASP language support, which it does not have: the types that the tool's
// LinqToXsd manager derives from and takes. Nothing activates ILanguageAspZone, so that manager is never created.
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Threading;
using JetBrains.Application.changes;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel.Storage;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.ProjectModel.Tasks;
using JetBrains.Util;

namespace JetBrains.Application.changes
{
  public sealed class ChangeManager { }
}

namespace JetBrains.DocumentManagers
{
  public sealed class DocumentManager { }
}

namespace JetBrains.DocumentModel.Storage
{
  public interface IDocumentStorageHelpers { }
}

namespace JetBrains.ProjectModel.Model2.Transaction
{
  public interface IEnsureWritableHandler { }
}

namespace JetBrains.ReSharper.Psi.Asp
{
  public interface ILanguageAspZone : IZone { }
}

namespace JetBrains.ReSharper.Psi.Asp.Impl.Generate.LinqToXsd
{
  public abstract class LinqToXsdSupportManager
  {
    protected LinqToXsdSupportManager(ISolution solution, ILogger logger, IShellLocks locks, ChangeManager changeManager,
      DocumentManager documentManager, Lifetime lifetime, IDocumentStorageHelpers documentStorageHelpers,
      IEnsureWritableHandler ensureWritableHandler, ISolutionLoadTasksScheduler scheduler) { }

    protected virtual bool Sync => false;
  }
}
