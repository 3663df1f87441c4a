/*
 * Requests monitors for every link device and every link that the shared link manager reports,
 * keeps them in two lists, and later hands each one back to the shared monitor manager.
 * CreateMonitors must run before ReleaseMonitors. Each release passes the meta object of the
 * monitor's own device or link, and both lists are emptied afterwards so a new create starts
 * fresh.
 */
using System;
using FenveZa.OfflineCyclicDataInterfaces.Python.Monitoring;
using _3S.ElreVia.ScriptEngine;
using System.Collections.Generic;
using System.Data;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Monitoring;

namespace FenveZa.OfflineCyclicData.Python.Monitoring
{
    public class ScriptCyclicLinkMonitor : IScriptCyclicLinkMonitor
    {
        private IScriptExecutor4 _executor;
        private List<IDeviceMonitor> _deviceMonitors;
        private List<ILinkMonitor> _linkMonitors;

        /// <summary>
        /// Both managers are read from the shared instances on every access rather than cached, so
        /// they follow whatever instances are current.
        /// </summary>
        private ILinkManager LinkManager => CyclicSysInstances.LinkManager;
        private IMonitorManager MonitorManager => CyclicSysInstances.MonitorManager;

        public ScriptCyclicLinkMonitor(IScriptExecutor executor)
        {
            this._executor = executor as IScriptExecutor4;
            if (_executor == null)
            {
                throw new NoNullAllowedException("IScriptExecutor4 is required for the python script engine");
            }

            _deviceMonitors = new List<IDeviceMonitor>();
            _linkMonitors = new List<ILinkMonitor>();
        }

        public void CreateMonitors()
        {
            // Entries are appended without clearing, so a second call before ReleaseMonitors
            // requests another set; a null returned by the monitor manager is stored as is.
            foreach (var device in LinkManager.GetReadOnlyLinkDevices())
            {
                _deviceMonitors.Add(MonitorManager.RequestMonitor<IDeviceMonitor>(device.MetaObject));
            }

            foreach(var link in LinkManager.GetReadOnlyLinks())
            {
                _linkMonitors.Add(MonitorManager.RequestMonitor<ILinkMonitor>(link.MetaObject));
            }
        }

        public string[] MonitorLinks(int time)
        {
            throw new NotSupportedException();
        }

        public void ReleaseMonitors()
        {
            foreach(var deviceMon in _deviceMonitors)
            {
                MonitorManager.ReleaseMonitor(deviceMon.ProjectDevice.MetaObject, deviceMon);
            }

            foreach (var linkMon in _linkMonitors)
            {
                // The monitor manager hands out no monitor for a link (its device monitor holds the link's).
                if (linkMon != null)
                    MonitorManager.ReleaseMonitor(linkMon.BaseLink.MetaObject, linkMon);
            }

            _deviceMonitors.Clear();
            _linkMonitors.Clear();
        }
    }
}
