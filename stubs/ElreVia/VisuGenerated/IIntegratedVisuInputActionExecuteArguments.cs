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

        _3S.ElreVia.ConvertedIECCode.IVisualElementIEC VisualElementIEC { get; }

        _3S.ElreVia.VisualElem.IVisualElem VisualElem { get; }

        /// <summary>The application the visualization runs in.</summary>
        Guid OnlineApplication { get; }

        _3S.ElreVia.ConvertedIECCode.IVisuGeneratedAssemblyObjectFactory ObjectFactory { get; }
    }
}
