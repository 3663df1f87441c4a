/*
 * Holds one random GUID, created once per process when the class is first used.
 */
using FenveZa.MachineControlStudio.Common.Helpers;
using System;

using ElreVia = global::_3S.ElreVia;


namespace FenveZa.Elrevia.Customisation.Commands
{
    class WhatsNewHelpCommand
    {
        internal static Guid CurrentNewFeatureGuid = Guid.NewGuid();
    }
}
