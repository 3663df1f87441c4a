/*
 * Exposes cyclic-link setup to scripts: it lists devices and links from the shared link manager as
 * script objects, creates publisher, subscriber, unicast and multicast links, removes a device's
 * links, and starts a batch download of the affected applications. Unicast creation builds the
 * publisher link, then a subscriber link from it, and for couplers fills default mappings on the
 * publisher and copies them onto the subscriber through MakeMappingsMatch. Multicast creation uses
 * unicast creation for the first subscriber and adds the rest as plain subscribers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MappingType = FenveZa.OfflineCyclicData.Links.Mappings.MappingType;
using System.Linq;
using _3S.ElreVia;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ScriptEngine;
using _3S.ElreVia.ScriptEngine.BasicFunctionality;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using Guids = FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Python.Devices;
using FenveZa.OfflineCyclicData.Python.Links;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicDataInterfaces.Python;
using FenveZa.OfflineCyclicDataInterfaces.Python.Devices;
using FenveZa.OfflineCyclicDataInterfaces.Python.Links;

namespace FenveZa.OfflineCyclicData.Python
{
    public class ScriptCyclicLinkManager : IScriptCyclicLinkManager
    {
        private IScriptExecutor4 _executor;
        /// <summary>
        /// Option strings appended after the application names in the download batch arguments; the
        /// start option is added only when a run after download is asked for.
        /// </summary>
        private const string onlinechange = "online-change=never";
        private const string initpersis = "init-persistent-vars";
        private const string deleteold = "delete-old-apps";
        private const string startapps = "start-all-apps";

        public ScriptCyclicLinkManager(IScriptExecutor executor)
        {
            this._executor = executor as IScriptExecutor4;
            if (_executor == null)
            {
                throw new NoNullAllowedException("IScriptExecutor4 is required for the python script engine");
            }
        }

        public object find_project_cylic_devices(IScriptProject project = null)
        {
            List<IScriptDevice> scriptDeviceList = new List<IScriptDevice>();
            foreach (ILinkDevice device in CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices())
            {
                // A device whose parent device object is a coupler is wrapped as a coupler, every
                // other one as a plain link device.
                IDeviceObject parentObject = device.GetParentToRead<IDeviceObject>();
                if (DeviceTypeHelper.IsCoupler(parentObject))
                {
                    scriptDeviceList.Add(new ScriptIoCoupler(_executor, device));
                    continue;
                }

                scriptDeviceList.Add(new ScriptLinkDevice(_executor, device));
            }

            return scriptDeviceList;
        }

        public object find_project_cyclic_links(IScriptProject project = null)
        {
            List<IScriptCyclicLink> scriptCyclicLinks = new List<IScriptCyclicLink>();
            IEnumerable<ICyclicLink> links = CyclicSysInstances.LinkManager.GetReadOnlyLinks();
            foreach (ICyclicLink cyclicLink in links)
            {
                scriptCyclicLinks.Add(new ScriptCyclicLink(_executor, cyclicLink));
            }

            return scriptCyclicLinks;
        }

        /// <summary>
        /// Creates a publisher link.
        /// </summary>
        /// <param name="scriptDevice">The device on which to create the link</param>
        /// <param name="linkId">The link id of the link</param>
        /// <param name="type">The link type</param>
        /// <param name="samplePeriod">The sample period</param>
        /// <param name="noOfMappings">The number of mappings</param>
        /// <returns>The created Link or null </returns>
        public object CreatePublisher(IScriptDevice scriptDevice, int linkId, int type, long samplePeriod, int noOfMappings)
        {
            Guid cyclicLinkGuid = new Guid("{1724BED7-B347-4A13-9402-4C0C3CB2BEA3}");
            // The script passes the link type as an integer, cast directly to LinkType; a null
            // from the link manager is returned to the script as null.
            ICyclicLink createdLink = CyclicSysInstances.LinkManager.CreatePublisher(scriptDevice.GetLinkDevice(), linkId, (LinkType) type, samplePeriod, noOfMappings, cyclicLinkGuid);
            if (createdLink == null) return null;

            return new ScriptCyclicLink(_executor, createdLink);
        }

        /// <summary>
        /// Subscribes the device to the link behind the script link; the created subscriber link is
        /// not returned.
        /// </summary>
        public void CreateSubscriber(IScriptDevice subscribingDevice, IScriptCyclicLink link)
        {
            CyclicSysInstances.LinkManager.CreateSubscriber(subscribingDevice.GetLinkDevice(), link.GetCyclicLink());
        }

        /// <summary>
        /// Creates a publisher link on one device and subscribes a second device to it.
        /// When either device is a coupler, default IEC object mappings are added and the subscribing link is made to match.
        /// </summary>
        /// <returns>The publisher link or null</returns>
        public object CreateUnicastLink(IScriptDevice publisher, IScriptDevice subscriber, int linkId, int type, long samplePeriod, int noOfMappings)
        {
            IScriptCyclicLink outputLink = null;
            Guid outputLinkGuid = new Guid("{1724BED7-B347-4A13-9402-4C0C3CB2BEA3}");
            ICyclicLink txlink = CyclicSysInstances.LinkManager.CreatePublisher(publisher.GetLinkDevice(), linkId, (LinkType)type, samplePeriod, noOfMappings, outputLinkGuid);

            ICyclicLink rxlink = null;
            // The subscriber link is requested only once a publisher link exists, and the result
            // is null unless both were created.
            if (txlink != null)
            {
                rxlink = CyclicSysInstances.LinkManager.CreateSubscriber(subscriber.GetLinkDevice(), txlink);
            }

            if (txlink != null && rxlink != null)
            {
                outputLink = new ScriptCyclicLink(_executor, txlink);
                ScriptCyclicLink scriptRxLink = new ScriptCyclicLink(_executor, rxlink);
                // The coupler passed on is the publisher when it is a coupler, otherwise the
                // subscriber, and the first argument is true only when the publisher is the
                // coupler. The publisher's mappings are then copied onto the subscriber link.
                if (publisher.IsCoupler || subscriber.IsCoupler)
                {
                    //need to make mappings match
                    //create default mappings
                    outputLink.AddDefaultIecObjectMappings(publisher.IsCoupler, publisher.IsCoupler ? (IScriptIoCoupler)publisher : (IScriptIoCoupler)subscriber);
                    MakeMappingsMatch(outputLink, scriptRxLink);
                }
            }

            return outputLink;
        }

        public object CreateMulticastLink(IScriptDevice publisher, IEnumerable<IScriptDevice> subscribers, int linkId, int type, long samplePeriod, int noOfMappings)
        {
            IScriptDevice firstSubscriber = subscribers.FirstOrDefault();
            // Subscribers sharing the first one's object guid are left out so it is not subscribed
            // twice: for A, B, A, C the link is created for A and B and C are added afterwards.
            IScriptDevice[] reducedSubscribers = subscribers.Where(s => s.GetLinkDevice().MetaObject.ObjectGuid != firstSubscriber.GetLinkDevice().MetaObject.ObjectGuid)?.ToArray();

            // Further subscribers are added only when the unicast link was created; otherwise null
            // is returned and none are subscribed.
            if (CreateUnicastLink(publisher, firstSubscriber, linkId, type, samplePeriod, noOfMappings) is IScriptCyclicLink link)
            {
                foreach (IScriptDevice s in reducedSubscribers)
                {
                    this.CreateSubscriber(s, link);
                }
                return link;
            }

            return null;
        }

        public void RemoveDeviceLinks(IScriptDevice scriptDevice, int linkId, int linkDirection)
        {
            CyclicSysInstances.LinkManager.RemoveDeviceLinks(scriptDevice.GetLinkDevice(), linkId, (LinkDirection)linkDirection);
        }

        public void RemoveDeviceLinks(IScriptDevice scriptDevice)
        {
            ILinkDevice _base = scriptDevice.GetLinkDevice();
            // A device without a link device has no links to remove. Each link is removed by its
            // own id and direction.
            IEnumerable<ICyclicLink> links = _base != null ? _base.GetLinks() : Enumerable.Empty<ICyclicLink>();
            foreach (ICyclicLink link in links)
            {
                CyclicSysInstances.LinkManager.RemoveDeviceLinks(_base, link.LinkId, link.LinkDirection);
            }
        }

        public string DownloadLinkConfiguration(bool runAfterDownload)
        {
            // Any exception from the download command is returned to the script as text rather
            // than thrown.
            try
            {
                APEnvironment.CommandManagerOrNull?.ExecuteCommand(Guids.CommandGuids.Elrevia.MultipleDownloadCommand, CreateBatchArgs(runAfterDownload));
                return "Link configuration download successful";
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }

        private string[] CreateBatchArgs(bool runAfterDownload)
        {
            List<string> applications = new List<string>();
            List<Guid> serialLinkEnabledApps = new List<Guid>();

            //find the applications which contain devices with cyclic links
            foreach (ILinkDevice linkDevice in CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices())
            {
                // Only devices with at least one link contribute; the application is the one found
                // below the device's parent device object.
                if (linkDevice.GetLinks().Any())
                {
                    var application = linkDevice.GetParentToRead<IDeviceObject>().FindObjectIdBelow<ICTApplication>();
                    // Applications of strict gateway devices are held back and appended after all
                    // the others, so they come later in the batch order.
                    if (linkDevice.GatewayMode == GatewayMode.StrictGateway)
                    {
                        serialLinkEnabledApps.Add(application);
                        continue;
                    }

                    applications.Add(application.GetDevicePrefixedApplicationName());
                }
            }

            // Example: apps X and Z from plain devices and Y from a strict gateway device, with a
            // run requested, give X, Z, Y, online-change=never, init-persistent-vars,
            // delete-old-apps, start-all-apps, each app name prefixed with its device.
            applications.AddRange(serialLinkEnabledApps.Select(a => a.GetDevicePrefixedApplicationName()));
            applications.Add(onlinechange);
            applications.Add(initpersis);
            applications.Add(deleteold);
            if (runAfterDownload) applications.Add(startapps);

            return applications.ToArray();
        }

        /// <summary>
        /// Matches the mappings in the destination link to the mappings in the source link
        /// </summary>
        /// <param name="sourceLink">The source link. The mappings to match</param>
        /// <param name="destinationLink">The destination link.</param>
        private void MakeMappingsMatch(IScriptCyclicLink sourceLink, IScriptCyclicLink destinationLink)
        {
            // Mappings are paired by the source mapping's Index, so the destination link needs a
            // mapping at each such position or ElementAt throws.
            foreach (IMapping mapping in sourceLink.GetCyclicLink().Mappings)
            {
                IMapping linkMapping = destinationLink.GetCyclicLink().Mappings.ElementAt(mapping.Index);
                // An empty source slot clears the destination slot, but only when that slot is not
                // already empty.
                if (mapping.Type == MappingType.Empty)
                {
                    if (linkMapping.Type != MappingType.Empty) linkMapping.Reset();
                }
                else
                {
                    CyclicSysInstances.MappingHelper.MakeMappingsMatch(mapping, destinationLink.GetCyclicLink());
                    //if app to app Canindex and subindex not updated on subscribing link. So account for this manually
                    if (destinationLink.GetCyclicLink().MappingMode == MappingMode.CanOpen)
                    {
                        linkMapping.CanIndex = mapping.CanIndex;
                        linkMapping.CanSubIndex = mapping.CanSubIndex;
                    }
                }
            }
        }
    }
}
