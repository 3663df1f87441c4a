/*
 * Declares the scripting operations for offline cyclic data links. Scripts can find the devices
 * and links in a project, and build publishers, subscribers, unicast links and multicast links
 * from script devices. They can also remove a device's links and download the link configuration.
 */
using System.Collections.Generic;

using _3S.ElreVia.ScriptEngine;
using _3S.ElreVia.ScriptEngine.BasicFunctionality;

using FenveZa.OfflineCyclicDataInterfaces.Python.Devices;
using FenveZa.OfflineCyclicDataInterfaces.Python.Links;

namespace FenveZa.OfflineCyclicDataInterfaces.Python
{
    public interface IScriptCyclicLinkManager
    {
        /// <summary>
        /// The project parameter defaults to null, so scripts may call this without an argument.
        /// </summary>
        object find_project_cylic_devices( IScriptProject project = null );

        object find_project_cyclic_links( IScriptProject project = null );

        /// <summary>
        /// Link settings are passed as plain numbers: id, type, sample period and mapping count.
        /// The unicast and multicast creators take the same four values.
        /// </summary>
        object CreatePublisher(
            IScriptDevice scriptDevice,
            int linkId,
            int type,
            long samplePeriod,
            int noOfMappings );

        void CreateSubscriber(
            IScriptDevice subscribingDevice,
            IScriptCyclicLink link );

        object CreateUnicastLink(
            IScriptDevice publisher,
            IScriptDevice subscriber,
            int linkId,
            int type,
            long samplePeriod,
            int noOfMappings );

        object CreateMulticastLink(
            IScriptDevice publisher,
            IEnumerable<IScriptDevice> subscribers,
            int linkId,
            int type,
            long samplePeriod,
            int noOfMappings );

        void RemoveDeviceLinks(
            IScriptDevice scriptDevice,
            int linkId,
            int linkDirection );

        void RemoveDeviceLinks(
            IScriptDevice scriptDevice );

        string DownloadLinkConfiguration( bool runAfterDownload );
    }
}
