/*
 * Declares a command category with a fixed type GUID, shown as "Real Time Ethernet Commands".
 */
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using System;

namespace FenveZa.OfflineCyclicData.Command
{
    [TypeGuid("{C1CC6A07-64E4-4969-9FCC-2290CEB48D32}")]
    class RtEthernetCommandCategory : ICommandCategory
    {
        /// <summary>
        /// Builds a new Guid equal to the TypeGuid attribute value on each access.
        /// </summary>
        internal static Guid Guid
        {
            get { return new Guid("{C1CC6A07-64E4-4969-9FCC-2290CEB48D32}"); }
        }

        public string Description
        {
            get { return "Real Time Ethernet Commands"; }
        }

        public string Text
        {
            get { return "Real Time Ethernet Commands"; }
        }
    }
}
