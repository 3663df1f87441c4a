// Stand-in for the host platform: a data model that a connector editor loads from and saves to the
// connector's parameters.
using System.ComponentModel;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditor
{
    public interface IParameterDataModel : INotifyPropertyChanged
    {
        void LoadData(IConnector con);

        void SaveData(IConnector con);

        /// <summary>Whether the parameter change makes the model reload.</summary>
        bool CheckReload(object sender, ParameterChangedEventArgs e);
    }
}
