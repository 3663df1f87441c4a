using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.Selectors
{
    /// <summary>
    /// <see cref="MainContentTemplateSelector"/> type.
    /// </summary>
    internal class MainContentTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the data template to use when a single device is selected.
        /// </summary>
        public DataTemplate SingleDeviceSelector { get; set; }

        /// <summary>
        /// Gets or sets the data template to use when multiple device is selected.
        /// </summary>
        public DataTemplate MultipleDeviceSelector { get; set; }

        /// <summary>
        /// Due to overwriting of methods from base class, in signature we do have container, but we don't use it.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>
        /// Returns a <see cref="DataTemplate"/> or null.
        /// The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Any IEnumerable item, such as a set of selected devices, uses the multiple-device
            // template. Anything else, including null, uses the single-device template.
            return item is IEnumerable ? MultipleDeviceSelector : SingleDeviceSelector;
        }
    }
}
