// Stand-in for the host platform: one version of the ApplicationObject interface: memory settings.
using System;

namespace _3S.ElreVia.ApplicationObject
{
    public interface IApplicationObject3 : IApplicationObject2
    {
        /// <summary>The object that gives the application's memory settings (Guid.Empty: the application itself).</summary>
        Guid MemorySettingsProvider { get; set; }
    }
}
