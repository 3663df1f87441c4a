using System;
using System.Xml.Linq;
using System.IO;

namespace FenveZa.TestAutomation.ServiceInfo
{
    /// <summary>
    /// Helper class to determine if service location overrides are in place
    /// </summary>
    internal class ServiceInfoHelper
    {
        #region Properties

        /// <summary>
        /// Gets the override file path.
        /// </summary>
        /// <value>
        /// The override file path.
        /// </value>
        private static string OverrideFilePath
        {
            get
            {
                // The override file sits under the machine-wide application data folder, so one
                // file applies to every user on the machine.
                return Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "FenveZa", "TestAutomationSupport", "Service", "service.xml" });
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Retrieves any overridden connection details for the service type.
        /// </summary>
        /// <typeparam name="TService">The type of the service.</typeparam>
        /// <returns>Service information</returns>
        internal static ServiceInfo GetServiceOverrideInfo<TService>()
        {
            try
            {
                // Any failure here, including a missing file, malformed XML, a missing element or
                // a missing computername attribute, is swallowed and means no override.
                XElement root = XDocument.Load(OverrideFilePath).Element("ServiceInfo");

                if (root == null)
                    throw new Exception("No ServiceInfo element in XML file");

                foreach (XElement service in root.Elements("Service"))
                {
                    XAttribute contract = service.Attribute("contract");

                    // A single entry without a contract attribute ends the search, so later valid
                    // entries are ignored.
                    if (contract == null)
                        throw new Exception("No service contract element in XML file");

                    // Matching uses the full type name including its namespace, for example
                    // FenveZa.TestAutomation.Tests.ITestManager; the first matching Service
                    // element wins.
                    if (contract.Value == typeof(TService).FullName)
                    {
                        XElement host = service.Element("HostMachine");

                        if (host == null)
                            throw new Exception("No HostMachine element in XML file");

                        return new ServiceInfo(host.Attribute("computername").Value);
                    }
                }
            }
            catch
            { 
            }

            return null;
        }

        #endregion
    }
}
