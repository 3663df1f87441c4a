/*
 * A source of startup parameters that, given a connector, returns each parameter mapped to a
 * string.
 */
using System.Collections.Generic;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.OfflineCyclicData.StartupParameters
{
    public interface IStartupParameterProvider
    {
        string ParameterSection { get; }

        int FirstId { get; }

        int MaxParameters { get; }

        IDictionary<IStartupParameter, string> GetParameters(IConnector connector);
    }
}
