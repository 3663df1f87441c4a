// Stand-in for the host platform: a section of the target settings: its settings and sub sections.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSection
    {
        ITargetSettingList Settings { get; }

        ITargetSectionList SubSections { get; }
    }
}
