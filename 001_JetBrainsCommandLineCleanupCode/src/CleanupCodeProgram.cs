/*
 * Entry point for the cleanup tool. Both overloads hand control to the shared CommandLineProgram
 * runner and pair the cleanup console environment zone with product information. Each returns the
 * runner's int result unchanged.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Environment.HostParameters;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Application;
using JetBrains.CommandLine.CleanupCode.Environment;
using JetBrains.Application.BuildScript.Application;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Environment;
using JetBrains.Util;
using System;
using System.Reflection;

namespace JetBrains.CommandLine.CleanupCode
{
    public class CleanupCodeProgram
    {
        /// <summary>
        /// STAThread makes the process's main thread a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static int Main([NotNull] string[] args)
        {
            // Here the product info is named by type argument, whereas the other overload takes a
            // ready instance.
            return CommandLineProgram.Run<ICleanupCodeConsoleEnvironmentZone, CleanupCodeProductInfo>("CleanupCode", args);
        }

        public static int Main(
            [NotNull] Assembly assembly,
            [NotNull] HostInfo hostInfo,
            [NotNull] ICommandLineProductInfo productInfo,
            [NotNull] string[] args)
        {
            // For hosts that load the tool themselves. The caller's assembly is passed both as the
            // program assembly and, through the mixin's lambda, to the component host.
            return CommandLineProgram.Main(assembly, typeof(ICleanupCodeConsoleEnvironmentZone), hostInfo, productInfo, args,
                new CustomComponentHostMixin(() => assembly));
        }
    }
}
