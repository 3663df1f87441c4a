using System;

namespace FenveZa.MachineControlStudio.Common.Guids
{
    /// <summary>
    /// Stores GUIDs that represent the various views available in the system
    ///
    /// These view guids may need to be updated over time as it is likely that
    /// these may change in future versions of the ElreVia engine.
    /// </summary>
    public static class ViewGuids
    {
        /// <summary>
        /// Stores Elrevia specific GUIDs that represent the various views available in the Elrevia system.
        /// </summary>
        public static class Elrevia
        {
            ///<summary>Device Editor</summary>
            public static readonly Guid DeviceEditor = new Guid("{c316ab8f-76a5-4e9e-9c41-3304a6f77a99}");

            ///<summary>Navigation view</summary>
            public static readonly Guid NavigatorControl = new Guid("{37311807-6228-42fd-8258-23b4c2669f54}");

            ///<summary>POU editor</summary>
            public static readonly Guid POUEditor = new Guid("{2901b2c5-e7fe-4c1d-942a-14b41ed5b3f3}");

            ///<summary>Properties view</summary>
            public static readonly Guid PropertyView = new Guid("{458169A4-3ABD-4340-AB70-8B75496D76AA}");

            ///<summary>Start Page</summary>
            public static readonly Guid StartPageView = new Guid("{E67159C8-218E-4d57-B832-16CF6703FE56}");
        }
    }
}
