using FenveZa.OfflineCyclicData.Tabs.Sections;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Tabs
{
    /// <summary>
    /// The network editor's tab of one section, titled with the section's name: its devices, gateways
    /// error handling, and the mappings of its links.
    /// </summary>
    public class SectionTabView : TopLevelTab
    {
        public SectionTabView(SectionViewModel section)
        {
            Section = section;
            Info = new TabInfo("TAB_Section_" + section.MetaObject.ObjectGuid, section.MetaObject.Name, "Section");
            AddTab(new WizardSubTab(TabContext.TopLevel));
            AddTab(new DevicesSubTab(TabContext.TopLevel));
            AddTab(new GatewaysSubTab(TabContext.TopLevel));
            AddTab(new ErrorsSubTab(TabContext.TopLevel));
            AddTab(new MappingsSubTab(TabContext.TopLevel));
        }
    }
}
