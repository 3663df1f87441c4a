/*
 * Plugs the Sercos III editors into the device editor. GetMatch claims master connectors in the
 * parent role, and slave, module and safety-module connectors in the child role, scoring them 100;
 * Create then builds the editor that fits the module type.
 */
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using System.Xml.XPath;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [TypeGuid("{DE8CD0FE-2CEE-4a2e-A5B4-D58ACEEA9869}")]
    public class Sercos3EditorFactory : IConnectorEditorFactory
    {
        /// <summary>
        /// Picks the editor by module type, using the module editor for safety modules too;
        /// returns null for any other type.
        /// </summary>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // Create looks only at the module type, not the connector role. The role is checked in
            // GetMatch.
            int nModuleType = connector.ModuleType;
            if (nModuleType == Sercos3Constants.SERCOSSLAVE_TYPE)
            {
                return new Sercos3SlaveEditorBase();
            }
            else if (nModuleType == Sercos3Constants.SERCOSMASTER_TYPE)
            {
                return new Sercos3MasterEditorBase();
            }
            else if (nModuleType == Sercos3Constants.SERCOSMODUL_TYPE || nModuleType == Sercos3Constants.SERCOSMODULSAFETY_TYPE)
            {
                return new Sercos3ModulEditorBase();
            }
            return null;
        }

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            int nModuleType = connector.ModuleType;
            // Returns 100 for a supported type and role pair, and -1 for any other pair.
            if ((nModuleType == Sercos3Constants.SERCOSMASTER_TYPE && connector.ConnectorRole == ConnectorRole.Parent)
            || (nModuleType == Sercos3Constants.SERCOSSLAVE_TYPE && connector.ConnectorRole == ConnectorRole.Child)
            || ((nModuleType == Sercos3Constants.SERCOSMODUL_TYPE || nModuleType == Sercos3Constants.SERCOSMODULSAFETY_TYPE) && connector.ConnectorRole == ConnectorRole.Child))
            {
                return 100;
            }
            return -1;
        }
    }
}
