// Stand-in for the host platform: the integrated visualization's online access.
using System;

namespace _3S.ElreVia.VisuGenerated
{
    public interface IIntegratedVisuOnlineManager
    {
    }
}
