/*
 * Sub-tab for the section setup page that binds its XAML view to itself and passes the section's
 * synchronous flag through for two-way binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Tabs.Sections {
    /// <summary>
    /// Interaction logic for SectionSetupSubTab.xaml
    /// </summary>
    public partial class SectionSetupSubTab : SubTab {

        /// <summary>
        /// Is this a synchronous section.
        /// </summary>
        public bool IsSyncSection {
            // Reads and writes go straight to the section, so the tab keeps no copy of the flag.
            get { return Section.IsSyncSection; }
            set { Section.IsSyncSection = value; }
        }

        public SectionSetupSubTab(TabContext context) : base(context) {
            InitializeComponent();
            Info = new TabInfo("TAB_SectionWizard", "Section", "Document the section behaviour and other key information.");
            // Binding to the tab itself lets the XAML reach IsSyncSection and the inherited
            // members directly.
            DataContext = this;
        }
    }
}
