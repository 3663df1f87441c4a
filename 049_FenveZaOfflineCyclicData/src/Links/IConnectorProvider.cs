/*
 * A disposable source of IConnector objects, requested for reading or for modification.
 */
using System;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.OfflineCyclicData.Links
{
    public interface IConnectorProvider : IDisposable
    {
        bool HasConnector { get; }

        IConnector GetConnector(bool toModify);

	    void SetObject();	
    }
}
