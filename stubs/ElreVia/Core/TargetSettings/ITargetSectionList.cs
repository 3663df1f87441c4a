// Stand-in for the host platform: the sub sections of a target-settings section, by name or position.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSectionList : System.Collections.IEnumerable
    {
        int Count { get; }

        /// <summary>The section of the name; null when there is none.</summary>
        ITargetSection this[string stName] { get; }

        ITargetSection this[int nIndex] { get; }
    }
}
