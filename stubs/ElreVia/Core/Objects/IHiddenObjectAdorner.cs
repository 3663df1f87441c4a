// Stand-in for the host platform: decides which objects the project tree hides.

namespace _3S.ElreVia.Core.Objects
{
    public interface IHiddenObjectAdorner
    {
        bool ShouldBeHidden(IMetaObjectStub mos);
    }
}
