// Stand-in for the host platform: the engine: the open projects, the main frame, the message
// service, and the command line it was started with.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{CC77E9ED-0860-48C2-9C48-DA9DFA16E407}")]
    [SystemInterface("_3S.ElreVia.Core.IEngine")]
    public class Engine : IEngine10
    {
        public IProjects Projects { get; } = new Projects();

        public IFrame Frame { get; set; }

        public IMessageService MessageService { get; private set; }

        public ICommandLineManager CommandLineManager { get; private set; }

        public bool IsInitialized { get; private set; }

        public bool IsConsoleReady { get; private set; }

        public bool IsShutDown { get; private set; }

        public void SetMessageService(IMessageService messageService) => MessageService = messageService;

        public void Initialize() => Initialize(null, null, null);

        public void Initialize(List<ICommandLineSwitchDescription> switches, List<ICommandLineOptionDescription> options, string[] args)
        {
            CommandLineManager = new CommandLineManager(switches, options, args == null ? new CommandLine() : new CommandLine(args));
            IsInitialized = true;
        }

        public void ReportConsoleReady() => IsConsoleReady = true;

        public void Shutdown() => IsShutDown = true;

        public object InvokeInPrimaryThread(Delegate method, object[] args, bool bAsync) => method.DynamicInvoke(args);
    }
}
