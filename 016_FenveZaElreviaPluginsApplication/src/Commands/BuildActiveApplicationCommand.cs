/*
 * Wraps the host's build-active-application command, identified by OriginalCommandGuid, and keeps
 * all other behaviour from GenerateCodeForActiveApplicationCommand. It overrides only the small
 * icon and that GUID.
 */
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    /// <summary>
    /// Class that implements operations for overridden Build Active Application command wrapper
    /// </summary>
    [TypeGuid("{3333D626-FF66-4004-928E-29A7DBA2815A}")]
    public class BuildActiveApplicationCommand : GenerateCodeForActiveApplicationCommand
    {
        #region Methods

        /// <summary>
        /// Ignores the wrapped command and always returns the Build resource icon.
        /// </summary>
        public override Icon GetSmallIcon(ICommand originalCommand)
        {
            return Resources.Build;
        }
        #endregion

        #region Overriden properties

        /// <summary>
        /// Names the host command this wrapper stands for, so the base class can look it up.
        /// </summary>
        public override Guid OriginalCommandGuid => CommandGuids.Elrevia.BuildActiveApplicationCommand;

        #endregion
    }
}
