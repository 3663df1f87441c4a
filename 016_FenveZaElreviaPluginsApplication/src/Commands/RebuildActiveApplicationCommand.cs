/*
 * Reuses all behaviour of GenerateCodeForActiveApplicationCommand and changes only
 * OriginalCommandGuid, which returns Guids.CommandGuids.Elrevia.RebuildActiveApplicationCommand,
 * so the inherited logic is paired with a different command GUID.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using FenveZa.MachineControlStudio.Common;
using Guids = FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Commands;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    [TypeGuid("{95B1E551-1E97-4A67-9117-4644EC47E753}")]
    public class RebuildActiveApplicationCommand : GenerateCodeForActiveApplicationCommand
    {
        public override Guid OriginalCommandGuid
        {
            get { return Guids.CommandGuids.Elrevia.RebuildActiveApplicationCommand; }
        }
    }
}
