// Stand-in for the host platform: the base of a page's data model that loads from and saves to a
// connector's parameters; it reports its changes unless events are switched off.
using System.ComponentModel;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditor.Util
{
    public abstract class AbstractViewModel : IParameterDataModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool EnableEvents { get; set; } = true;

        protected void NotifyPropertyChanged(string stProperty)
        {
            if (EnableEvents)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(stProperty));
        }

        public abstract void LoadData(IConnector con);

        public abstract void SaveData(IConnector con);

        /// <summary>Every parameter change reloads the model unless it says otherwise.</summary>
        public virtual bool CheckReload(object sender, ParameterChangedEventArgs e) => true;
    }
}
