/*
 * Pairs a command GUID with the callback command object that belongs to it; both values are fixed
 * at construction and are read-only afterwards.
 */
using System;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Commands;

namespace FenveZa.Elrevia.Customisation.OperationMonitor
{
    internal class CallbackCommandHandler
    {
        internal Guid CmdId { get; }
        internal ICallbackCommand CallbackCommand { get; }

        internal CallbackCommandHandler(Guid cmd, ICallbackCommand callbackCmd)
        {
            CmdId = cmd;
            CallbackCommand = callbackCmd;
        }
    }
}
