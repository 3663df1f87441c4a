/*
 * Declares a package command that is never shown, because HiddenPackageCommand returns false from
 * IsVisible, and whose OriginalCommandGuid is
 * Guids.CommandGuids.Elrevia.CheckMemoryForActiveAppCommand.
 */
using System;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common;
using Guids = FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Commands;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.PackageCommands
{
    [TypeGuid("{8FA1B63B-CC92-4CB1-8EE9-4601D521A94A}")]
    public class CheckMemoryForActiveAppCommand : HiddenPackageCommand
    {
        public override Guid OriginalCommandGuid
        {
            get { return Guids.CommandGuids.Elrevia.CheckMemoryForActiveAppCommand; }
        }
    }
}
