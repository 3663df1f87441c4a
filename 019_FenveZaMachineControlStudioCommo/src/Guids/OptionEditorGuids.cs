using System;

namespace FenveZa.MachineControlStudio.Common.Guids
{
    /// <summary>
    /// Stores GUIDs that represent the various option editors available in the system
    /// </summary>
    public class OptionEditorGuids
    {
        /// <summary>
        /// The enclosing class is not static, unlike the other catalogues, so it can be
        /// instantiated even though it has no instance members.
        /// </summary>
        public static class Mcs
        {
            ///<summary>Option editor for comms timeouts.</summary>
            public static readonly Guid CommsTimeoutsOptionsEditor = new Guid("{0A2E34FF-D63C-44A2-8DB4-9AFFCFC29F33}");
        }
    }
}
