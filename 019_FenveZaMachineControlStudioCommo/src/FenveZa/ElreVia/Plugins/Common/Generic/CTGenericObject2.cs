using System.ComponentModel;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.ElreVia.Plugins.Common.Generic
{
    /// <summary>
    /// The base of the maker's stored objects (016's hidden application and performance cache
    /// manager, 052's links, sections and link devices): a generic object of the host, stored and
    /// cloned field by field as the host does.
    /// </summary>
    public class CTGenericObject2 : GenericObject2
    {
        /// <summary>Raised when a stored value of the object changes (links and mappings tell their editors).</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
