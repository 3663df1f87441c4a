/*
 * Supplies a parameter set, chosen by whether it is to be modified, and the device object that
 * hosts it.
 */
using _3S.ElreVia.DeviceObject;
namespace PELTELOR.ElreVia.DeviceEditorSercos3 
{
    #region using


    #endregion

    internal interface IParameterSetProvider
    {
        IParameterSet GetParameterSet(bool bToModify);
        IDeviceObject GetHost();
    }
}
