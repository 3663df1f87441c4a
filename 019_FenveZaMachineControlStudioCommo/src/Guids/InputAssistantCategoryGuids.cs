using System;

namespace FenveZa.MachineControlStudio.Common.Guids
{
    /// <summary>
    /// Stores GUIDs that represent the various categories for the use of the Input Assistant
    /// </summary>
    public static class InputAssistantCategoryGuids
    {
        /// <summary>
        /// Stores Elrevia specific GUIDs that represent the categories for use in the Input Assistant.
        /// </summary>
        public static class Elrevia
        {
            ///<summary> Category GUID for use for application POUs in the input assistant</summary>
            public static readonly Guid POUsInputAssistantCategory = new Guid("{D21A3FC9-711A-4446-BC4F-AFDB13D4D084}");
        }
    }
}
