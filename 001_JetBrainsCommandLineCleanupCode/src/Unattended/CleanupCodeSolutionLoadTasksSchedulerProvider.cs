/*
 * Overrides the solution-host scheduler provider so that each request gets a new
 * SolutionLoadTasksSchedulerSync built on the shell locks received at construction.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel.ProjectsHost.SolutionHost.Impl;
using JetBrains.ProjectModel.Tasks;

namespace JetBrains.CommandLine.CleanupCode.Unattended
{
    [ShellComponent]
    internal class CleanupCodeSolutionLoadTasksSchedulerProvider : SolutionHostLoadTasksSchedulerProvider
    {
        private readonly IShellLocks myLocks;

        public CleanupCodeSolutionLoadTasksSchedulerProvider([NotNull] IShellLocks locks)
            : base(locks)
        {
            // The locks are kept here as well as passed to the base, because GetTasksScheduler
            // needs them. A null argument throws here.
            myLocks = locks ?? throw new ArgumentNullException(nameof(locks));
        }

        public override ISolutionLoadTasksScheduler GetTasksScheduler()
        {
            // A new scheduler is created on every call and none is cached.
            return new SolutionLoadTasksSchedulerSync(myLocks);
        }
    }
}
