using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// The service with the checks of the drive parameters and the drive ids.
    /// </summary>
    public interface IStaticSoftMotionEditor2 : IStaticSoftMotionEditor
    {
        void UpdateMapping(IIoModuleIterator iterator);

        void UpdateMapping(IConnector5 con);

        /// <summary>True when the parameters of every drive below the device are valid.</summary>
        bool ValuesCorrect(IDeviceObject3 doPlc);

        bool ValuesCorrect(IIoModuleIterator iterator);

        /// <summary>Writes the drive id to every drive and encoder below the iterator's module.</summary>
        void SetDriveId(IIoModuleIterator iterator, ushort usDriveId);
    }
}
