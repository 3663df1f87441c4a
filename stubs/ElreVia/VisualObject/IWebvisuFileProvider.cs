// Stand-in for the host platform: the files of an application's web visualization.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IWebvisuFileProvider
    {
        /// <summary>Makes the files of the application's web visualization known (generates what is missing).</summary>
        void AssureInformationAvailable(Guid applicationGuid);

        IWebvisuFileApplicationInformation GetInformation(Guid applicationGuid);
    }
}
