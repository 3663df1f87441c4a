/*
 * Declares a package command that is never shown, because HiddenPackageCommand returns false from
 * IsVisible, and whose OriginalCommandGuid is Guids.CommandGuids.Elrevia.ShowMemoryViewCommand.
 */
using System;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common;
using Guids = FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Commands;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.PackageCommands
{
    [TypeGuid("{3A032832-8E8B-44DA-AC4D-09D052DA5F3E}")]
    public class ShowMemoryViewCommand : HiddenPackageCommand
    {
        public override Guid OriginalCommandGuid
        {
            get { return Guids.CommandGuids.Elrevia.ShowMemoryViewCommand;}
        }
    }
}
