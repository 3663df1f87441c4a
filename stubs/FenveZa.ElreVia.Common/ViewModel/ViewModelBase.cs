// Stand-in for the maker's common library FenveZa.ElreVia.Common: the base of view models that
// tell their views when a property changes.
using System.ComponentModel;

namespace FenveZa.ElreVia.Common.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
