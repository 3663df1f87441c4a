// Stand-in for the host platform: the alarm table delegate that names the application holding the alarm configuration.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualElem
{
    public interface IAlarmTableComplexElementDelegate3 : IAlarmTableComplexElementDelegate2
    {
        string GetAlarmConfigurationContainingApplication();

        IMetaObjectStub GetAlarmConfigurationContainingApplication(IMetaObject moVisu);
    }
}
