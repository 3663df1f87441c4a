/*
 * Describes one Sercos online request. It names the target by module instance and slave address,
 * and carries the timeout, the service type and an untyped service payload. Three callbacks go
 * with it: one writes request data into an IDataNodeWriter, one reads reply tags and returns a
 * bool, and one signals completion through AsyncCallback. ISercosService.SendAsyncService takes a
 * complete object of this type.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3 
{
    #region using

    using System;
    using _3S.ElreVia.Core.Online;


    #endregion

    public delegate void SercosWriterCallback(IDataNodeWriter writer, ISercosOnlineService sercosservice);
    public delegate bool SercosReaderCallback(IServiceTagReader reader, ISercosOnlineService sercosservice);

    public interface ISercosOnlineService
    {
        uint ModuleInstance { get; set; }
        ushort SlaveAddress { get; set; }
        bool IsSercosAddress { get; set; }
        uint Timeout { get; set; }
        SercosOnlineServiceType ServiceType { get; set; }
        object Service { get; set; }
        ISercosService SercosService { get; }

        Guid ReferenceNumber { get; set; }

        SercosWriterCallback WriterCallback { get; set; }
        SercosReaderCallback ReaderCallback { get; set; }
        AsyncCallback ServiceEndCallback { get; set; }
    }
}
