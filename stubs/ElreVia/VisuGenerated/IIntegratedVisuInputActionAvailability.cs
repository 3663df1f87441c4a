// Stand-in for the host platform: how an input action is available in the integrated visualization.
using System;

namespace _3S.ElreVia.VisuGenerated
{
    public enum IIntegratedVisuInputActionAvailability
    {
        Available,
        AvailableWithoutCodegenChange,
        Identical,
        NotAllowed
    }
}
