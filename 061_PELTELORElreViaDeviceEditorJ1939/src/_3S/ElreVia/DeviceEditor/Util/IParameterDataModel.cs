using System.ComponentModel;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditor.Util
{
    /// <summary>
    /// generic interface to define default behaviour for data models that interact within the datasource of IoConfigTreeObjectConnector
    /// </summary>
    public interface IParameterDataModel : INotifyPropertyChanged
    {
        void LoadData(IConnector con);
        void SaveData(IConnector con);

        /// <summary>
        /// Returns whether the given parameter change requires this model to reload.
        /// </summary>
        bool CheckReload(object sender, ParameterChangedEventArgs e);
    }
}
