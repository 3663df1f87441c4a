// Stand-in for the host platform: an editor frame that tells its pages of changed parameters.
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditor
{
    public interface IParameterSetEditorFrame
    {
        event ParameterChangedEventHandler ParameterChanged;
    }
}
