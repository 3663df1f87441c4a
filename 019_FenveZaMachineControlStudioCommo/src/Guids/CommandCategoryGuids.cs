using System;

namespace FenveZa.MachineControlStudio.Common.Guids
{
    public static class CommandCategoryGuids
    {
        /// <summary>
        /// Contains the GUIDs for ElreVia system command categories.
        /// </summary>
        public static class Elrevia
        {
            /// <summary>
            /// This field name is spelled "Cateogry"; renaming it would break existing callers.
            /// </summary>
            public static readonly Guid DeviceCommandCateogry = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");

            public static readonly Guid DeviceCommunicationCommandCategory = new Guid("{35B7BDBB-0CDE-4D4A-A81B-09A7CB73D0A7}");

            public static readonly Guid FileCommandCategory = new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}");

            public static readonly Guid OnlineCommandCategory = new Guid("{8DDBE3C7-2966-4ba9-A27B-7DB46265241D}");

            public static readonly Guid ViewCommandCategory = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
        }

        /// <summary>
        /// Contains the GUIDs for the RTMoE command categories we've created.
        /// </summary>
        public static class Mcs
        {
            /// <summary>
            /// The category for all fenveza commands
            /// </summary>
            public static Guid FenveZaCommandCategory = new Guid("{3832B35C-7632-4F25-9F8D-81111A3BDD53}");
        }
    }
}
