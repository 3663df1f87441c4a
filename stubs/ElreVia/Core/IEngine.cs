// Stand-in for the host platform: the engine: projects, main frame, message service, start and end.
using System;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.Core
{
    public interface IEngine
    {
        IProjects Projects { get; }

        IFrame Frame { get; set; }

        IMessageService MessageService { get; }

        void Initialize();

        void Shutdown();

        object InvokeInPrimaryThread(Delegate method, object[] args, bool bAsync);
    }
}
