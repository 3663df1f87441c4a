/*
 * Recomputes the two timeout values of the section each time the errors tab is activated and
 * exposes the section's three handler view models for binding. The timeouts are derived from the
 * section's current sample periods. When a top-level device with at least one option exists, they
 * use that option's capability multipliers. Otherwise, they use fixed factors and offsets.
 */
using System.Linq;

namespace FenveZa.OfflineCyclicData.Tabs.Sections
{
    using FenveZa.OfflineCyclicData.Objects;
    using FenveZa.OfflineCyclicData.ViewModel;

    /// <summary>
    /// Interaction logic for ErrorsSubTab.xaml
    /// </summary>
    public partial class ErrorsSubTab: SubTab
    {
        /// <summary>
        /// Each handler property returns the section's own view model instance, so edits made
        /// through the bindings go straight into the section.
        /// </summary>
        public LateDataHandlerViewModel LateDataHandler { get { return Section.LateDataHandler; } }

        public TimeoutHandlerViewModel TimeoutHandler { get { return Section.TimeoutHandler; } }

        public TimeoutHandlerViewModel CyclicTimeoutHandler { get { return Section.CyclicTimeoutHandler; } }

        public ErrorsSubTab(TabContext context)
            :base(context)
        {
            InitializeComponent();
            Info = new TabInfo("TAB_Errors", "Errors", "Set behaviour of devices if data timesout or arrives late at a receiving node.");
            DataContext = this;
        }

        internal override void OnActivated()
        {
            // Without a section or network, the method returns before base activation runs, and
            // neither timeout is changed.
            if (Section == null || Network == null)
                return;
            // Only the first top-level device and its first option supply the capabilities. If the
            // device exists but has no options, both timeouts keep their previous values.
            var master = Network.TopLevelDevices.FirstOrDefault();
            if(master != null)
            {
                var option = master.Options.FirstOrDefault();
                if(option != null)
                {
                    // The cyclic timeout equals the slave period times the non-sync multiplier,
                    // plus the minimum addition. The sync timeout below equals the master period
                    // times the sync multiplier, with no addition. Both results are cast to uint.
                    uint timeout = (uint)((Section.SlavesSamplePeriod * option.ReadObject.DeviceCapabilities.NonSyncCapabilities.DefaultTimeoutMultiplier) + option.ReadObject.DeviceCapabilities.NonSyncCapabilities.MinimumTimeoutAddition);
                    Section.CyclicTimeoutHandler.Timeout = timeout;
                    timeout = (uint)(Section.MasterSamplePeriod * option.ReadObject.DeviceCapabilities.SyncCapabilities.DefaultTimeoutMultiplier);
                    Section.TimeoutHandler.Timeout = timeout;
                }
            }
            else
            {
                // Fallback formulas: a slave period of 1000 gives 1000 × 2 + 5000 = 7000, and a
                // master period of 1000 gives 1000 × 3 + 500 = 3500.
                Section.CyclicTimeoutHandler.Timeout = ((uint)Section.SlavesSamplePeriod * 2u) + 5000u;
                Section.TimeoutHandler.Timeout = ((uint)Section.MasterSamplePeriod * 3u)+ 500u;
            }
            base.OnActivated();
        }
    }
}
