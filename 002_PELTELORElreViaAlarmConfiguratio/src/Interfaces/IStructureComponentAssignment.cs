using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A component of a call action's parameter structure and the value assigned to it.</summary>
    public interface IStructureComponentAssignment
    {
        string LValue { get; set; }

        string RValue { get; set; }

        TypeClass Type { get; set; }

        bool Mandatory { get; set; }
    }
}
