/*
 * Answers custom-menu questions from the custom XML string of the device that sits above a given
 * object. Each constructor captures that string once. The available-menu list and the
 * option-application-menu list are parsed lazily on first access and then cached. MaxExtendedMenu,
 * MinExtendedMenu and GetMenuDefinition all read the cached available-menu list. GetParameters
 * parses the XML again on every call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using _3S.ElreVia.Core.Objects;
using FenveZa.Elrevia.Plugins.CustomMenus.DataTypes;
using FenveZa.Elrevia.Plugins.CustomMenus.Exceptions;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.CustomMenus.Helpers
{
    public class DdfHelper
    {
        /// <summary>
        /// Set only when the constructor finds an object to read; otherwise it is left null.
        /// </summary>
        private readonly string _customXmlString;

        /// <summary>
        /// Locates the device above the object the editor reads and keeps its custom XML. The
        /// result of FindObjectAbove is used without a null check.
        /// </summary>
        public DdfHelper(IEditor editor)
        {
            IMetaObject readOnlyObject = editor.GetObjectToRead();

            if (readOnlyObject != null)
            {
                var device = ProjectHelper.FindObjectAbove<_3S.ElreVia.DeviceObject.IDeviceObject>(readOnlyObject.Object);
                _customXmlString = device.DeviceInfo.Custom;
            }
        }

        /// <summary>
        /// Same lookup as the editor constructor, but the object is found by project handle and
        /// object GUID.
        /// </summary>
        public DdfHelper(int projecthandle, Guid objectGuid)
        {
            IMetaObject readOnlyObject = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(projecthandle, objectGuid);

            if (readOnlyObject != null)
            {
                var device = ProjectHelper.FindObjectAbove<_3S.ElreVia.DeviceObject.IDeviceObject>(readOnlyObject.Object);
                _customXmlString = device.DeviceInfo.Custom;
            }
        }

        /// <summary>
        ///   Retrieves what menu numbers are available for custom menus from the DDF file in XML format
        /// </summary>
        private List<AvailableMenuDefinition> _availableMenuNumbers;

        /// <summary>
        /// Built on first access and cached. A parse that fails inside the try block still caches
        /// whatever menus were collected before the failure, possibly none.
        /// </summary>
        public IEnumerable<AvailableMenuDefinition> OptionApplicationMenuNumbers
        {
            get => _optionApplicationMenuNumbers ?? (_optionApplicationMenuNumbers = GetOptionApplicationMenus());
        }
        private IEnumerable<AvailableMenuDefinition> _optionApplicationMenuNumbers;

        /// <summary>
        /// Parsed on first access and cached. Whenever GetAvailableMenus returns, the list holds at
        /// least one entry because of its M25 fallback.
        /// </summary>
        public List<AvailableMenuDefinition> AvailableMenuNumbers
        {
            get => _availableMenuNumbers ?? (_availableMenuNumbers = GetAvailableMenus());
        }

        /// <summary>
        ///   Returns the largest custom menu number from the available custom menus in the DDF
        /// </summary>
        public int MaxExtendedMenu
        {
            get
            {
                // Starts at 0 and considers every menu type; for example, menus 25, 50 and 53 give
                // 53.
                var result = 0;
                foreach (var menu in AvailableMenuNumbers)
                {
                    if (menu.MenuNumber > result)
                    {
                        result = menu.MenuNumber;
                    }
                }

                return result;
            }
        }

        /// <summary>
        ///   Returns the smallest extended custom menu number from the available custom menus in the DDF
        /// </summary>
        public int MinExtendedMenu
        {
            get
            {
                // Only Extended menus are considered. The starting value of 1000 is returned when
                // there are none; for example, Customisable 25 with Extended 51 and 53 gives 51.
                var result = 1000;
                foreach (var menu in AvailableMenuNumbers)
                {
                    if (menu.Type != CustomMenuType.Extended) continue;
                    if (menu.MenuNumber < result)
                    {
                        result = menu.MenuNumber;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The first menu with a matching number wins. If none matches, a default struct is
        /// returned: MenuNumber 0, MenuName null and the enum's default Type.
        /// </summary>
        public AvailableMenuDefinition GetMenuDefinition(int menuNumber)
        {
            foreach (AvailableMenuDefinition menuInfo in AvailableMenuNumbers.Where(menuInfo => menuInfo.MenuNumber == menuNumber))
            {
                return menuInfo;
            }

            return new AvailableMenuDefinition();
        }

        /// <summary>
        /// Collects the Parameter elements of every OverridableMenu whose Number attribute parses
        /// to menuNumber. It throws CustomMenuNodeNotInDdfException when the root element or the
        /// CustomMenus node is missing.
        /// </summary>
        public List<ICustomParameter> GetParameters(int menuNumber)
        { 
            var result = new List<ICustomParameter>();
            var doc = new XmlDocument();
             doc.LoadXml(_customXmlString);
                       
            if (doc.DocumentElement == null)
            {
                throw new CustomMenuNodeNotInDdfException();
            }
            
            var customMenusNode = doc.DocumentElement.SelectSingleNode("descendant::CustomMenus");
            if (customMenusNode==null)
            {
                throw new CustomMenuNodeNotInDdfException();
            }

            var customMenus = customMenusNode.SelectNodes("descendant::OverridableMenu");
            
            if (customMenus != null)
            {
                foreach (XmlElement overridableMenu in customMenus)
                {
                    int number;
                    // A missing or non-numeric Number leaves number at 0, so a request for menu 0
                    // also matches such menus.
                    int.TryParse(overridableMenu.GetAttribute("Number"), NumberStyles.Integer, CultureInfo.InvariantCulture, out number);

                    if (number != menuNumber)
                    {
                        continue;
                    }

                    // The descendant axis also picks up Parameter elements nested deeper inside
                    // the menu.
                    var parameters = overridableMenu.SelectNodes("descendant::Parameter");

                    if (parameters != null)
                    {
                        
                        foreach (XmlElement parameterElement in parameters)
                        {
                            int val;

                            // Any numeric attribute that fails to parse below leaves the
                            // CustomParameter's own default in place.
                            ICustomParameter newParameter = new CustomParameter();

                            if (int.TryParse(parameterElement.GetAttribute("Num"), NumberStyles.Integer, CultureInfo.InvariantCulture, out val))
                            {
                                newParameter.ParameterNumber = val;
                            }

                            var name = parameterElement.GetAttribute("Name");
                            newParameter.ParameterName = ProjectHelper.MakeObjectNameValid(name);

                            var storagetype = parameterElement.GetAttribute("Storage");
                            // A missing or unrecognised Storage value throws
                            // NoStringToStorageTypeConversionException, which aborts the whole
                            // call and discards the parameters already collected.
                            newParameter.StorageType = DataTypeConverters.StringToDataStorageTypeConverter(storagetype);

                            var datatype = parameterElement.GetAttribute("Type");
                            // Type must be one of the exact uppercase names, such as "DINT"; any
                            // other value throws and aborts the call.
                            newParameter.DataType = DataTypeConverters.StringToDataTypeOptionConverter(datatype);

                            if (int.TryParse(parameterElement.GetAttribute("Decimals"), NumberStyles.Integer, CultureInfo.InvariantCulture, out val))
                            {
                                newParameter.DecimalPlaces = val;
                            }

                            newParameter.UnitsViaString = parameterElement.GetAttribute("Unit");

                            // Max, Min and Default are parsed as int. A value with a decimal
                            // point, such as "1.5", or one beyond the int range fails to parse and
                            // keeps the default.
                            if (int.TryParse(parameterElement.GetAttribute("Max"), NumberStyles.Integer, CultureInfo.InvariantCulture, out val))
                            {
                                newParameter.MaxValue = val;
                            }

                            if (int.TryParse(parameterElement.GetAttribute("Min"), NumberStyles.Integer, CultureInfo.InvariantCulture, out val))
                            {
                                newParameter.MinValue = val;
                            }

                            if (int.TryParse(parameterElement.GetAttribute("Default"), NumberStyles.Integer, CultureInfo.InvariantCulture, out val))
                            {
                                newParameter.DefaultValue = val;
                            }

                            newParameter.Caption = parameterElement.GetAttribute("Caption");
                            newParameter.Tooltip = parameterElement.GetAttribute("Tooltip");

                            // Only the exact string "True" sets the flag; "true" or a missing
                            // attribute gives false.
                            var pseudoreadonly = parameterElement.GetAttribute("ReadOnly");

                            (newParameter as CustomParameter).IsPseudoReadOnly = pseudoreadonly == "True";

                            result.Add(newParameter);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the Menu elements under CustomMenus/OptionApplicationMenus. Any exception inside
        /// the try block is swallowed, so a malformed section yields the menus read before the
        /// failure.
        /// </summary>
        private IEnumerable<AvailableMenuDefinition> GetOptionApplicationMenus() 
        { 
            var result = new List<AvailableMenuDefinition>();
            var doc = new XmlDocument();
            doc.LoadXml(_customXmlString);

            if (doc.DocumentElement == null)
            {
                throw new CustomMenuNodeNotInDdfException();
            }

            try
            {
                var customMenusNode = doc.DocumentElement.SelectSingleNode("descendant::CustomMenus");
                if (customMenusNode != null)
                {
                    var optionMenusNode = customMenusNode.SelectSingleNode("descendant::OptionApplicationMenus");
                    if (optionMenusNode != null)
                    {
                        var optionApplicationMenus = optionMenusNode.SelectNodes("descendant::Menu");

                        if (optionApplicationMenus != null)
                        {
                            foreach (XmlElement menu in optionApplicationMenus)
                            {
                                var menuNumber = menu.GetAttribute("Num");
                                var menuName = menu.GetAttribute("Name");
                                var type = menu.GetAttribute("Type");

                                AvailableMenuDefinition definition = new AvailableMenuDefinition { MenuName = menuName };

                                // A non-numeric Num leaves MenuNumber at 0, and an unparsable Type
                                // leaves the enum's default value, because TryParse assigns the
                                // default on failure.
                                int.TryParse(menuNumber, out definition.MenuNumber);
                                Enum.TryParse(type, out definition.Type);
                                result.Add(definition);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Reads Menu elements from the AvailableMenus node, or from ExtendedMenus when
        /// AvailableMenus is absent, and assigns each one a type. It throws if the XML has no root
        /// element and swallows exceptions raised during the scan.
        /// </summary>
        private List<AvailableMenuDefinition> GetAvailableMenus()
        {
            var result = new List<AvailableMenuDefinition>();

            var doc = new XmlDocument();
            doc.LoadXml(_customXmlString);

            if (doc.DocumentElement == null)
            {
                throw new CustomMenuNodeNotInDdfException();
            }

            try
            {
                var customMenusNode = doc.DocumentElement.SelectSingleNode("descendant::CustomMenus");
                if (customMenusNode != null)
                {
                    // v4 or greater
                    // Attempt to read the v3 style menu first. If that we found then the menu dictates the number but not type, 
                    // so we need to build this before adding the AvailableMenuDefinition
                    var xmlNode = customMenusNode.SelectSingleNode("descendant::AvailableMenus") ?? customMenusNode.SelectSingleNode("descendant::ExtendedMenus");
                    if (xmlNode != null)
                    {
                        var availableMenus = xmlNode.SelectNodes("descendant::Menu");

                        if (availableMenus != null)
                        {
                            foreach (XmlElement menu in availableMenus)
                            {
                                var menuNumber = menu.GetAttribute("Num");
                                // The fallback name joins "M" to the raw Num text, so Num="52"
                                // becomes "M52" unless a Name attribute overrides it.
                                var menuName = $"M{menuNumber}";
                                if (menu.HasAttribute("Name"))
                                {
                                    menuName = menu.GetAttribute("Name");
                                }

                                AvailableMenuDefinition definition = new AvailableMenuDefinition { MenuName = menuName };

                                int.TryParse(menuNumber, out definition.MenuNumber);
                                if (menu.HasAttribute("Type"))
                                {
                                    // A Type attribute that is present but not a valid
                                    // CustomMenuType falls back to Customisable.
                                    if(!Enum.TryParse<CustomMenuType>(menu.GetAttribute("Type"), out definition.Type))
                                    {
                                        definition.Type = CustomMenuType.Customisable;
                                    }
                                }
                                else
                                {
                                    // With no Type attribute, the type comes from the number:
                                    // 18–20 give Adaptation, 21–30 give Customisable and 50–59
                                    // give Extended. Any other number keeps the enum's default
                                    // value.
                                    switch (definition.MenuNumber)
                                    {
                                        case 18:
                                        case 19:
                                        case 20:
                                            definition.Type = CustomMenuType.Adaptation;
                                            break;
                                        case 21:
                                        case 22:
                                        case 23:
                                        case 24:
                                        case 25:
                                        case 26:
                                        case 27:
                                        case 28:
                                        case 29:
                                        case 30:
                                            definition.Type = CustomMenuType.Customisable;
                                            break;
                                        default:
                                            if (definition.MenuNumber >= 50 && definition.MenuNumber <= 59)
                                            {
                                                definition.Type = CustomMenuType.Extended;
                                            }
                                            break;
                                    }
                                }

                                result.Add(definition);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // We need to add M25 for any headers which have specified a MinimumMenuNumberForExtendedParameters, but where there are no available extended menus
            // This avoids the situation where there are available Extended menus from v3 but a v4 upwards fails because they are not defined in the Attachment.
            if (result.Any(e => e.Type == CustomMenuType.Extended))
            {
                // Extended menus with no Customisable menu get M25 inserted first; for example,
                // menus 51 and 52 become 25, 51, 52.
                if (result.All(e => e.Type != CustomMenuType.Customisable))
                {
                    result.Insert(0, new AvailableMenuDefinition { MenuName = "M", MenuNumber = 25, Type = CustomMenuType.Customisable });
                }
            }

            // An empty result, whether from a missing node or an early exception, becomes a single
            // Customisable M25.
            if ( !result.Any())
            {
                result.Insert(0, new AvailableMenuDefinition { MenuName = "M", MenuNumber = 25, Type = CustomMenuType.Customisable });
            }

            return result;
        }

        /// <summary>
        /// Because this is a value type, GetMenuDefinition and foreach hand out copies. Calling the
        /// setters on a copy does not change the cached list.
        /// </summary>
        public struct AvailableMenuDefinition
        {
            public int      MenuNumber;
            public string   MenuName;
            public CustomMenuType Type;

            public void  SetMenuNumber(int menunumber)
            {
                MenuNumber = menunumber;
            }

            public void SetMenuName(string menuname)
            {
                MenuName = menuname;
            }

            /// <summary>
            /// Only the number is shown, so a definition for menu 25 displays as "25" whatever its
            /// name.
            /// </summary>
            public override string ToString() => MenuNumber.ToString(CultureInfo.InvariantCulture);
        }
    }
}
