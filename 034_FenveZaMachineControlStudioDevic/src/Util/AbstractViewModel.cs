/*
 * Base class for editor view models. Subclasses provide loading and saving against an IConnector,
 * and this class handles change notification. LoadData runs the read-only load before the writable
 * one. PropertyChanged is raised only for real value changes, and only while EnableEvents is true.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util
{
    public abstract class AbstractViewModel : INotifyPropertyChanged
    {
        protected abstract void LoadReadOnlyData(IConnector con);
        protected abstract void LoadWritableData(IConnector con);
        public abstract void SaveData(IConnector con);

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The default of true makes every parameter change reload the model unless a subclass
        /// overrides it.
        /// </summary>
        public virtual bool CheckReload(object sender, ParameterChangedEventArgs e) { return true; }

        public bool EnableEvents
        { get; set; }

        protected void NotifyPropertyChanged(string info)
        {
            if (EnableEvents)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }
        protected bool UpdateProperty<T>(string propertyName, ref T backingStore, T newValue)
        {
            // The default equality check means an unchanged value is not stored and raises no
            // event; the return value tells the caller which case happened.
            if (EqualityComparer<T>.Default.Equals(backingStore, newValue))
                return false;

            backingStore = newValue;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        public void LoadData(IConnector con)
        {
            LoadReadOnlyData(con);
            LoadWritableData(con);
        }
    }
}
