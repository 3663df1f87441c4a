using System;
using System.Linq;
using System.Xml;
using System.Windows.Input;
using System.Windows.Forms;
using System.IO;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.DriveServiceProxy
{
    /// <summary>
    /// Manages Drive service proxies.
    /// </summary>
    class DriveProxyManager
    {
        //The DDF may be missing the entry for the drive service proxy identifier
        //This happens commonly for the GT8-Advanced (1060), which inhits unchanged
        //from the GT8 standard drive. (1013)
        private const string ProxyIdentifierForMissingAttrib = "GT8USER_Default";

        /// <summary>
        /// Returns null if building the info fails. A DDF read error does not fail the call: it
        /// only leaves the identifier empty.
        /// </summary>
        internal DriveProxyInfo GetProxyInfo(IDeviceObject device)
        {          
            DriveProxyInfo info;

            try
            {
                var identifier = String.Empty;
                try
                {
                    identifier = GetProxyIdentifierFromDDF(device);
                }
                catch (Exception)
                {
                    // if there is a problem reading the DDF return no network identifier
                };

                // if the drive is a 1060, and no identifier was found, we'll use a local backup
                if (String.IsNullOrEmpty(identifier) && device.DeviceIdentification.Id == "1060 0000")
                {
                    info = new DriveProxyInfo(ProxyIdentifierForMissingAttrib);
                }
                else
                {
                    info = new DriveProxyInfo(identifier);
                }
            } catch (Exception ex)
            {
                return null;
            }

            return info;
        }

        #region Private method

        /// <summary>
        /// Every failure, including a non-drive device or missing XML elements, is rethrown as an
        /// XmlException with the device name added.
        /// </summary>
        private string GetProxyIdentifierFromDDF(IDeviceObject deviceObject)
        {
            if (deviceObject == null) throw new ArgumentNullException("deviceObject");

            if (!CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().DeviceIsCTDevice(deviceObject))
            {
                throw new InvalidOperationException(
                    "Can't retrieve the user program ID for a non-FenveZa device");
            }

            XmlDocument doc;

            try
            {
                if (String.IsNullOrEmpty(deviceObject.DeviceInfo.Custom))
                {
                    throw new XmlException("Invalid device description");
                }

                //get the device custom XML
                XmlElement elm = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCustomDeviceDataElement(deviceObject, out doc);

                //drill down to the ProgramImageInfo element
                XmlElement imgInfoElm = (XmlElement)elm.SelectSingleNode("descendant::" + "ProgramImageInfo");
                if (imgInfoElm == null)
                {
                    throw new XmlException("Setting missing from device description");
                }

                //get the proxy image element
                XmlElement proxyElm = (XmlElement)imgInfoElm.SelectSingleNode("descendant::" + "ProxyImageIdentifier");
                if (proxyElm == null)
                {
                    throw new XmlException("Setting missing from device description");
                }

                return proxyElm.InnerText;
            }
            catch (Exception ex)
            {
                throw new XmlException(string.Format(System.Globalization.CultureInfo.CurrentCulture,"Error reading user program image value for device {0} - {1}", deviceObject.DeviceInfo.Name, ex.Message));
            }
        }
        #endregion
    }
    
        internal class DriveProxyInfo
    {
        #region Public member variables and properties

        /// <summary>
        /// Gets the proxy identifier.
        /// </summary>
        internal string Identifier { get; private set; }

        /// <summary>
        /// Gets the proxy resource data.
        /// </summary>
        internal byte[] ProxyData
        {
            // The first successful result is cached in _rawProxyImage, so the Ctrl-key prompt and
            // the file dialog appear at most once per instance.
            get
            {
                //exit if no proxy identifier has been provided
                if (string.IsNullOrEmpty(Identifier))
                    throw new ApplicationException("No identifier has been provided in the DDF for the Proxy image to use.");

                if(_rawProxyImage != null)
                {
                    return _rawProxyImage;
                }

                try
                {
                    // Custom images are offered only in canary mode. NewProxyRequired and
                    // GetProxyImagePath throw outside it.
                    _isDebugOrCanary = APEnvironment.InCanaryMode;      // cache this value so that we don't keep asking

                    //Load the custom proxy image if the file exists
                    if (_isDebugOrCanary && NewProxyRequired())
                    {
                        var proxyPath = GetProxyImagePath();
                        // If the file dialog is cancelled, the path is empty and the code falls
                        // through to the embedded resource.
                        if (!string.IsNullOrEmpty(proxyPath))
                        {
                            using (var reader = new FileStream(proxyPath, FileMode.Open))
                            {
                                var buff = new byte[reader.Length];
                                reader.Read(buff, 0, (int)reader.Length);
                                _rawProxyImage = buff;
                                return _rawProxyImage;
                            }
                        }
                    }

                    // The identifier is used as the resource name. If no resource has that name,
                    // null is stored, so a later call looks it up again.
                    var resoValReg = Resources.ResourceManager.GetObject(Identifier);
                    _rawProxyImage = (resoValReg != null) ? (byte[])resoValReg : null;
                }
                catch(Exception)
                {
                    return null; 
                }
                return _rawProxyImage;
            }
        }

        #endregion

        #region Private member variables and properties

        /// <summary>
        /// Raw proxy image
        /// </summary>
        private byte[] _rawProxyImage;
        private bool _isDebugOrCanary;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveProxyInfo" /> class.
        /// </summary>
        internal DriveProxyInfo(string identifier)
        {
            Identifier = identifier;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Let the user know that they are loading a custom user program
        /// </summary>
        private bool NewProxyRequired()
        {
            if (!_isDebugOrCanary)
            {
                throw new NotSupportedException(Resources.CustomProxySelectionError);
            }

            // The prompt appears only while left Ctrl is held at the moment the data is read.
            return Keyboard.IsKeyDown(Key.LeftCtrl) && MessageBox.Show("Use custom proxy image?", "DUP Proxy",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Lets the user use a custom proxy image.
        /// </summary>
        /// <returns>A proxy image.</returns>
        private string GetProxyImagePath()
        {
            if (!_isDebugOrCanary)
            {
                throw new NotSupportedException(Resources.CustomProxySelectionError);
            }

            var fileDialog = new OpenFileDialog();
            return fileDialog.ShowDialog() == DialogResult.Cancel ? string.Empty : fileDialog.FileName;
        }
        #endregion
    }
}
