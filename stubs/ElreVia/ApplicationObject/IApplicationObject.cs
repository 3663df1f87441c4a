// Stand-in for the host platform: an application in the project tree; its language model is the
// application's own part of the build.
using System;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ApplicationObject
{
    public interface IApplicationObject : IObject, ILanguageModelProvider
    {
        /// <summary>The device the application runs on.</summary>
        Guid DeviceGuid { get; }

        /// <summary>The object guid of the application itself.</summary>
        Guid ApplicationGuid { get; }
    }
}
