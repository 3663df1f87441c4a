/*
 * Answers queries about cyclic links and the devices that own them by scanning every matching
 * object in the project on each call, and creates publish and subscribe links as new project
 * objects. The two base queries, GetReadOnlyLinkDevices and GetReadOnlyLinks, feed everything
 * else: IsLinkMulticast, the subscribe checks and the creation helpers. CanSubscribeToLink first
 * runs capability checks against the subscribing device, and only when those pass does it check
 * multicast receive limits for that device and for the other devices on the link. A new subscriber
 * takes the publisher's type, period, section, id, transport address and mappings. It also takes
 * error handlers from an existing subscriber with the same id, and is added inside an undo
 * compound action before being read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;
using static FenveZa.OfflineCyclicData.CyclicSysInstances;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Properties;
using FenveZa.OfflineCyclicData.Utils;

namespace FenveZa.OfflineCyclicData.Links
{
  [TypeGuid("{38E22A7B-31FD-41EA-9C0D-11AD7695D781}")]
  class LinkManager : ILinkManager
  {
     /// <summary>
     /// Limit on multicast links a device may receive; the error texts below spell out 5, so
     /// changing this also means changing those messages.
     /// </summary>
     private const int MaxMultiRxLinks = 5;

    #region ILinkManager Members

    public IEnumerable<ILinkDevice> GetReadOnlyLinkDevices()
    {
      // Every ILinkDevice in the project, sorted by name; all the filtered overloads and checks
      // below see devices in this order.
      return ProjectHelper.FindAllObjects<ILinkDevice>().OrderBy(d => d.MetaObject.Name);
    }

    public IEnumerable<ILinkDevice> GetReadOnlyLinkDevices(int linkId, LinkDirection? linkDirection)
    {
      // A null direction matches links of either direction; in both branches only active links
      // make a device count as being on the link.
      if (linkDirection == null)
        return GetReadOnlyLinkDevices()
          .Where(d => CyclicLinkHelper.GetLinks(d).Any(l => l.LinkId == linkId && l.Active));

      return
        GetReadOnlyLinkDevices().Where(
          d =>
          CyclicLinkHelper.GetLinks(d).Any(
            l =>
            (l.LinkId == linkId) && l.Active &&
            (l.LinkDirection == linkDirection)));
    }

    public bool CollectionContainsLinkDevice(IEnumerable<ILinkDevice> linkDeviceCollection, ILinkDevice device)
    {
      // Matches by object guid rather than reference, so separately read instances of the same
      // device are found; a null collection gives false, but device itself must not be null.
      return linkDeviceCollection != null && linkDeviceCollection.Any(dev => dev.MetaObject.ObjectGuid == device.MetaObject.ObjectGuid);
    }

    public bool IsLinkMulticast(int linkId)
    {
      // Three or more devices with an active link of this id (e.g. one publisher and two
      // subscribers) make the link multicast whatever its address.
      if (GetReadOnlyLinkDevices(linkId, null).Count() > 2) return true;

      var links = GetReadOnlyLinks(linkId);
      // For easy mode links, judged by the first link found, the link is multicast only if some
      // link of this id has a transport address in the multicast pool; otherwise two or fewer
      // devices means unicast.
      if (links != null && (links.FirstOrDefault()?.IsEasyModeLink ?? false))
      {
        return links.Any(l => MulticastAddressPool.IsMulticastAddress(l.TransportAddress, false));
      }
      return false;
    }

    public IEnumerable<ICyclicLink> GetReadOnlyLinks()
    {
      // No caching: each call rescans the project, so results reflect links added or removed since
      // the last call.
      return ProjectHelper.FindAllObjects<ICyclicLink>();
    }

    public IEnumerable<ICyclicLink> GetReadOnlyLinks(int linkid)
    {
      return GetReadOnlyLinks().Where(l => l.LinkId == linkid);
    }

    public ICyclicLink CreateSubscriber(ILinkDevice parentdevice, ICyclicLink publisher)
    {
      // Mapping count is 0 because InternalCreateLink copies the publisher's mappings onto the new
      // link itself.
      return InternalCreateLink(parentdevice, publisher.LinkType, LinkDirection.Subscribe, publisher.SamplePeriod, 0,
                                publisher.SectionId, publisher.LinkId, publisher.TransportAddress, publisher);
    }

    public ICyclicLink CreatePublisher(ILinkDevice parentdevice, int id, LinkType type, long samplePeriod, int mappings,
                                       Guid sectionGuid)
    {
      return InternalCreateLink(parentdevice, type, LinkDirection.Publish, samplePeriod, mappings, sectionGuid, id, IPAddress.Any);
    }

    public bool CanSubscribeToLink(ICyclicLink publishLink, ILinkDevice subscribeDevice, out List<string> errors)
    {
      // Missing link or device returns at once; after that, the easy mode checks can each add an
      // error, while the capability checks form an else-if chain that reports only the first
      // failure.
      errors = new List<string>();

      if (publishLink == null)
      {
        errors.Add("No publishing link available");
        return false;
      }

      var publishDevice = publishLink.GetParentToRead<ILinkDevice>();
      if (publishDevice == null || subscribeDevice == null)
      {
        errors.Add("No device available");
        return false;
      }

      // Check the link properties that will be changed according to whether the target device has the ability to auto program (i.e. ProConOS).
      // For easy mode devices: Ensure that the link id is less than 256.
      if (subscribeDevice.DeviceCapabilities.DownloadMode == DownloadMode.Ecmp)
      {
        // Easy mode (Ecmp) devices only accept link ids 0 to 255, e.g. id 256 fails.
        if (publishLink.LinkId > 255)
          errors.Add("The device can not subscribe to the publishing link as Easy Mode devices need a Link ID less than 256.");

        if (publishLink.LinkType == LinkType.Synchronous && publishDevice.MetaObject.ObjectGuid == subscribeDevice.MetaObject.ObjectGuid)
          errors.Add("Please configure the easy mode device to receive the loop back message manually.");
      }

      // Limits come from the subscriber's sync or non-sync capabilities, chosen by the publisher's
      // link type.
      var capabilities = publishLink.LinkType == LinkType.Synchronous
        ? subscribeDevice.DeviceCapabilities.SyncCapabilities
        : subscribeDevice.DeviceCapabilities.NonSyncCapabilities;

      // Counts the device's active subscriptions of the same type to other link ids, so
      // re-checking a link it already subscribes to is not held against it; with
      // NumberOfActiveLinks 4 and four such links the check fails.
      if (CyclicLinkHelper.GetLinks(subscribeDevice).Count(l => (l.LinkType == publishLink.LinkType) && l.LinkDirection == LinkDirection.Subscribe && l.LinkId != publishLink.LinkId && l.Active) >= capabilities.NumberOfActiveLinks)
      {
        // RTMoE IO couplers don't support sync links
        if (publishLink.LinkType == LinkType.Synchronous && DeviceTypeHelper.IsCoupler(ProjectHelper.FindObjectAbove<IDeviceObject>(subscribeDevice.MetaObject)))
        {
          errors.Add(subscribeDevice.FullDevicePathName + " cannot subscribe to the publishing link as RTMoE IO couplers do not support synchronous links");
        }
        else
        {
          // Reached for non-sync links, or for sync links on devices that are not couplers, once
          // the receive limit is met.
          errors.Add(string.Format("{0} has reached the maximum of {1} allowed receiving links.", subscribeDevice.FullDevicePathName, capabilities.NumberOfActiveLinks));
        }          
      }
      else if (publishLink.SamplePeriod > capabilities.MaxSamplePeriod)
      {
        errors.Add(string.Format("{0} can not support the sample rate of {1} μs.", subscribeDevice.FullDevicePathName, publishLink.SamplePeriod));
      }
      else if (publishLink.SamplePeriod < capabilities.MinSamplePeriod)
      {
        errors.Add(string.Format("{0} can not support the sample rate of {1} μs.", subscribeDevice.FullDevicePathName, publishLink.SamplePeriod));
      }
      else if (publishLink.Mappings.Count(m => m.Type != MappingType.Empty) > capabilities.MappingsPerLink)
      {
        // Empty mapping slots are not counted, both in the comparison and in the reported number.
        errors.Add(string.Format("{0} can not support {1} transmitted data mappings.", subscribeDevice.FullDevicePathName, publishLink.Mappings.Count(m => m.Type != MappingType.Empty)));
      } 
      else if (publishLink.LinkType == LinkType.NonSynchronous && publishDevice.MetaObject.ObjectGuid == subscribeDevice.MetaObject.ObjectGuid)
      {
        // A non-sync link whose publisher is the subscribing device itself is refused; sync
        // loopbacks pass this point.
        errors.Add(subscribeDevice.FullDevicePathName + " can not subscribe to a loopback. A loopback link is only valid for synchronous communication.");
      }
      else if (publishLink.MappingMode == MappingMode.NameOnly)
      {
        // Devices with CANopen index mappings can't subscribe to an RTMoE IO coupler
        if(subscribeDevice.DeviceCapabilities.SupportCanOpenIndexMappings) 
        {
          errors.Add("Only an MCi or Ethernet module can subscribe to RTMoE coupler data.");
        }
        // If it already exists, it should be OK
        else if (!CollectionContainsLinkDevice(GetReadOnlyLinkDevices(publishLink.LinkId, LinkDirection.Subscribe), subscribeDevice))
        {
          // Gathers every IEC-typed mapping from all of the subscriber's links and refuses if any
          // publisher mapping shares a name with one of them.
          var subscriberIecMappings = new List<IMapping>();
          foreach (var l in CyclicLinkHelper.GetLinks(subscribeDevice))
          {
            var iecLinks = l.Mappings.Where(m => m.IecObjectType != null);
            if (iecLinks.Any())
            {
              subscriberIecMappings.AddRange(iecLinks);
            }
          }
          if (publishLink.Mappings.Any(m => subscriberIecMappings.Any(sm => sm.Name == m.Name)))
          {
            errors.Add("One or more IEC object mappings from this RTMoE IO coupler already exist on another links");
          }
        }
      }
      else if (subscribeDevice.DeviceCapabilities.SupportCanOpenIndexMappings)
      {
        // Refuses when a NameOnly subscribe link on this id belongs to some other device, i.e. its
        // guid is not among the subscriber's sub-objects.
        if (GetReadOnlyLinks(publishLink.LinkId).Where(l => l.MappingMode == MappingMode.NameOnly && l.LinkDirection == LinkDirection.Subscribe).Any(l => !subscribeDevice.MetaObject.SubObjectGuids.Contains(l.MetaObject.ObjectGuid)))
        {
          errors.Add("Only 1 RTMoE coupler can subscribe to mappings within the current version of Machine Control Studio.");
        }
      }
      
      // Multicast limits are only checked when every earlier check passed, so at most one kind of
      // error is reported.
      if (errors.Count == 0)
      {
        // Multicast condition checks
        var multicastSubscribers = CyclicLinkHelper.GetLinks(subscribeDevice).Where(l => l.Active && IsLinkMulticast(l.LinkId));
        // Counts the device's active links of either direction that are multicast; the direction
        // filter is applied only in the inner check below.
        if (multicastSubscribers != null && multicastSubscribers.Count() >= MaxMultiRxLinks)
        {
          // Every device on this link except the publisher, which is excluded by reference.
          var linkSubscribers = GetReadOnlyLinkDevices(publishLink.LinkId, null).Where(ld => ld != publishDevice);
          // Is subscribeDevice listening to the link it's being asked to subscribe to?...
          if (linkSubscribers != null && (linkSubscribers.Count() < 1 || !linkSubscribers.Contains(subscribeDevice)))
          {
            // Are there already 5 multicast links being received...
            if (multicastSubscribers.Count(l => l.LinkDirection == LinkDirection.Subscribe) >= MaxMultiRxLinks)
            {
              // Reached when the device is not already on this link and already receives the
              // maximum number of multicast links.
              errors.Add(subscribeDevice.FullDevicePathName + " has reached the maximum of 5 allowed multicast receiving links.");
            }
            else
            {
              // Check if the link is unicast and there would be too many devices subscribed to link...
              string linkError;
              // Only for a link that is currently unicast: adding this device can push it past two
              // devices and make it multicast, which would add one multicast link to every other
              // subscriber.
              if(!IsLinkMulticast(publishLink.LinkId) && ExceedsMaxMulticastOtherDevices(subscribeDevice, linkSubscribers, out linkError))
              {
                errors.Add(linkError);
              }
            }
          }
        }
        else
        {
          // Is subscribeDevice listening to link it's being asked to subscribe to?...
          var subscribers = GetReadOnlyLinkDevices(publishLink.LinkId, LinkDirection.Subscribe);
          // Devices already subscribed to this link skip the check, since they add nothing new.
          if (subscribers != null && !subscribers.Contains(subscribeDevice))
          {
            // Prevents exceeding total number of devices on multicast link...
            if(!IsLinkMulticast(publishLink.LinkId))
            {
              var linkSubscribers = GetReadOnlyLinkDevices(publishLink.LinkId, null).Where(ld => ld != publishDevice);
              string linkError;
              if (ExceedsMaxMulticastOtherDevices(subscribeDevice, linkSubscribers, out linkError))
              {
                errors.Add(linkError);
              }
            }
          }
        }       
      }

      // True only when no check added a message.
      return !errors.Any();
    }

    public bool CanCreate(ILinkDevice parentdevice, LinkDirection direction, LinkType type)
    {
      // Any exception while reading capabilities or links is swallowed and reported as false.
      try
      {
        if (parentdevice != null)
        {
          // Easy mode devices limit all active links in this direction, of either type, by the
          // non-sync count; sync links are then limited again by the sync count.
          if (parentdevice.DeviceCapabilities.DownloadMode == DownloadMode.Ecmp)
          {
            var nonSync = parentdevice.DeviceCapabilities.NonSyncCapabilities;
            if (CyclicLinkHelper.GetLinks(parentdevice).Count(l => l.LinkDirection == direction && l.Active) >= nonSync.NumberOfActiveLinks)
            {
              return false;
            }
            else if (type == LinkType.Synchronous)
            {
              var sync = parentdevice.DeviceCapabilities.SyncCapabilities;
              return CyclicLinkHelper.GetLinks(parentdevice).Count(l => l.LinkType == type && l.LinkDirection == direction && l.Active) < sync.NumberOfActiveLinks;
            }
            else
            {
              return true;
            }
          }
          else
          {
            // Other devices limit each link type separately, counting only active links of that
            // type and direction.
            var capabilities = type == LinkType.Synchronous 
              ? parentdevice.DeviceCapabilities.SyncCapabilities
              : parentdevice.DeviceCapabilities.NonSyncCapabilities;

            return CyclicLinkHelper.GetLinks(parentdevice).Count(l => l.LinkType == type && l.LinkDirection == direction && l.Active) < capabilities.NumberOfActiveLinks;
          }
        }
      }
      catch (Exception) { }
      // Reached for a null device or after an exception.
      return false;
    }

    public bool RemoveDeviceLinks(ILinkDevice device, int linkId, LinkDirection direction)
    {
      // Only the concrete LinkDevice is handled; other ILinkDevice implementations return false
      // with nothing removed.
      if (device is LinkDevice)
      {
        // Inactive links are removed as well; ToList takes a snapshot so removals do not disturb
        // the query over the device's links.
        var tempLinks = CyclicLinkHelper.GetLinks(device).Where(l => l.LinkId == linkId && l.LinkDirection == direction).ToList();
        foreach (var link in tempLinks)
        {
          SystemInstances.ObjectMgr.RemoveObject(link.MetaObject.ProjectHandle, link.MetaObject.ObjectGuid);
        }

        return true;
      }
      return false;
    }

    public void SetLinkErrorHandlers(ICyclicLink source, ICyclicLink destination)
    {
      if (source == null)
        throw new ArgumentNullException("source");

      if (destination == null)
        throw new ArgumentNullException("destination");

      // Timeout settings are always copied; the late data handler is copied only when the
      // destination is synchronous.
      destination.TimeoutHandler.Action = source.TimeoutHandler.Action;
      destination.TimeoutHandler.EventDestination = source.TimeoutHandler.EventDestination;
      destination.TimeoutHandler.EventType = source.TimeoutHandler.EventType;
      destination.TimeoutHandler.Timeout = source.TimeoutHandler.Timeout;

      if (destination.LinkType == LinkType.Synchronous)
      {
        destination.LateDataHandler.Action = source.LateDataHandler.Action;
        destination.LateDataHandler.EventDestination = source.LateDataHandler.EventDestination;
        destination.LateDataHandler.EventType = source.LateDataHandler.EventType;
      }
    }

    #endregion

    #region Support Methods

    private ICyclicLink InternalCreateLink(ILinkDevice parent, LinkType type, LinkDirection direction, long sampleperiod, int mappings, Guid sectionGuid, int linkId, IPAddress transportAddress, ICyclicLink publish = null)
    { 
      // The name joins prefix, type and id, e.g. Sync with id 12 gives the publish or subscribe
      // prefix followed by Sync_ID12.
      string prefix = direction == LinkDirection.Publish ? CommonResources.Publish_Prefix : CommonResources.Subscribe_Prefix;
      string suffix = type == LinkType.Synchronous ? "Sync" : "Cyclic";

      IMetaObject m = parent.MetaObject;
      var link = new CyclicLink(type, direction, parent.MetaObject, mappings, sampleperiod) 
        { LinkDirection = direction, LinkName = string.Format("{0}{1}_ID{2}", prefix, suffix, linkId), LinkId = linkId, SectionId = sectionGuid, TransportAddress = transportAddress};

      // A publisher is passed only when creating a subscriber; publisher links get no mappings or
      // handlers copied here.
      if (publish != null)
      {
        foreach (var mapping in publish.Mappings)
        {
          CyclicSysInstances.MappingHelper.MakeMappingsMatch(mapping, link);
        }
        // Copies handlers from the first existing subscriber with this link id, if any; the new
        // link is not yet in the project, so it cannot find itself.
        SetLinkErrorHandlers(link);

        if (publish.IecObjectMappings)
          link.IecObjectMappings = true;
      }

      // The new link becomes a child of the parent device under a fresh guid; the undo action is
      // opened on the primary project even though the object goes into the parent's project.
      var guid = Guid.NewGuid();
      var proj = m.ProjectHandle;

      var um = SystemInstances.ObjectMgr.GetUndoManager(SystemInstances.Engine.Projects.PrimaryProject.Handle);
      try
      {
        um.BeginCompoundAction("Link Manager Creating Links");
        SystemInstances.ObjectMgr.AddObject(proj, m.ObjectGuid, guid, link, link.LinkName, -1);
      }
      finally
      {
        // Ending the compound action in finally keeps the undo manager balanced even if AddObject
        // throws.
        um.EndCompoundAction();
      }
      // Read back by guid from the object manager; the as cast yields null if the stored object is
      // not an ICyclicLink.
      return SystemInstances.ObjectMgr.GetObjectToRead(proj, guid).Object as ICyclicLink;
    }

    private void SetLinkErrorHandlers(ICyclicLink link)
    {
      // Which subscriber supplies the handlers depends on the order FindAllObjects returns.
      var subscriber = GetReadOnlyLinks(link.LinkId).FirstOrDefault(l => l.LinkDirection == LinkDirection.Subscribe);
      if (subscriber != null)
      {
        SetLinkErrorHandlers(subscriber, link);
      }
    }

    private bool ExceedsMaxMulticastOtherDevices(ILinkDevice subscribeDevice, IEnumerable<ILinkDevice> otherSubscribers, out string error)
    {
      error = string.Empty;
      // Other devices on the link, matched by guid, that already subscribe to MaxMultiRxLinks
      // multicast links; the query is lazy and is re-evaluated by Count and by the loop.
      var devicesOverMaxMulticastLinks = otherSubscribers.Where(ld => ld.MetaObject.ObjectGuid != subscribeDevice.MetaObject.ObjectGuid).Where(dev => CyclicLinkHelper.GetLinks(dev).Count(l => l.LinkDirection == LinkDirection.Subscribe && IsLinkMulticast(l.LinkId)) >= MaxMultiRxLinks);
        if (devicesOverMaxMulticastLinks != null && devicesOverMaxMulticastLinks.Count() > 0)
        {
          var strBuilder = new StringBuilder();
          // The message names each device at its limit, then the device being refused.
          strBuilder.AppendLine("The following devices on this link have reached the maximum of 5 allowed multicast receiving links:\n");
          foreach(var dev in devicesOverMaxMulticastLinks)
          {
            strBuilder.AppendLine("    • " + dev.FullDevicePathName);
          }
          strBuilder.AppendLine("\n" + subscribeDevice.FullDevicePathName + " cannot be added as it would result in the above exceeding the maximium permitted multicast links");
          error = strBuilder.ToString();
          return true;
        }
      return false;
    }

    #endregion
  }
}
