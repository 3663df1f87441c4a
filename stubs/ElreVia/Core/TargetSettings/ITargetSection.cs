// Stand-in for the host platform: a section of the target settings: its settings and sub sections.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSection
    {
        string Name { get; }

        ITargetSettingList Settings { get; }

        ITargetSectionList SubSections { get; }
    }
}
