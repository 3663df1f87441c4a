using System;

namespace FenveZa.MachineControlStudio.Common.Guids
{
    /// <summary>
    /// Stores GUIDs that represent the various view factories available in the system
    /// </summary>
    public static class ViewFactoryGuids
    {
        /// <summary>
        /// Stores Elrevia specific GUIDs that represent the various view factories available in the system
        /// </summary>
        public static class Elrevia
        {
            ///<summary>Navigator control view factory.</summary>
            public static readonly Guid DeviceNavigatorFactory = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
        }
    }
}
