using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using _3S.ElreVia.ApplicationObject;
// using _3S.ElreVia.Common; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.TaskConfig;
// using _3S.ElreVia.TextModel; (not in the host stand-in; nothing of it is used)
// using FenveZa.Common; (not in the repository; nothing of it is used)
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;
// using FenveZa.MachineControlStudio.Common.Help; (not in the repository; nothing of it is used)
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// <see cref="ICTDeviceInterpreter"/> implementation
    /// </summary>
    [TypeGuid("{08F4BE69-974A-43CD-94D0-9C9EA2F10E36}"), SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.ICTDeviceInterpreter")]
    public class CTDeviceInterpreter : ICTDeviceInterpreter
    {
        /// <summary>
        /// Default FenveZa vendor id used to determine if a device is FenveZa
        /// </summary>
        public const string CTVendorId = "1060";

        /// <summary>
        /// Initializes a new instance of the <see cref="CTDeviceInterpreter"/> class.
        /// </summary>
        public CTDeviceInterpreter()
        {
            // This will get called just after all system interfaces are created.
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        /// <summary>
        /// Runs once every system instance exists, so the listener can rely on other plug-in
        /// interfaces being resolvable.
        /// </summary>
        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            CTDeviceCreatedListener.Initialise();
        }

        /// <summary>
        /// Checks to see if the given device object is from FenveZa
        /// </summary>
        /// <param name="deviceObject">device object to check</param>
        /// <returns>true if the device is FenveZa, false otherwise</returns>
        /// <exception cref="InvalidOperationException">device object has no device identification</exception>
        public bool DeviceIsCTDevice(IDeviceObject deviceObject)
        {
            // The fallback check below reads DeviceIdentification, so a device without one cannot
            // be classified either way.
            if (deviceObject.DeviceIdentification == null)
            {
                throw new InvalidOperationException("Device does not contain a Device Identification object");
            }

            // Returns null when the custom section is empty, unparsable or has no
            // CTDeviceIdentification element; the id-based check below then decides.
            CTDeviceIdentification ctDeviceInfo = GetCTDeviceIdentifcationInfo(deviceObject.DeviceInfo);

            if (ctDeviceInfo != null)
            {
                // An identification section counts only if it names a device type or marks a
                // development device; otherwise the id decides.
                if (ctDeviceInfo.DeviceType != DeviceType.Unknown || ctDeviceInfo.IsCTDevelopmentDevice)
                {
                    // It has a CT device identification section.
                    return true;
                }
            }

            // Fallback for devices whose custom data carries no usable identification: classify by
            // vendor id and product code.
            return GetCTProgramImageType(deviceObject.DeviceIdentification) != CTProgramImageType.NotCTProgramImage;
        }

        /// <summary>
        /// Checks to see if the given device object is from FenveZa
        /// </summary>
        /// <param name="devdesc">device object to check</param>
        /// <returns>true if the device is FenveZa, false otherwise</returns>
        /// <exception cref="ArgumentNullException">device id is null</exception>
        public bool DeviceIsCTDevice(IDeviceDescription devdesc)
        {
            // The exception names "deviceId" although the argument is devdesc.
            if (devdesc == null)
            {
                throw new ArgumentNullException("deviceId");
            }

            // Same two-stage rule as the IDeviceObject overload: custom identification first, then
            // vendor id and product code.
            CTDeviceIdentification ctDeviceInfo = GetCTDeviceIdentifcationInfo(devdesc.DeviceInfo);

            if (ctDeviceInfo != null)
            {
                if (ctDeviceInfo.DeviceType != DeviceType.Unknown || ctDeviceInfo.IsCTDevelopmentDevice)
                {
                    // It has a CT device identification section.
                    return true;
                }
            }

            return GetCTProgramImageType(devdesc.DeviceIdentification) != CTProgramImageType.NotCTProgramImage;
        }

        /// <summary>
        /// Gets the ELREVIA FenveZa image type matching the device object
        /// </summary>
        /// <param name="deviceObject">FenveZa device</param>
        /// <returns>image type for the device</returns>
        public CTProgramImageType GetCTProgramImageType(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                throw new ArgumentNullException("deviceObject");
            }

            return GetCTProgramImageType(deviceObject.DeviceIdentification);
        }

        /// <summary>
        /// Gets the ELREVIA FenveZa image type matching the device id
        /// </summary>
        /// <param name="deviceId">FenveZa device</param>
        /// <returns>image type for the device</returns>
        public CTProgramImageType GetCTProgramImageType(IDeviceIdentification deviceId)
        {
            if (deviceId == null)
            {
                throw new ArgumentNullException("deviceId");
            }

            // The id is expected as "vendor product", for example "1060 0205"; extra parts after
            // the second are ignored.
            string[] split = deviceId.Id.Split(' ');

            // An id with no space cannot carry a product code, so it is never treated as this
            // vendor's.
            if (split.Length > 1)
            {
                if (split[0] != CTVendorId)
                {
                    return CTProgramImageType.NotCTProgramImage;
                }

                // Split 1 will be the product code
                try
                {
                    // A non-numeric product code throws here and is caught below as NotCTProgramImage.
                    // int.Parse accepts leading zeros, so "0205" gives 205.
                    int productCode = int.Parse(split[1]);

                    // Codes below 1000 are told apart by device type; an unmatched type falls
                    // through to the range checks below and ends as OtherCTDevice.
                    if (productCode < 1000)
                    {
                        if (deviceId.Type == 4096)
                        {
                            // Example: type 4096 with code 205 gives DriveUserProgram, with code 300 gives NextGenApplicationsModule.
                            if (productCode < 300) // All ARM devices are below this
                            {
                                return CTProgramImageType.DriveUserProgram;
                            }
                            else
                            {
                                return CTProgramImageType.NextGenApplicationsModule;
                            }
                        }
                        else if (deviceId.Type == 42001)
                        {
                            return CTProgramImageType.CommsModule;
                        }
                        else if (deviceId.Type == 43000)
                        {
                            return CTProgramImageType.NonProgammableHost;
                        }
                    }

                    // Codes 1000 to 1999, and every other code, including negative ones and codes of
                    // 2000 or more, give OtherCTDevice.
                    if (productCode >= 1000 && productCode < 2000)
                    {
                        return CTProgramImageType.OtherCTDevice;
                    }
                    else
                    {
                        return CTProgramImageType.OtherCTDevice;
                    }
                }
                catch (Exception)
                {
                    // Not a valid device id
                    return CTProgramImageType.NotCTProgramImage;
                }
            }
            else
            {
                // Not a device id associated with FenveZa.
                return CTProgramImageType.NotCTProgramImage;
            }
        }

        /// <summary>
        /// Checks to see if an application's target is one of the given target type names
        /// </summary>
        /// <param name="type">type to check for</param>
        /// <returns>true if this is the target type, false otherwise</returns>
        public bool IsActiveApplicationType(CTProgramImageType type)
        {
            IProject workingProject = SystemInstances.Engine.Projects.PrimaryProject;
            if (workingProject == null)
            {
                return false;
            }

            // No active application means there is nothing to compare, so the answer is false
            // rather than an error.
            if (workingProject.ActiveApplication == Guid.Empty)
            {
                return false;
            }

            Guid appGuid = workingProject.ActiveApplication;
            if (appGuid == Guid.Empty)
            {
                return false;
            }

            IApplicationObject application = SystemInstances.ObjectMgr.GetObjectToRead(workingProject.Handle, appGuid).Object as IApplicationObject;
            if (application == null)
            {
                return false;
            }

            // An application that reports its own type wins over the type derived from its device.
            ICTApplication ctapp = application as ICTApplication;
            if (ctapp != null)
            {
                return ctapp.ApplicationType == type;
            }

            // This cast throws InvalidCastException if the application object does not implement
            // IOnlineApplicationObject.
            Guid deviceGuid = ((IOnlineApplicationObject)application).DeviceGuid;
            IDeviceObject deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(workingProject.Handle, deviceGuid).Object as IDeviceObject;
            if (deviceObject == null)
            {
                return false;
            }

            return GetCTProgramImageType(deviceObject) == type;
        }

        /// <summary>
        /// Gets external function mappings defined in the device description of a given device object
        /// </summary>
        /// <param name="deviceObject">device object</param>
        /// <returns>external function mappings available</returns>
        public Dictionary<string, int> ExternalFunctionMap(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                throw new ArgumentNullException("deviceObject");
            }

            Dictionary<string, int> functionMappings = new Dictionary<string, int>();

            // The non-vendor check throws InvalidOperationException, while a missing mapping
            // section yields an empty map.
            if (!DeviceIsCTDevice(deviceObject))
            {
                throw new InvalidOperationException("Can't retrieve external function map for a non-FenveZa device");
            }

            // Empty custom data means no definitions; the result is an empty map, not an error.
            if (string.IsNullOrEmpty(deviceObject.DeviceInfo.Custom))
            {
                return functionMappings; // No definitions in the CCF
            }

            XmlDocument xmlDocument;
            // GetCustomDeviceDataElement returns null for unparsable custom data, and
            // SelectSingleNode on that null throws NullReferenceException.
            XmlElement functionMapping = (XmlElement)GetCustomDeviceDataElement(deviceObject, out xmlDocument).SelectSingleNode("descendant::ExternalFunctionsMapping");
            if (functionMapping == null)
            {
                return functionMappings; // No definitions in the CCF
            }

            XmlNodeList functions = functionMapping.GetElementsByTagName("Function");
            // Every Function element needs both a name and an integer index, or the whole map is
            // rejected.
            foreach (XmlElement function in functions)
            {
                if (!function.HasAttribute("name") || !function.HasAttribute("index"))
                {
                    throw new XmlException(string.Format(CultureInfo.CurrentCulture, "External function mapping definition is invalid for device {0}", deviceObject.DeviceInfo.Name));
                }

                string name = function.GetAttribute("name");
                int index;
                if (!int.TryParse(function.GetAttribute("index"), out index))
                {
                    throw new XmlException(string.Format(CultureInfo.CurrentCulture, "External function definition for function {0} has an invalid index ({1})", name, function.GetAttribute("index")));
                }

                // Add throws ArgumentException when a name appears twice.
                functionMappings.Add(name, index);
            }

            return functionMappings;
        }

        /// <summary>
        /// Gets the supported tasks available for a controller
        /// </summary>
        /// <param name="deviceObject">device object to get supporting tasks for</param>
        /// <returns>list of supported task definitions from the device object's device description</returns>
        public ReadOnlyCollection<ICTTaskDefinition> SupportedTasks(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                throw new ArgumentNullException("deviceObject");
            }

            List<ICTTaskDefinition> tasks = new List<ICTTaskDefinition>();

            // Devices that are not this vendor's throw; an empty or absent SupportedTasks section
            // returns an empty list.
            if (!DeviceIsCTDevice(deviceObject))
            {
                throw new InvalidOperationException("Can't retrieve supported tasks for a non-FenveZa device");
            }

            if (string.IsNullOrEmpty(deviceObject.DeviceInfo.Custom))
            {
                return tasks.AsReadOnly(); // No definitions in the CCF
            }

            XmlDocument xmlDocument;
            XmlElement taskSupport = (XmlElement)GetCustomDeviceDataElement(deviceObject, out xmlDocument).SelectSingleNode("descendant::SupportedTasks");
            if (taskSupport == null)
            {
                return tasks.AsReadOnly(); // No definitions in the CCF
            }

            // Applies to every task as DefaultMemoryAreaName; a task without memoryArea gets
            // "area_0", not this value.
            string defaultArea = "area_0";
            if (taskSupport.HasAttribute("defaultMemoryArea"))
            {
                defaultArea = taskSupport.GetAttribute("defaultMemoryArea");
            }

            XmlNodeList supportingTasks = taskSupport.GetElementsByTagName("Task");
            foreach (XmlElement task in supportingTasks)
            {
                if (!task.HasAttribute("type") || !task.HasAttribute("internalName"))
                {
                    throw new XmlException(string.Format(CultureInfo.CurrentCulture, "Invalid supported task definition for {0}", deviceObject.DeviceInfo.Name));
                }

                XmlElement nameElement = (XmlElement)task.SelectSingleNode("descendant::Name");
                if (nameElement == null)
                {
                    throw new XmlException(string.Format(CultureInfo.CurrentCulture, "Invalid supported task definition for {0}", deviceObject.DeviceInfo.Name));
                }

                // int.MaxValue stands for an unlimited POU count when maxPous is absent; a value
                // that is present but not numeric throws FormatException.
                int maximumNumberOfPous = int.MaxValue;
                if (task.HasAttribute("maxPous"))
                {
                    maximumNumberOfPous = int.Parse(task.GetAttribute("maxPous"), NumberStyles.Integer, CultureInfo.InvariantCulture);
                }

                string memoryArea = "area_0";
                if (task.HasAttribute("memoryArea"))
                {
                    memoryArea = task.GetAttribute("memoryArea");
                }

                // "internalType" is not checked like "type" is: if it is missing, GetAttribute
                // returns an empty string and Enum.Parse throws. Enum parsing ignores case.
                ICTTaskDefinition taskDefinition = new CTTaskDefinition
                {
                    InternalName = task.GetAttribute("internalName"),
                    DefaultName = GetLocalizedString(nameElement),
                    KindOfTask = (KindOfTask)Enum.Parse(typeof(KindOfTask), task.GetAttribute("type"), true),
                    CTKindOfTask = (CTKindOfTask)Enum.Parse(typeof(CTKindOfTask), task.GetAttribute("internalType"), true),
                    Priority = task.GetAttribute("priority"),
                    MaximumNumberOfPous = maximumNumberOfPous,
                    MemoryAreaName = memoryArea,
                    DefaultMemoryAreaName = defaultArea
                };

                // With no Interval element the task still gets an empty interval definition, never
                // null.
                XmlElement interval = (XmlElement)task.SelectSingleNode("descendant::Interval");
                ICTTaskIntervalDefinition intervalList = new CTTaskIntervalDefinition();
                // When Interval is present, Default, Minimum, Maximum and Resolution must all be
                // present. Their text is kept as written, without parsing.
                if (interval != null)
                {
                    XmlElement appendElement;
                    appendElement = interval["Default"];
                    if (appendElement == null)
                    {
                        throw new XmlException("Default value missing from task interval definition");
                    }

                    intervalList.Default = appendElement.InnerText;
                    appendElement = interval["Minimum"];
                    if (appendElement == null)
                    {
                        throw new XmlException("Minimum value missing from task interval definition");
                    }

                    intervalList.Minimum = appendElement.InnerText;
                    appendElement = interval["Maximum"];
                    if (appendElement == null)
                    {
                        throw new XmlException("Maximum value missing from task interval definition");
                    }

                    intervalList.Maximum = appendElement.InnerText;
                    appendElement = interval["Resolution"];
                    if (appendElement == null)
                    {
                        throw new XmlException("Resolution value missing from task interval definition");
                    }

                    intervalList.Resolution = appendElement.InnerText;
                    // Fixed intervals are optional and are added in document order.
                    XmlNodeList fixedIntervals = interval.GetElementsByTagName("Fixed");
                    foreach (XmlElement fixedInterval in fixedIntervals)
                    {
                        taskDefinition.PositionIntervalList.Add(fixedInterval.InnerText);
                    }
                }

                taskDefinition.IntervalDefinition = intervalList;

                string taskDescription = string.Empty;
                XmlElement descriptionElement = (XmlElement)task.SelectSingleNode("descendant::Description");
                if (descriptionElement != null)
                {
                    taskDescription = GetLocalizedString(descriptionElement);
                }

                taskDefinition.Description = taskDescription;

                tasks.Add(taskDefinition);
            }

            return tasks.AsReadOnly();
        }

        /// <summary>
        /// Gets the code base address for a controller
        /// </summary>
        /// <param name="deviceObject">device object</param>
        /// <returns>controller code base address</returns>
        public int CodeBaseAddress(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                throw new ArgumentNullException("deviceObject");
            }

            if (!DeviceIsCTDevice(deviceObject))
            {
                throw new InvalidOperationException("Can't retrieve code base address for a non-FenveZa device");
            }

            // Every failure inside the try, including a missing or invalid value, is rethrown as
            // XmlException with the device name added.
            int address;
            try
            {
                if (string.IsNullOrEmpty(deviceObject.DeviceInfo.Custom))
                {
                    throw new XmlException("Invalid device description");
                }

                XmlDocument xmlDocument;
                XmlElement memoryElement = (XmlElement)GetCustomDeviceDataElement(deviceObject, out xmlDocument).SelectSingleNode("descendant::Memory");
                if (memoryElement == null)
                {
                    throw new XmlException("Setting missing from device description");
                }

                XmlElement codeBaseAddressElement = (XmlElement)memoryElement.SelectSingleNode("descendant::CodeBaseAddress");
                if (codeBaseAddressElement == null)
                {
                    throw new XmlException("Setting missing from device description");
                }

                // Hex with an optional 0x prefix; example "0x00010000" gives 65536. Values above
                // 7FFFFFFF do not fit in an int and fail TryParse.
                string addressValue = codeBaseAddressElement.InnerText.ToUpperInvariant();
                addressValue = addressValue.StartsWith("0X", StringComparison.OrdinalIgnoreCase) ? addressValue.Remove(0, 2) : addressValue;
                if (!int.TryParse(addressValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out address))
                {
                    throw new XmlException("Invalid code base address value");
                }

                // Example: 0x1002 is rejected and 0x1004 is accepted; a negative result cannot
                // come from a HexNumber parse.
                if ((address % 4) != 0)
                {
                    throw new XmlException("Base address not on a 4 byte boundary");
                }
            }
            catch (Exception ex)
            {
                throw new XmlException(string.Format(CultureInfo.CurrentCulture, "Error reading code base address for device {0} - {1}", deviceObject.DeviceInfo.Name, ex.Message));
            }

            return address;
        }

        /// <summary>
        /// Gets the user program image ID
        /// </summary>
        /// <param name="deviceObject">device object</param>
        /// <returns>program ID</returns>
        public int UserProgramImageID(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                throw new ArgumentNullException("deviceObject");
            }

            if (!DeviceIsCTDevice(deviceObject))
            {
                throw new InvalidOperationException("Can't retrieve the user program ID for a non-FenveZa device");
            }

            int programImageID;
            try
            {
                if (string.IsNullOrEmpty(deviceObject.DeviceInfo.Custom))
                {
                    throw new XmlException("Invalid device description");
                }

                XmlDocument xmlDocument;
                XmlElement programImageInfoElement = (XmlElement)GetCustomDeviceDataElement(deviceObject, out xmlDocument).SelectSingleNode("descendant::ProgramImageInfo");
                if (programImageInfoElement == null)
                {
                    throw new XmlException("Setting missing from device description");
                }

                XmlElement userProgramImageIDElement = (XmlElement)programImageInfoElement.SelectSingleNode("descendant::UserProgramImageID");
                if (userProgramImageIDElement == null)
                {
                    throw new XmlException("Setting missing from device description");
                }

                // Read as decimal, not hex; NumberStyles.Number also allows thousands separators
                // and a trailing zero fraction such as "12.0".
                if (!int.TryParse(userProgramImageIDElement.InnerText.ToUpperInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out programImageID))
                {
                    throw new XmlException("Invalid user program image value");
                }
            }
            catch (Exception ex)
            {
                throw new XmlException(string.Format(CultureInfo.CurrentCulture, "Error reading user program image value for device {0} - {1}", deviceObject.DeviceInfo.Name, ex.Message));
            }

            return programImageID;
        }

        /// <summary>
        /// Gets the program ID
        /// </summary>
        /// <param name="deviceObject">device object</param>
        /// <returns>program ID</returns>
        public uint ProgramID(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                throw new ArgumentNullException("deviceObject");
            }

            if (!DeviceIsCTDevice(deviceObject))
            {
                throw new InvalidOperationException("Can't retrieve the user program ID for a non-FenveZa device");
            }

            uint programID;
            try
            {
                if (string.IsNullOrEmpty(deviceObject.DeviceInfo.Custom))
                {
                    throw new XmlException("Invalid device description");
                }

                XmlDocument xmlDocument;
                XmlElement programImageInfoElement = (XmlElement)GetCustomDeviceDataElement(deviceObject, out xmlDocument).SelectSingleNode("descendant::ProgramImageInfo");
                if (programImageInfoElement == null)
                {
                    throw new XmlException("Setting missing from device description");
                }

                XmlElement programIDElement = (XmlElement)programImageInfoElement.SelectSingleNode("descendant::ProgramID");
                if (programIDElement == null)
                {
                    throw new XmlException("Setting missing from device description");
                }

                string programIDValue = programIDElement.InnerText.ToUpperInvariant();
                // Hex with an optional 0x prefix, read into a uint, so the full range up to
                // FFFFFFFF is valid.
                programIDValue = programIDValue.StartsWith("0X", StringComparison.OrdinalIgnoreCase) ? programIDValue.Remove(0, 2) : programIDValue;
                if (!uint.TryParse(programIDValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out programID))
                {
                    // This message and the one in the catch below name the user program image even
                    // though ProgramID is the value being read.
                    throw new XmlException("Invalid user program image value");
                }
            }
            catch (Exception ex)
            {
                throw new XmlException(string.Format(CultureInfo.CurrentCulture, "Error reading user program image value for device {0} - {1}", deviceObject.DeviceInfo.Name, ex.Message));
            }

            return programID;
        }

        /// <summary>
        /// Gets a value indicating whether a controller uses Motorola (big endian) byte order
        /// </summary>
        /// <param name="deviceObject">device object to check</param>
        /// <returns>true if the device uses Motorola byte order, false otherwise</returns>
        public bool IsMotorolaByteOrderDevice(IDeviceObject deviceObject)
        {
            // No null check: a null deviceObject throws here, outside the try, while a missing
            // setting falls back to true.
            ITargetSettings ts = SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
            try
            {
                // Uses the setting's default value, not a value overridden for this device.
                return (bool)(ts.Sections["codegenerator"].Settings["Motorola Byte Order"]).DefaultValue;
            }
            catch (Exception)
            {
                // Default to Motorola Byte order (i.e. big endian byte order) in case we cannot find the ts byte order setting for some reason...
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a controller uses Motorola (big endian) byte order
        /// </summary>
        /// <param name="deviceObjectGuid">device object guid to check</param>
        /// <returns>true if the device uses Motorola byte order, false otherwise</returns>
        public bool IsMotorolaByteOrderDevice(Guid deviceObjectGuid)
        {
            //Default value: Motorola Byte order (i.e. big endian byte order, which is the default on IA devices)
            bool isMotorola = true;

            // Every failure, including no primary project, falls back to big endian. A missing
            // device object also keeps true.
            try
            {
                IDeviceObject deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, deviceObjectGuid).Object as IDeviceObject;

                if (deviceObject != null)
                {
                    ITargetSettings ts = SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
                    isMotorola = (bool)(ts.Sections["codegenerator"].Settings["Motorola Byte Order"]).DefaultValue;
                }
            }
            catch (Exception)
            {
                // Default to Motorola Byte order (i.e. big endian byte order) in case we cannot find the ts byte order setting for some reason...
            }

            return isMotorola;
        }

        /// <summary>
        /// Gets the maximum length of the program information strings for a controller
        /// </summary>
        /// <param name="deviceObject">device object to check</param>
        /// <returns>maximum length of the program information strings</returns>
        /// <exception cref="ArgumentNullException">device object is null</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "deviceObject", Justification = "False positive caused by casting")]
        public int ProgramInfoStringMaxLength(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                throw new ArgumentNullException("deviceObject");
            }

            if (!DeviceIsCTDevice(deviceObject))
            {
                throw new InvalidOperationException("Can't retrieve program information strings maximum length for a non-FenveZa device");
            }

            int maximumLength;
            try
            {
                if (string.IsNullOrEmpty(deviceObject.DeviceInfo.Custom))
                {
                    throw new XmlException("Invalid device description");
                }

                XmlDocument xmlDocument;
                XmlElement programInfoStringsElement = (XmlElement)GetCustomDeviceDataElement(deviceObject, out xmlDocument).SelectSingleNode("descendant::ProgramInfoStrings");
                if (programInfoStringsElement == null)
                {
                    throw new XmlException("Setting missing from device description");
                }

                XmlElement maximumLengthElement = (XmlElement)programInfoStringsElement.SelectSingleNode("descendant::MaximumLength");
                if (maximumLengthElement == null)
                {
                    throw new XmlException("Setting missing from device description");
                }

                // Parsed with the current culture, unlike the invariant parses used elsewhere.
                if (!int.TryParse(maximumLengthElement.InnerText, out maximumLength))
                {
                    throw new XmlException("Invalid program information strings maximum length value");
                }
            }
            catch (Exception ex)
            {
                throw new XmlException(string.Format(CultureInfo.CurrentCulture, "Error reading program information strings maximum length for device {0} - {1}", deviceObject.DeviceInfo.Name, ex.Message));
            }

            return maximumLength;
        }

        /// <summary>
        /// Returns the localized version of an element
        /// </summary>
        /// <param name="parentElement">parent element</param>
        /// <returns>best matching localized version of the string</returns>
        public string GetLocalizedString(XmlElement parentElement)
        {
            // Culture codes in the device description must use the same format as this helper's
            // output for an exact match to succeed.
            string currentCulture = CoreHelper.GetSystemInstance<IElreviaHelper>().GetCurrentCultureStringIn3SFormat();
            // A DefaultString is required even when a matching localized string exists.
            XmlElement defaultElement = (XmlElement)parentElement.SelectSingleNode("descendant::DefaultString");
            if (defaultElement == null)
            {
                throw new XmlException(string.Format(CultureInfo.CurrentCulture, "No default string found for element {0} in DDF", parentElement.Name));
            }

            try
            {
                XmlNodeList localizedElements = parentElement.GetElementsByTagName("LocalizedString");
                foreach (XmlElement element in localizedElements)
                {
                    // Only exact, case-sensitive culture matches count; the first match in
                    // document order wins and there is no fallback to a neutral culture.
                    if (element.GetAttribute("Culture") == currentCulture)
                    {
                        return element.InnerText;
                    }
                }
            }
            catch
            {
                return defaultElement.InnerText;
            }

            return defaultElement.InnerText;
        }

        /// <summary>
        /// Returns the xml element which contains custom element data from the DDF.
        /// This will be the first element in the custom element
        /// </summary>
        /// <param name="deviceObject">device object to query</param>
        /// <param name="xmlDocument">constructed xml document containing the DDF information</param>
        /// <returns>device custom element</returns>
        public XmlElement GetCustomDeviceDataElement(IDeviceObject deviceObject, out XmlDocument xmlDocument)
        {
            if (deviceObject == null)
            {
                throw new ArgumentNullException("deviceObject");
            }

            return GetCustomDeviceDataElement(deviceObject.DeviceInfo, out xmlDocument);
        }

        /// <summary>
        /// Returns the xml element which contains custom element data from the DDF.
        /// This will be the first element in the custom element
        /// </summary>
        /// <param name="deviceInfo">device info to query</param>
        /// <param name="xmlDocument">constructed xml document containing the DDF information</param>
        /// <returns>device custom element</returns>
        public XmlElement GetCustomDeviceDataElement(IDeviceInfo deviceInfo, out XmlDocument xmlDocument)
        {
            if (deviceInfo == null)
            {
                throw new ArgumentNullException("deviceInfo");
            }

            // xmlDocument is always assigned, even when the result is null, to satisfy the out
            // contract.
            xmlDocument = new XmlDocument();
            if (string.IsNullOrEmpty(deviceInfo.Custom))
            {
                return null;
            }

            try
            {
                // Malformed XML gives null rather than an exception, so callers see it the same
                // way as no custom data.
                xmlDocument.LoadXml(deviceInfo.Custom);
            }
            catch (Exception)
            {
                return null;
            }

            if (xmlDocument.DocumentElement == null)
            {
                throw new XmlException(string.Format(CultureInfo.CurrentCulture, "Malformed custom element in the DDF for {0}", deviceInfo.Name));
            }
            else
            {
                return xmlDocument.DocumentElement;
            }
        }

        /// <summary>
        /// Gets the ELREVIA device identification info from a device info object
        /// </summary>
        /// <param name="info">device info object</param>
        /// <returns>device objects's ELREVIA custom information</returns>
        public CTDeviceIdentification GetCTDeviceIdentifcationInfo(IDeviceInfo info)
        {
            XmlDocument doc;
            XmlElement customElement = GetCustomDeviceDataElement(info, out doc);
            if (customElement == null)
            {
                return null;
            }

            // Searches all descendants, so the element may sit at any depth under the custom root.
            XmlElement featuresElement = (XmlElement)customElement.SelectSingleNode("descendant::CTDeviceIdentification");
            if (featuresElement == null)
            {
                return null;
            }

            return new CTDeviceIdentification(featuresElement);
        }

        /// <summary>
        /// Gets the ELREVIA extended device features from a device info object
        /// </summary>
        /// <param name="info">device info object</param>
        /// <returns>device objects's extended features</returns>
        public CTDeviceExtendedFeatures GetCTDeviceExtendedFeatures(IDeviceInfo info)
        {
            XmlDocument doc;
            XmlElement customElement = GetCustomDeviceDataElement(info, out doc);
            // A missing custom section or ExtendedFeatures element yields default features, never
            // null.
            if (customElement != null)
            {
                XmlElement featuresElement = customElement.SelectSingleNode("descendant::ExtendedFeatures") as XmlElement;
                if (featuresElement != null)
                {
                    return new CTDeviceExtendedFeatures(featuresElement);
                }
            }

            // Return default features.
            return new CTDeviceExtendedFeatures();
        }
    }
}
