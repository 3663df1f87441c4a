/*
 * Reads menu numbers from a device's custom XML description and returns one of them by position.
 * GetMenuNumberByIndex starts from an application GUID and finds the device above it. It then
 * rebuilds the cached number list through GetExtendedMenus and parses the entry at the given
 * position.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using FenveZa.ElreVia.Comms.Online_Services.UI.OptionApplicationCustomMenus;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.Comms.Online_Services.UI.ExtendedCustomMenus
{
    public abstract class CustomMenuExtendedBase : CustomMenuBase
    {
        /// <summary>
        /// Holds the Num attribute strings in document order; it is cleared and refilled on every
        /// lookup.
        /// </summary>
        private List<String> _extendedMenuNumbers = new List<string>();



        /// <summary>
        /// Returns 0 when the application or device is not found, the index is past the end, or the
        /// entry is not an integer. For example, with Num values "7" and "12", index 1 gives 12 and
        /// index 2 gives 0.
        /// </summary>
        public int GetMenuNumberByIndex(int index, Guid applicationGuid)
        {
            IMetaObject applicationMetaObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, applicationGuid);
            if(applicationMetaObject != null)
            {
                IDeviceObject deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(applicationMetaObject.Object);
                if(deviceObject != null)
                {
                    String customXmlString = deviceObject.DeviceInfo.Custom;

                    GetExtendedMenus(customXmlString);

                    String menuNumString = "";
                    if (_extendedMenuNumbers.Count > index)
                    {
                        menuNumString = _extendedMenuNumbers[index];
                    }

                    int menuNum = 0;
                    Int32.TryParse(menuNumString, out menuNum);
                    return menuNum;
                }
            }
            return 0;
        }

        private void GetExtendedMenus(string customXmlString)
        {
            _extendedMenuNumbers.Clear();

            if (String.IsNullOrEmpty(customXmlString))
            {
                return;
            }

            // With no resolver set, no external resources are fetched while loading.
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            // LoadXml sits outside the try, so a parse exception reaches the caller; only the node
            // lookups below are guarded.
            doc.LoadXml(customXmlString);
            if (doc.DocumentElement == null)
            {
                return;
            }

            try
            {
                // Each step takes the first match at any depth, then collects every Menu under the
                // first ExtendedMenus.
                XmlNode customMenusNode = doc.DocumentElement.SelectSingleNode("descendant::CustomMenus");
                if (customMenusNode != null)
                {
                    XmlNode extenedCustMenusNode = customMenusNode.SelectSingleNode("descendant::ExtendedMenus");
                    if (extenedCustMenusNode != null)
                    {
                        XmlNodeList extendedCustMenuNodes = extenedCustMenusNode.SelectNodes("descendant::Menu");
                        if (extendedCustMenuNodes != null)
                        {
                            foreach (XmlElement extendedCustMenuElement in extendedCustMenuNodes)
                            {
                                // A Menu without Num still adds an entry, which TryParse turns
                                // into 0.
                                String numString = extendedCustMenuElement.GetAttribute("Num");
                                _extendedMenuNumbers.Add(numString);
                            }
                        }
                    }
                }
            }
            catch (Exception)          
            {
            }   
        }
    }
}
