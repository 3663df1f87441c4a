// Stand-in for the host platform: whether the generic parameter page hides a parameter.
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditor
{
    public delegate bool HideParameterDelegate(IParameter parameter);
}
