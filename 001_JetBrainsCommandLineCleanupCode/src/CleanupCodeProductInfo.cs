/*
 * Supplies the cleanup tool's fixed product identity to the host framework through
 * ICommandLineProductInfo and IProductInfo. Every member is virtual, so a subclass can override
 * any single value.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Environment;
using JetBrains.Util;
using System;
using System.Drawing;

namespace JetBrains.CommandLine.CleanupCode
{
    public class CleanupCodeProductInfo : ICommandLineProductInfo, IProductInfo
    {
        public virtual string ProductTechnicalName
        {
            get { return "CleanupCode"; }
        }

        public virtual string ProductPresentableName
        {
            get { return "Cleanup Code"; }
        }

        public virtual string CompanyNameLegal
        {
            get { return "Toolvendor, Inc"; }
        }

        public virtual string CompanyName
        {
            get { return "Toolvendor"; }
        }

        public virtual JetSemanticVersion Version
        {
            // Parsed again on each read from the semantic-version build property on the assembly
            // of the runtime type. A subclass declared in another assembly therefore reports that
            // assembly's version.
            get { return JetSemanticVersion.Parse(GetType().Assembly.GetAssemblyCustomBuildProperty_SemanticVersion()); }
        }

        public virtual string VersionMarketingString
        {
            get
            {
                return GlobalDefines.FullMarketingVersionString;
            }
        }

        public virtual string ProductUrl
        {
            get { return "http://www.toolvendor.example/resharper/features/command-line.html"; }
        }

        public virtual string ProductTwitterUrl
        {
            // No social link is supplied, so callers receive null.
            get { return null; }
        }

        public virtual string ProductUrlEvaluate
        {
            get { return "http://www.toolvendor.example/resharper/features/command-line.html"; }
        }

        public virtual Icon ProductIcon
        {
            // No icon is supplied, so consumers receive null.
            get { return null; }
        }

        public virtual DateTime BuildDate
        {
            // Evaluated at each read, so the reported build date is the current local time, not a
            // stored value.
            get { return DateTime.Now; }
        }

        public virtual DateTime SubscriptionCheckDate
        {
            // Subscription checks use a fixed licensing constant instead of BuildDate.
            get { return UltimateLicensingConstants.ProductBuiltDateUsedForSubscriptionCheck; }
        }
    }
}
