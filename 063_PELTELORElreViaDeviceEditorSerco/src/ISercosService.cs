/*
 * Sends Sercos services to a slave identified by master and slave GUIDs and an address. A service
 * can be passed as separate arguments and callbacks, or packed into one ISercosOnlineService; a
 * close operation is also provided.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3 
{
    #region using

    using System;
    using _3S.ElreVia.Core.Online;

    #endregion

    public interface ISercosService
    {
        Guid MasterGuid { get; set; }
        Guid SlaveGuid { get; set; }
        ushort SlaveAddress { get; set; }
        bool SendSercosService(SercosOnlineServiceType serviceType, object service, SercosWriterCallback writercallback, SercosReaderCallback readercallback, AsyncCallback ServiceEndCallback);
        bool SendAsyncService(ISercosOnlineService sercosservice);
        void CloseService();
    }
}
