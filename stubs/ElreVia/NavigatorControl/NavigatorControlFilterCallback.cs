// Stand-in for the host platform: whether a navigator view shows the object's node (true: it does).
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.NavigatorControl
{
    public delegate bool NavigatorControlFilterCallback(INavigatorControl control, IMetaObjectStub metaObject, object data);
}
