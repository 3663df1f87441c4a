using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.ElreVia.DralaTia.ViewModel
{
    /// <summary>
    /// Base of the objects that WPF views bind to: tells the bindings when a property changes.
    /// </summary>
    public abstract class Observable : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tells the bindings that the property has changed.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Stores the value in the field; when it differs from the old value, the change is told.
        /// </summary>
        /// <returns>True when the value changed.</returns>
        protected bool UpdateProperty<T>(string propertyName, ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
