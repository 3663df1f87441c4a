using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FenveZa.ElreVia.Comms;
using FenveZa.ElreVia.DriveStatus.Properties;
using FenveZa.ElreVia.Plugins.Common.Data;
using FenveZa.CommsServer;

namespace FenveZa.ElreVia.DriveStatus.Status {
    /// <summary>
    /// Manages a collection of parameters whose values impact on the status of the drive.
    /// </summary>
    public class ParameterStatusManager {
        #region Public Properties
        /// <summary>
        /// Flag indicating whether the status monitor data has been successfully loaded.
        /// </summary>
        public bool IsLoaded { get; private set; }
        /// <summary>
        /// Collection of monitored parameters.
        /// </summary>
        public List<ParameterStatusMonitor> Monitors { get { return _monitors; } }
        #endregion

        #region Private Members
        private readonly List<ParameterStatusMonitor> _monitors;
        private int _fails;
        private IParameterValueManager _valueManager;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Default Constructor for ParameterStatusManager class
        /// </summary>
        public ParameterStatusManager() { _monitors = new List<ParameterStatusMonitor>(); }

        /// <summary>
        /// Constructor based on an XDocument containing monitor data.
        /// </summary>
        /// <param name="doc">XDocument containing monitor data</param>
        public ParameterStatusManager(XDocument doc) : this() {
            if (!Load(doc)) throw new Exception("Failed to load parameter monitor data");
        }

        /// <summary>
        /// Constructor based on a stream containing monitor data.
        /// </summary>
        /// <param name="inputFileStream">stream containing monitor data</param>
        public ParameterStatusManager(Stream inputFileStream) : this() {
            if (!Load(inputFileStream)) throw new Exception("Failed to load parameter monitor data");

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Loads parameter monitoring data based on a drive ID.
        /// </summary>
        /// <param name="deviceId">ID of the drive.</param>
        /// <returns>true if the load is successful, otherwise false.</returns>
        public bool Load(string deviceId) { return Load(AdditionalDeviceDataManager.GetXDocument(deviceId, KnownDataFiles.StatusParameterData)); }

        /// <summary>
        /// Loads parameter monitoring data from a stream.
        /// </summary>
        /// <param name="stream">Stream containing the monitoring data.</param>
        /// <returns>true if the load is successful, otherwise false.</returns>
        public bool Load(Stream stream) { return Load(XDocument.Load(XmlReader.Create(stream))); }

        /// <summary>
        /// Loads parameter monitoring data from a XDocument.
        /// </summary>
        /// <param name="document">XDocument containing the parameter monitor data.</param>
        /// <returns>true if the load is successful, otherwise false.</returns>
        public bool Load(XDocument document) {
            // A null document is not an error here: a single red, steady monitor with no parameter
            // is added so the display still shows that no status information exists.
            IsLoaded = document != null;
            if (!IsLoaded) { Monitors.Add(new ParameterStatusMonitor(Resources.ParameterStatusManager_NoStatusInfo, StatusIndicator.Solid, null, StatusColor.Red)); return IsLoaded; }
            XElement captions = AdditionalDeviceDataManager.GetElement(document, "Captions");
            Dictionary<int, string> captionDict = new Dictionary<int, string>();
            XElement capEng = null;
            // Throws when the document has no Captions element; the load is then marked failed,
            // but monitor parsing still continues.
            try { capEng = captions.Element("English"); }
            catch (Exception) { IsLoaded = false; }
            // Create a dictionary of single caption strings. There is one type of caption for each language.
            if (capEng != null)
                foreach (XElement element in capEng.Elements("String")) {
                    // Entries with a missing attribute, a non-numeric id or a duplicate id are
                    // skipped and counted as failures.
                    try { captionDict.Add(int.Parse(element.Attribute("CaptionId").Value), element.Attribute("Text").Value); }
                    catch { _fails++; }
                }
            // The failure count persists across calls to Load, so repeated loads on one instance
            // use up the same limit of 10.
            XElement monitors = AdditionalDeviceDataManager.GetElement(document, "MonitoredParameters");
            // Iterate through the monitor definitions and update the captions, using the captionId to access the
            // relevant caption text.
            foreach (XElement element in monitors.Elements("Monitor")) {
                try {
                    // Any monitor whose caption id has no matching caption, or whose menu,
                    // parameter, indicator or colour cannot be parsed, is skipped. Indicator and
                    // colour names are matched case-insensitively.
                    Monitors.Add(new ParameterStatusMonitor(captionDict[int.Parse(element.Attribute("CaptionId").Value)],
                                                           (StatusIndicator) Enum.Parse(typeof(StatusIndicator),
                                                                                       element.Attribute("StatusIndicator").Value, true),
                                                           new ParameterID(int.Parse(element.Attribute("Menu").Value), int.Parse(element.Attribute("Parameter").Value)),
                                                           (StatusColor) Enum.Parse(typeof(StatusColor), element.Attribute("StatusColor").Value, true)));
                }
                catch {
                    _fails++;
                    // After more than 10 accumulated failures, including caption failures, parsing
                    // stops and the load is reported as failed. Monitors already added are kept.
                    if (_fails > 10) {
                        IsLoaded = false;
                        break;
                    }
                }
            }
            return IsLoaded;
        }

        /// <summary>
        /// Initiates monitoring of drive parameters using the specified valueManager.
        /// </summary>
        /// <param name="valueManager">IParameterValueManager that will fetch drive parameter values.</param>
        public void Monitor(IParameterValueManager valueManager) {
            if (valueManager != null) {
                _valueManager = valueManager;
                _valueManager.MonitoredValueChanged += OnMonitoredValueChanged;

                //set monitoring flag
                foreach (ParameterStatusMonitor monitor in Monitors) {
                    // A monitor with no parameter, such as the placeholder added for a missing
                    // document, has no value to watch, so its state is forced to true and its
                    // light shows as on.
                    if (monitor.Parameter != null) {
                        monitor.IsMonitoring = true;
                        valueManager.AddParameterValueMonitor(monitor.Parameter.Menu, monitor.Parameter.Parameter, true);
                    } else {
                        monitor.IsMonitoring = true;
                        monitor.State = true;
                    }
                }
            }
        }

        /// <summary>
        /// Stops monitoring
        /// </summary>
        public void StopMonitor() {
            // Monitors stay in the list after stopping, so monitoring can be started again with a
            // new value manager.
            foreach (ParameterStatusMonitor monitor in Monitors) { monitor.IsMonitoring = false; }
            if (_valueManager != null) {
                _valueManager.MonitoredValueChanged -= OnMonitoredValueChanged;
                _valueManager.Dispose();
                _valueManager = null;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Only the first monitor with the matching menu and parameter is updated; any later
        /// duplicates of the same parameter never change.
        /// </summary>
        private void OnMonitoredValueChanged(bool parameterOk, ParameterIDAndValueAndDPs parameterInfo) {
            ParameterStatusMonitor monitor =
                Monitors.Where(m => m.Parameter.Menu == parameterInfo.ParameterID.Menu && m.Parameter.Parameter == parameterInfo.ParameterID.Parameter).
                FirstOrDefault();
            // update the State property of the monitor
            if (monitor != null) monitor.State = parameterInfo.Value.BOOLEANData;
        }
        #endregion
    }
}
