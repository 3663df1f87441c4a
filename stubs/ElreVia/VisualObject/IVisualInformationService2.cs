// Stand-in for the host platform: a visualization object interface.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualInformationService2
    {
        EDisplayVariant GetCurrentDisplayVariants(int nProjectHandle, Guid applicationGuid);
    }
}
