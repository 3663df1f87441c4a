using System;

namespace FenveZa.MachineControlStudio.Common.Guids
{
    /// <summary>
    /// Stores GUIDs that represent the various categories of devices that can be added at the system level
    /// </summary>
    public static class DeviceCategoryGuids
    {
        /// <summary>
        /// Stores Elrevia specific GUIDs that represent the types of devices that can be added.
        /// </summary>
        public static class Elrevia
        {
            ///<summary>Category for instantiating field-bus devices.</summary>
            public static readonly Guid FieldbusDeviceCategory = new Guid("{8C798324-0957-4AFD-8DD6-8D2D0752322D}");
        }

        /// <summary>
        /// Stores RTMoE specific GUIDs that represent the types of devices that can be added.
        /// </summary>
        public static class Mcs
        {
            ///<summary>Category for instantiating RTMoE device.</summary>
            public static readonly Guid RTMoECategory = new Guid("{311218F3-D0F1-4346-B236-86A81902E874}");

            ///<summary>Category for instantiating RTMoE IO device.</summary>
            public static readonly Guid RTMoEIoCategory = new Guid("{587ED3BF-8DA8-4635-84D8-D8D518C7F89A}");

            ///<summary>Category for instantiating an RTMoE device.</summary>
            public static readonly Guid RTMoEDeviceCategory = new Guid("{23598D1F-9B5B-4BCE-BA6C-5E0FC2F973A9}");

            ///<summary>Category for instantiating an RTMoE fieldbus.</summary>
            public static readonly Guid RTMoEFieldBusCategory = new Guid("{03FD2C98-4531-403D-A9EC-FA3A7745388D}");

            ///<summary>Category for instantiating an RTMoE IO module.</summary>
            public static readonly Guid RTMoEIoModuleCategory = new Guid("{14D11A5B-5938-41ED-9165-3D3C66A1AA9B}");

            /// <summary>
            /// The values in this catalogue are matched exactly by other code, so they must stay
            /// unchanged.
            /// </summary>
            public static readonly Guid EtherCATModuleCategory = new Guid("{8CB72FC7-E429-45D2-85B6-B0CA21549F0C}");

            /// <summary>
            /// This field name is spelled "Programable"; renaming it would break callers.
            /// </summary>
            public static readonly Guid NonProgramableDeviceCategory = new Guid("{B5065258-58EB-4092-AFBF-00DBF1E0D8EC}");
        }
    }
}
