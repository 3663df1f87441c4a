// Stand-in for the host platform: the web visualization files of an application: the files of each application.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IWebvisuFileProvider
    {
        void AssureInformationAvailable(Guid applicationGuid);

        IWebvisuFileApplicationInformation GetInformation(Guid applicationGuid);
    }
}
