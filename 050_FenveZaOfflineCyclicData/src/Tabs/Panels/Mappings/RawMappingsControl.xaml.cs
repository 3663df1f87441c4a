namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings
{
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using FenveZa.OfflineCyclicData.Properties;

    /// <summary>
    /// Interaction logic for RawMappingsControl.xaml.
    /// </summary>
    public partial class RawMappingsControl : MappingControlBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RawMappingsControl"/> class.
        /// </summary>
        public RawMappingsControl()
        {
            // All behaviour comes from the XAML and MappingControlBase; this control does not
            // override the device or read-only hooks.
            this.InitializeComponent();
        }
    }
}
