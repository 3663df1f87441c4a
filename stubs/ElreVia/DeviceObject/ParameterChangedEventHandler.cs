// Stand-in for the host platform: handles a changed parameter.
namespace _3S.ElreVia.DeviceObject
{
    public delegate void ParameterChangedEventHandler(object sender, ParameterChangedEventArgs e);
}
