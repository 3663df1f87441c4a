/*
 * Base WPF user control with a Title that raises change notification, plus empty Reload and Save
 * hooks for derived editors to override.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

using FenveZa.ElreVia.Plugins.Common.Annotations;

namespace FenveZa.BririNia.Controls
{
    public class WpfBaseControl : UserControl, INotifyPropertyChanged
    {
        protected bool Rebuilding;
        private string _title;

        public string Title
        {
            get => _title;
            set
            {
                // Assigning the same title again raises no PropertyChanged event. CallerMemberName
                // fills in "Title" as the property name.
                if (value == _title)
                {
                    return;
                }
                _title = value;
                OnPropertyChanged();
            }
        }

        public virtual void Reload()
        {
        }

        public virtual void Save()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional invoke means a control with no listeners raises nothing and
            // does not fail.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
