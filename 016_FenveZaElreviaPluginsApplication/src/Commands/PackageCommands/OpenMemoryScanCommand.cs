/*
 * Declares a package command that is never shown, because HiddenPackageCommand returns false from
 * IsVisible, and whose OriginalCommandGuid is Guids.CommandGuids.Elrevia.OpenMemoryScanCommand.
 */
using System;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common;
using Guids = FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Commands;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.PackageCommands
{
    [TypeGuid("{0A8127D2-FBA3-4B51-8541-81B1593A363A}")]
    public class OpenMemoryScanCommand : HiddenPackageCommand
    {
        public override Guid OriginalCommandGuid
        {
            get { return Guids.CommandGuids.Elrevia.OpenMemoryScanCommand;}
        }
    }
}
