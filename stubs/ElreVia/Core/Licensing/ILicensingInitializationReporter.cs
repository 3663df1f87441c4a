// Stand-in for the host platform: decides, per plug-in that carries licence data, whether its
// licence is present, and what to do when some are missing (true: check again).
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Core.Licensing
{
    public interface ILicensingInitializationReporter
    {
        bool CheckLicense(PlugInInformation plugInInfo);

        bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos);
    }
}
