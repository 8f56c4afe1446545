/*
 * Supplies product identity for the command-line cleanup host as an environment component,
 * overriding the base component's name, company, version and link properties with fixed values.
 * The constructor adds no logic of its own and forwards every dependency to the base class.
 */
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.BuildScript;
using JetBrains.Application.Environment;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.CommandLine.CleanupCode.Environment
{
    [EnvironmentComponent]
    public class CleanupCodeProductInfo : HostProductInfoComponent
    {
        public override string ProductPresentableName => "Cleanup Code";
        public override string CompanyNameLegal => "Example Software, Inc";
        public override string CompanyName => "Example Software";

        public override string VersionMarketingString
        {
            // Read from GlobalDefines rather than written as a literal, so it tracks the build's
            // defined version.
            get { return GlobalDefines.FullMarketingVersionString; }
        }

        public override string ProductUrl => "http://www.product-vendor.example/resharper/features/command-line.html";
        /// <summary>
        /// Null means no Twitter link is reported.
        /// </summary>
        public override string ProductTwitterUrl => null;
        public override string ProductUrlEvaluate => "http://www.product-vendor.example/resharper/features/command-line.html";

        /// <summary>
        /// A caller may omit assemblyInPackage; the null default then goes to the base constructor
        /// unchanged.
        /// </summary>
        public CleanupCodeProductInfo(Lifetime lifetime, [NotNull] HostInfo hostInfo, [NotNull] ApplicationPackages applicationPackages, [NotNull] ILogger logger,
          Assembly assemblyInPackage = null)
          : base(lifetime, hostInfo, applicationPackages, logger, assemblyInPackage)
        {
        }
    }
}
