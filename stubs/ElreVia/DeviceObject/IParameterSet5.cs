// Stand-in for the host platform: one version of the ParameterSet interface: changes in one bracket.
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameterSet5 : IParameterSet2
    {
        void BeginUpdate();

        void EndUpdate();
    }
}
