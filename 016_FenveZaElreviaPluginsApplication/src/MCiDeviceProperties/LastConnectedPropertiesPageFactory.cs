using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Objects;
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.MCiDeviceProperties
{
    [TypeGuid("{C02392F4-8E82-4084-B5F1-B3D730C11A4B}")]
    public class LastConnectedPropertiesPageFactory : IConnectorEditorFactory
    {
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            //Parameters are ignored
            return new LastConnectedPropertiesPage();
        }

        /// <summary>
        /// The page is offered only when the connector's allowed pages list it and the device has
        /// the given meta property. A score of 200 is returned on a match and -1 otherwise.
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // accepts all connectors with the LastConnectedPropertiesPage as allowed page
            IConnector12 c = connector as IConnector12;
            //Example of checking if the driver ddf file pages property includes the specified page
            if (deviceObject != null && c != null && c.AllowedPages.Contains("LastConnectedPropertiesPage")
                //This checks if this property exists in the device folder
                && deviceObject.MetaObject.GetProperty(new Guid("22478643-7D3A-42DF-BDA3-D7923AC698A1")) != null)
            {
                return 200;
            }
            return -1;
        }
    }
}
