using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// The service with the scaling of a drive and the kinds of SoftMotion modules.
    /// </summary>
    public interface IStaticSoftMotionEditor3 : IStaticSoftMotionEditor2
    {
        /// <summary>Writes the scaling of a drive opened for modification, with the ratio it gives.</summary>
        void ChangeDriveScalingSettings(IDeviceObject smDevice, uint uiScalingIncs, uint uiMotorTurns1, uint uiMotorTurns2, uint uiGearOutputTurns1, uint uiGearOutputTurns2, uint uiUnitsInApplication, bool bInvertDirection);

        bool IsSMDriveModuleType(int iModuleType);

        bool IsSMEncoderModuleType(int iModuleType);

        bool IsSMLDriveModuleType(int iModuleType);
    }
}
