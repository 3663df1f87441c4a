/*
 * Supplies attribute names read from the SupportedAttributes section of device custom data.
 * Outside compilation, ProvidedAttributes returns the union over all FenveZa devices, built lazily
 * and dropped whenever a device is installed or removed. Between the BeforeCompile and
 * AfterCompile events it returns only the attributes of the CT device above the application being
 * compiled. If no primary project or no such device is found, it returns an empty list during that
 * window. The language model and device repository events drive all of this state, so correct
 * results depend on them being raised in order.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Xml;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Attributes
{
    /// <summary>
    /// Provides device dependent attributes.
    /// Attributes are read from the device xml files.
    /// </summary>
    [TypeGuid("{2EFD5855-40FA-4FB6-A88D-E46B34C3E49A}")]
    internal class SupportedAttributeManager : IAttributeProvider
    {
        /// <summary>
        /// Non-null only between BeforeCompile and AfterCompile; while set, it replaces the
        /// all-device view even when empty.
        /// </summary>
        private List<IAttribute> _deviceAtrributes;

        /// <summary>
        /// Holds the deferred sequence itself, not a copied list, so each enumeration reads the
        /// device data again.
        /// </summary>
        private IEnumerable<IAttribute> _allAttributes;

        internal IEnumerable<IAttribute> AllSupportedAttributes
        {
            get { return _allAttributes ?? (_allAttributes = this.FindAllAttributes()); }
        }

        private ICTDeviceInterpreter _interpreter = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();

        public SupportedAttributeManager()
        {
            SystemInstances.LanguageModelMgr.BeforeCompile += OnBeforeCompile;
            SystemInstances.LanguageModelMgr.AfterCompile += OnAfterCompile;
            IDeviceRepository repository = CoreHelper.GetSystemInstance<IDeviceRepository>();
            repository.DeviceInstalled += OnRepositoryChanged;
            repository.DeviceRemoved += OnRepositoryChanged;
        }

        public IEnumerable<IAttribute> ProvidedAttributes
        {
            // A non-null device list wins even when it has no entries, which hides all-device
            // attributes for a compile without a CT device.
            get { return _deviceAtrributes ?? this.AllSupportedAttributes; }
        }

        private void OnRepositoryChanged(object sender, DeviceRepositoryEventArgs e)
        {
            // Clearing the cache makes the next read of AllSupportedAttributes build the sequence
            // again and pick up the changed device set.
            _allAttributes = null;
        }

        private void OnAfterCompile(object sender, CompileEventArgs e)
        {
            _deviceAtrributes = null;
        }

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            // Assigned first so the compile sees an empty list, not the all-device set, when any
            // later check fails.
            _deviceAtrributes = new List<IAttribute>();
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                int guidCtx = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                // Walks upward from the compiled application object to the nearest enclosing
                // device object.
                var parent = ProjectHelper.FindObjectAbove<IDeviceObject>(SystemInstances.ObjectMgr.GetObjectToRead(guidCtx, e.ApplicationGuid).Object);
                if (parent != null && parent.DeviceInfo != null && _interpreter.DeviceIsCTDevice(parent))
                {
                    foreach (var a in this.GetDeviceAttributes(parent.DeviceInfo))
                    {
                        // Duplicates are detected through Attribute.Equals, that is by name, so a
                        // repeated name is kept once.
                        if (!_deviceAtrributes.Contains(a))
                        {
                            _deviceAtrributes.Add(a);
                        }
                    }
                }
            }
        }

        private IEnumerable<IAttribute> GetDeviceAttributes(IDeviceInfo info)
        {
            if (info != null)
            {
                XmlDocument d;
                XmlElement deviceData = _interpreter.GetCustomDeviceDataElement(info, out d);
                if (deviceData != null)
                {
                    // The XPath descendant axis finds the first SupportedAttributes element at any
                    // depth below the custom data element.
                    XmlElement attribList = (XmlElement)deviceData.SelectSingleNode("descendant::SupportedAttributes");
                    if (attribList != null)
                    {
                        List<IAttribute> attribs = new List<IAttribute>();

                        // GetElementsByTagName returns every Attribute element below the list,
                        // nested ones included, in document order.
                        foreach (var curNode in attribList.GetElementsByTagName("Attribute"))
                        {
                            string attribName = ((XmlElement)curNode).InnerText;

                            // Empty names are skipped, and a name repeated within one device is
                            // yielded only at its first occurrence.
                            if (!string.IsNullOrEmpty(attribName))
                            {
                                var attrib = new Attribute(attribName);
                                if (!attribs.Contains(attrib))
                                {
                                    attribs.Add(attrib);
                                    yield return attrib;
                                }
                            }
                        }
                    }
                }
            }
        }

        private IEnumerable<IAttribute> FindAllAttributes()
        {
            List<IAttribute> attribs = new List<IAttribute>();
            // Merges the device lists in first-seen order; for example, a device listing X, Y and
            // another listing Y, Z give X, Y, Z.
            foreach (var device in DeviceHelper.FenveZaDevices)
            {
                foreach (var attrib in this.GetDeviceAttributes(device.Value.DeviceInfo))
                {
                    if (!attribs.Contains(attrib))
                    {
                        attribs.Add(attrib);
                        yield return attrib;
                    }
                }
            }
        }
    }
}
