// Stand-in for the host platform: reads the alarm settings of an alarm table or banner element.
namespace _3S.ElreVia.VisualElem
{
    public interface IAlarmTableComplexElementDelegate
    {
        void Initialize(IVisualElem visualElem);

        string GetAlarmGroups();

        string GetAlarmClasses();

        /// <summary>The value that stands for "all groups" or "all classes".</summary>
        string GetAllValue();
    }
}
