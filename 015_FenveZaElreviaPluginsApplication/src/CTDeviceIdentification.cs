/*
 * Reads a device identification XML element into nullable ids, a minimum firmware version, a
 * device type, a byte order, a development-device flag and a table of online parameters. The
 * constructor searches the element's descendants for each field independently, so any field may be
 * absent and stay null or default. A field that is present but does not parse throws XmlException.
 * TryCreateFromXmlText turns that exception, or malformed XML, into a false result.
 * OnlineParameters then answers name lookups on the parsed table.
 */
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.Core.Objects;
using System;
using System.Xml;
using System.Linq;
using _3S.ElreVia.Core.Online;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Every property is set only by the constructor, so an instance does not change after it is
    /// built.
    /// </summary>
    public class CTDeviceIdentification
    {
        public int? ProductId { get; private set; }

        public int? DerivativeId { get; private set; }

        public Version MinFirmwareVersion { get; private set; }

        public int? OptionId { get; private set; }

        public bool IsOption { get; private set; }

        public DeviceType DeviceType { get; private set; }

        public int? HardwareRevision { get; private set; }

        public TargetByteOrder ByteOrder { get; private set; }

        public bool IsCTDevelopmentDevice { get; private set; }

        public IOnlineParameters OnlineServiceParameters { get; private set; }

        /// <summary>
        /// Each lookup uses the XPath axis descendant::, which finds the first element of that name
        /// at any depth below identElement, not only among its direct children.
        /// </summary>
        public CTDeviceIdentification(XmlElement identElement)
        {
            XmlElement productElement;
            XmlElement derivativeElement;
            XmlElement minFwElement;
            XmlElement optionElement;            
            XmlElement hwRevElement;
            XmlElement typeElement;
            XmlElement byteOrderElement;
            XmlElement ctDevDeviceElement;
            XmlElement onlineParamsElement;

            Version minFirmVersion = null;
            DeviceType deviceType = DeviceType.Unknown;
       
            // int.TryParse allows leading and trailing white space, so "<Product> 42 </Product>"
            // gives 42, while "42a" or an empty element throws.
            productElement = (XmlElement)identElement.SelectSingleNode("descendant::Product");
            if (productElement != null)
            {
                int productId;
                if (!int.TryParse(productElement.InnerText, out productId))
                {
                    throw new XmlException("Invalid product string");
                }
                ProductId = productId;
            }

            derivativeElement = (XmlElement)identElement.SelectSingleNode("descendant::Derivative");
            if (derivativeElement != null)
            {
                int derivativeId;
                if (!int.TryParse(derivativeElement.InnerText, out derivativeId))
                {
                    throw new XmlException("Invalid derivative string");
                }
                DerivativeId = derivativeId;
            }

            optionElement = (XmlElement)identElement.SelectSingleNode("descendant::OptionId");
            if (optionElement != null)
            {
                int optionId;
                if (!int.TryParse(optionElement.InnerText, out optionId))
                {
                    throw new XmlException("Invalid option id string");
                }
                OptionId = optionId;
            }
            
            minFwElement = (XmlElement)identElement.SelectSingleNode("descendant::MinFirmware");
            if (minFwElement != null)
            {
                // Version.TryParse needs at least major and minor parts: "1.2.3" gives 1.2.3, but
                // "5" fails and throws.
                if (!Version.TryParse(minFwElement.InnerText.ToString(), out minFirmVersion))
                {
                    throw new XmlException("Invalid version string");
                }
                MinFirmwareVersion = minFirmVersion;
            }
            hwRevElement = (XmlElement)identElement.SelectSingleNode("descendant::HardwareRevision");
            if (hwRevElement != null)
            {
                int hwRevision;
                if (!int.TryParse(hwRevElement.InnerText.ToString(), out hwRevision))
                {
                    throw new XmlException("Invalid version string");
                }
                HardwareRevision = hwRevision;
            }

            typeElement = (XmlElement)identElement.SelectSingleNode("descendant::Type");
            if (typeElement != null)
            {   
                // Enum.TryParse matches member names case-sensitively and also accepts numeric
                // text, so "Drive" and "1" both give DeviceType.Drive, while "drive" throws.
                if (!Enum.TryParse(typeElement.InnerText, out deviceType))
                {
                    throw new XmlException("Invalid type string");
                }
                DeviceType = deviceType;
            }

            byteOrderElement = (XmlElement)identElement.SelectSingleNode("descendant::TargetByteOrder");
            if (byteOrderElement != null)
            {
                int byteOrderVal;
                if (!int.TryParse(byteOrderElement.InnerText.ToString(), out byteOrderVal))
                {
                    throw new XmlException("Invalid version string");
                }
                // Only numbers from Little's value up to, but not including, Unknown's value are
                // kept as they are. Any other number, like an absent element, falls back to
                // Little, so ByteOrder is always set.
                if (byteOrderVal >= (int)TargetByteOrder.Little && byteOrderVal < (int)TargetByteOrder.Unknown)
                {
                    ByteOrder = (TargetByteOrder)byteOrderVal;
                }
                else
                {
                    ByteOrder = TargetByteOrder.Little;
                }
            }
            else
            {
                ByteOrder = TargetByteOrder.Little;
            }

            ctDevDeviceElement = (XmlElement)identElement.SelectSingleNode("descendant::IsCTDevelopmentDevice");
            if (ctDevDeviceElement != null)
            {
                bool isCTDevDev;
                // bool.TryParse accepts "true" or "false" in any letter case; any other text, such
                // as "1", throws.
                if (!bool.TryParse(ctDevDeviceElement.InnerText.ToString(), out isCTDevDev))
                {
                    throw new XmlException("Invalid version string");
                }
                IsCTDevelopmentDevice = isCTDevDev;
            }


            onlineParamsElement = (XmlElement)identElement.SelectSingleNode("descendant::OnlineParameters");
            if (onlineParamsElement != null)
            {
                // Keys are compared case-sensitively by the default string comparer. The
                // dictionary is created even when it ends up empty, so a present OnlineParameters
                // element always gives a non-null OnlineServiceParameters.
                Dictionary<string, Tuple<int, int>> fromDDF = new Dictionary<string, Tuple<int, int>>();
                // Child elements are matched by name case-insensitively; non-element children such
                // as comments are skipped.
                foreach (XmlElement pElement in onlineParamsElement.ChildNodes.OfType<XmlElement>())
                {
                    if (pElement.Name.ToLowerInvariant() == "parameter")
                    {
                        string name = pElement.GetAttribute("Name");
                        Tuple<int, int> menu_param_pair = GetOnlineMenuAndParm(pElement);
                        // A missing Name attribute comes back as an empty string and the entry is
                        // skipped. For a repeated name, the first entry wins. An entry whose menu
                        // or parameter is invalid is still added with a null pair.
                        if (!string.IsNullOrEmpty(name) && !fromDDF.ContainsKey(name))
                            fromDDF.Add(name, menu_param_pair);
                    }
                }

                // When the OnlineParameters element is absent, OnlineServiceParameters stays null
                // rather than holding an empty table.
                OnlineServiceParameters = new OnlineParameters(fromDDF);
            }

        }

        /// <summary>
        /// Method to create a CTDeviceIdentification from a string of XML text.
        /// </summary>
        /// <param name="xmlText"></param>
        /// <param name="deviceId"></param>
        /// <returns>True if created, otherwise false</returns>
        public static bool TryCreateFromXmlText(string xmlText, out CTDeviceIdentification deviceId)
        {
            deviceId = null;
            // Null, empty or whitespace-only text returns false before any parsing, and deviceId
            // stays null.
            if (string.IsNullOrWhiteSpace(xmlText))
            {
                return false;
            }
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the text are not fetched
                // while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlText);
                // The root element is passed in, and the constructor's descendant searches cover
                // the whole document below it.
                deviceId = new CTDeviceIdentification(xmlDoc.DocumentElement);
                return true;
            }
            catch (XmlException) { }
            return false;
        }

        /// <summary>
        /// Gets the menu and parameter IDs out of the passed XmlElement
        /// </summary>
        /// <returns></returns>
        private static Tuple<int, int> GetOnlineMenuAndParm(XmlElement element)
        {
            int menu = -1;
            int param = -1;

            if (element == null)
            {
                return null;
            }
            // Both attributes must be present; if either is missing, menu and param stay -1 and
            // the method returns null.
            if (element.HasAttribute("Menu") && element.HasAttribute("Parameter"))
            {
                string menuStr = element.GetAttribute("Menu");
                string paramStr = element.GetAttribute("Parameter");
                if (!int.TryParse(menuStr, out menu)) { menu = -1; }
                if (!int.TryParse(paramStr, out param)) { param = -1; }
            }
            // Unparsable or negative values give null. For example, Menu="3" with Parameter="-1"
            // returns null, while Menu="3" with Parameter="10" returns (3, 10).
            if (menu >= 0 && param >= 0)
            {
                return new Tuple<int, int>(menu, param);
            }
            return null;
        }
    }

    /// <summary>
    /// Encapulates information for possible online parameters for a device
    /// </summary>
    public class OnlineParameters : IOnlineParameters
    {
        /// <summary>
        /// Maps a parameter name to its (menu, parameter) pair; a pair may be null for an entry
        /// whose attributes were invalid.
        /// </summary>
        private Dictionary<string, Tuple<int, int>> _parameters;

        public bool HasDDFOnlineParameters
        {
            // The table is true here even when it is empty, because it is only checked for null.
            get { return _parameters != null; }
        }

        /// <summary>
        /// Checks to see if the device has a parameter of the name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool ContainsParameter(string name)
        {
            // Lookup goes straight to Dictionary.ContainsKey, so a null name throws
            // ArgumentNullException instead of returning false.
            if (!HasDDFOnlineParameters)
            {
                return false;
            }
            if (_parameters.ContainsKey(name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the menu and parameter for the parameter name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns>Key is the menu, value is the parameter</returns>
        public Tuple<int, int> GetMenuAndParameter(string name)
        {
            // Returns null both for an unknown name and for a known name stored with a null pair,
            // so a null result alone does not show which case occurred.
            if (!HasDDFOnlineParameters || !_parameters.ContainsKey(name))
            {
                return null;
            }
            return _parameters[name];
        }

        /// <summary>
        /// ctor.
        /// </summary>
        /// <param name="dict"></param>
        public OnlineParameters(Dictionary<string, Tuple<int, int>> dict)
        {
            // The dictionary is stored by reference, so later changes made through the caller's
            // reference show through this object.
            _parameters = dict;
        }
    }
}
