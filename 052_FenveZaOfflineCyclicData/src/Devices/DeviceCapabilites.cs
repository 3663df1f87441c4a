/*
 * Reads a link device's capabilities from the parameters of the real-time Ethernet connector on
 * the device's parent module and exposes each one as a typed property. The constructor finds that
 * connector once and passes it to the base class. Every property then reads through the base
 * class's Get and ParameterExists calls. A few capabilities fall back to fixed defaults when their
 * parameter is absent, and the two mapping capability objects are created on first use and then
 * reused.
 */
namespace FenveZa.OfflineCyclicData.Devices
{
   using System;
   using _3S.ElreVia.Core;
   using _3S.ElreVia.Core.Objects;
   using _3S.ElreVia.DeviceObject;
   using FenveZa.OfflineCyclicData.BaseData;

   /// <summary>
   /// This class makes reading and validating device capabilities that
   /// are stored in the parameter list easier.
   /// </summary>
   internal class DeviceCapabilites : BaseConnectorAccess, ILinkDeviceCapabilities
   {
      public DeviceCapabilites(ILinkDevice device) : base(GetParentModuleConnector(device))
      {
      }

      public Version MinFirmwareVersion
      {
         get
         {
            var versionTxt = Get<string>(DeviceCapabiltiesIds.MinFirmwareVersion);

            // Text such as "'1.2.3'" has its single quotes trimmed and parses to 1.2.3. Empty,
            // missing or unparseable text falls through to the fixed fallback version below
            // instead of throwing.
            if (!string.IsNullOrEmpty(versionTxt))
            {
               // version's file declaration attracts quotes - remove these before parsing
               versionTxt = versionTxt.Trim('\'');
               if (Version.TryParse(versionTxt, out var version))
               {
                  return version;
               }
            }

            return Version.Parse("99.99.99");
         }
      }

      public bool SupportBlockParameterMappings => Get<bool>(DeviceCapabiltiesIds.SupportBlockParameterMappings);
      public bool SupportsParameterMappings => Get<bool>(DeviceCapabiltiesIds.SupportsParameterMappings);
      public bool SupportCanOpenIndexMappings => Get<bool>(DeviceCapabiltiesIds.SupportCanOpenIndexMappings);

      /// <summary>
      /// A missing parameter counts as supported, so this is false only when the parameter is
      /// present and false.
      /// </summary>
      public bool SupportsEventRaising => !ParameterExists(DeviceCapabiltiesIds.SupportsEventRaising) ||
                                          Get<bool>(DeviceCapabiltiesIds.SupportsEventRaising);

      public bool SupportsStartupLists => Get<bool>(DeviceCapabiltiesIds.SupportsStartupParameterLists);

      /// <summary>
      /// This takes the opposite default to event raising: a missing parameter means unsupported,
      /// and Get is reached only when the parameter exists.
      /// </summary>
      public bool SupportsIecObjectMappings => ParameterExists(DeviceCapabiltiesIds.SupportsIecObjectMappings) &&
                                               Get<bool>(DeviceCapabiltiesIds.SupportsIecObjectMappings);

      /// <summary>
      /// The parameter is read as an int and widened to long.
      /// </summary>
      public long MotionEngineCycleTime => Get<int>(DeviceCapabiltiesIds.MotionEngineCycleTime);

      public int MaxMessagesPerSecond => Get<int>(DeviceCapabiltiesIds.MaxMessagesPerSecond);

      public int UpperNormalMpsLimit => Get<int>(DeviceCapabiltiesIds.UpperNormalMpsLimit);

      public int MaxAllowedMulticastAddresses => Get<int>(DeviceCapabiltiesIds.MaxAllowedMulticastAddresses);

      public bool SupportsGatewayConfiguration => Get<bool>(DeviceCapabiltiesIds.SupportsGatewayConfiguration);

      /// <summary>
      /// Gets a value indicating whether to generate an implicit GVL for Gws/NC Masters
      /// </summary>
      public bool AutoGvlGeneration => Get<bool>(DeviceCapabiltiesIds.AutoGvlGeneration);

      /// <summary>
      /// An absent parameter yields DownloadMode.Sml rather than a Get on a missing entry.
      /// </summary>
      public DownloadMode DownloadMode => ParameterExists(DeviceCapabiltiesIds.DownloadMode)
                                          ? Get<DownloadMode>(DeviceCapabiltiesIds.DownloadMode)
                                          : DownloadMode.Sml;

      private ILinkCapabilities _nonSynCapabilities;
      private ILinkCapabilities _synCapabilities;

      /// <summary>
      /// Both mapping capability objects share the same connector and are built lazily, then cached
      /// for this instance; the boolean selects the sync (true) or non-sync (false) variant.
      /// </summary>
      public ILinkCapabilities NonSyncCapabilities => _nonSynCapabilities ?? (_nonSynCapabilities = new MappingCapabilities(Connector, false));

      public ILinkCapabilities SyncCapabilities => _synCapabilities ?? (_synCapabilities = new MappingCapabilities(Connector, true));

      private static IConnector GetParentModuleConnector(ILinkDevice device)
      {
         // Loads the device's parent object from the same project; if it is not a device object,
         // the cast gives null and the method returns null.
         var parentDevice = SystemInstances.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, device.MetaObject.ParentObjectGuid).Object as IDeviceObject;
         if (parentDevice != null)
         {
            foreach (IConnector connector in parentDevice.Connectors)
            {
               // The first connector whose module type is real-time Ethernet is returned; if there
               // is none, the result is null.
               if (connector.ModuleType == ModuleTypes.RtEthernet)
               {
                  return connector;
               }
            }
         }

         return null;
      }
   }
}
