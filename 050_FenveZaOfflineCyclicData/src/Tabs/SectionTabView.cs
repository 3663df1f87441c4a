using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Tabs
{
    /// <summary>
    /// The network editor's tab of one section, titled with the section's name.
    /// </summary>
    public class SectionTabView : TopLevelTab
    {
        public SectionTabView(SectionViewModel section)
        {
            Section = section;
            Info = new TabInfo("TAB_Section_" + section.MetaObject.ObjectGuid, section.MetaObject.Name, "Section");
        }
    }
}
