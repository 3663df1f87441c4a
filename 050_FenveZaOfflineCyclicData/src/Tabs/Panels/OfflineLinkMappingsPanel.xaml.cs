namespace FenveZa.OfflineCyclicData.Tabs.Panels
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for OfflineLinkMappingsPanel.xaml
    /// </summary>
    public partial class OfflineLinkMappingsPanel : NetworkLinkTabItem
    {
        /// <summary>
        /// The <see cref="DependencyProperty"/> used to determine the state of the IecObjectMappings mode.
        /// </summary>
        public static readonly DependencyProperty IecObjectMappingsProperty
            = DependencyProperty.Register(nameof(IecObjectMappings), typeof(bool), typeof(OfflineLinkMappingsPanel), new PropertyMetadata(false));

        /// <summary>
        /// Initializes a new instance of the <see cref="OfflineLinkMappingsPanel"/> class.
        /// </summary>
        public OfflineLinkMappingsPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a value indicating the state of the iec objects to be mapped in the link editor.
        /// </summary>
        public bool IecObjectMappings
        {
            get
            {
                // Defaults to false through the registered metadata. Bindings and XAML set the
                // dependency property directly and bypass this wrapper, so it must only call
                // GetValue and SetValue.
                return (bool)this.GetValue(IecObjectMappingsProperty);
            }

            set
            {
                this.SetValue(IecObjectMappingsProperty, value);
            }
        }
    }
}
