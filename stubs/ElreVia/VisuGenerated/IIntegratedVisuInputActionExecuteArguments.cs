// Stand-in for the host platform: what the integrated visualization hands an input action it executes.
using System;

namespace _3S.ElreVia.VisuGenerated
{
    public interface IIntegratedVisuInputActionExecuteArguments
    {
        IGeneratedVisualizationInstance GeneratedVisualizationInstance { get; }

        IVisualisation Visualisation { get; }

        IEnumValueLookup EnumValueLookup { get; }

        IVisuClientData ClientData { get; }
    }
}
