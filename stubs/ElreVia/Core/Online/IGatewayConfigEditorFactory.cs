// Stand-in for the host platform: a gateway driver's own editor of its parameters.
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface IGatewayConfigEditorFactory
    {
        /// <summary>The driver whose parameters the editor edits.</summary>
        Guid DriverGuid { get; }

        IGatewayConfigEditor CreateEditor();
    }
}
