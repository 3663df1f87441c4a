/*
 * Device-update handler for connectors of the Sercos module type that carries IO variable mappings
 * across a parameter update. StartUpdateParameters enables the check only for a child module whose
 * stored object keeps the same device type and id, and clears the saved mappings. During the
 * MergeParameter calls, IO parameters whose identifier tree changed have their old mappings saved
 * under a path key. EndUpdateParameters then restores them onto the new elements found under the
 * same path. The calls must come in that order, because all three share
 * bCheckForChangedIdentifiers and _dictIoMapping.
 */
using System;
using System.Collections.Generic;


using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [TypeGuid("{2140EF8F-F963-47BA-8757-2D557B20207F}")]	
	public class UpdateModuleFactory : IUpdateDeviceParametersFactory
	{
        /// <summary>
        /// Set in StartUpdateParameters and read by MergeParameter and EndUpdateParameters; it
        /// gates both saving and restoring of mappings.
        /// </summary>
        public bool bCheckForChangedIdentifiers;
        
		/// <summary>
		/// Mappings saved during MergeParameter, each element's keyed by a path of identifier and
		/// sub-element positions, and consumed in EndUpdateParameters.
		/// </summary>
		private LDictionary<string, List<IVariableMapping>> _dictIoMapping = new LDictionary<string, List<IVariableMapping>>();

		#region IUpdateDeviceParameterFactory Members

		public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			if (connector.ModuleType == Sercos3Constants.SERCOSMODUL_TYPE)
				return true;
			return false;
		}

        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            bCheckForChangedIdentifiers = false;

            if (connector.ModuleType == Sercos3Constants.SERCOSMODUL_TYPE && connector.ConnectorRole == ConnectorRole.Child)
            {
                try
                {
                    // The object is read again by its guid and compared by type and id, so only an
                    // update that keeps the same device type and id enables the check. Any
                    // exception leaves the flag false.
                    IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
                    if (metaObject != null && metaObject.Object is IDeviceObject)
                    {
                        IDeviceObject devobject = (metaObject.Object as IDeviceObject);
                        if (deviceObject.DeviceIdentification.Type == devobject.DeviceIdentification.Type &&
                            deviceObject.DeviceIdentification.Id == devobject.DeviceIdentification.Id)
                        {
                            bCheckForChangedIdentifiers = true;
                            // Clearing here keeps mappings saved during an earlier update from
                            // being applied to this one.
                            _dictIoMapping.Clear();
                        }
                    }
                }
                catch { }
            }
        }

        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ModuleType == Sercos3Constants.SERCOSMODUL_TYPE && connector.ConnectorRole == ConnectorRole.Child)
            {
                if (deviceObject.MetaObject != null && deviceObject.MetaObject.IsToModify && bCheckForChangedIdentifiers)
                {
                    foreach (IParameter param in connector.HostParameterSet)
                    {
						// The root key "Identifier_" matches the key built in MergeParameter from
						// the new parameter's identifier.
						if (param.ChannelType != ChannelType.None)
							RestoreIOMappingRecursiv(param.Identifier + "_", param);
                    }

                }
            }
        }

        /// <summary>
        /// Keys are built the same way as in SaveIOMappingRecursiv, e.g. the second child of the
        /// first child of parameter X is "X_0_1_". An element therefore gets back the mappings of
        /// the old element at the same position.
        /// </summary>
        internal void RestoreIOMappingRecursiv(string stIdentifier, IDataElement newElement)
        {
            for (int ipos = 0; ipos < newElement.SubElements.Count; ipos++)
            {
                RestoreIOMappingRecursiv(stIdentifier + ipos + "_", newElement.SubElements[ipos]);
            }

            // Each entry is removed once applied, so its mappings are restored to only one element.
            if (_dictIoMapping.TryGetValue(stIdentifier, out List<IVariableMapping> variableMappings))
            {
                foreach (IVariableMapping variableMapping in variableMappings)
                    newElement.IoMapping.VariableMappings.AddMapping(variableMapping.Variable, variableMapping.CreateVariable);
                _dictIoMapping.Remove(stIdentifier);
            }
        }

        internal void SaveIOMappingRecursiv(string stIdentifier, IDataElement oldElement)
        {
            for (int ipos = 0; ipos < oldElement.SubElements.Count; ipos++)
            {
                SaveIOMappingRecursiv(stIdentifier + ipos + "_", oldElement.SubElements[ipos]);
            }
            if (oldElement.IoMapping.VariableMappings.Count > 0)
            {
                List<IVariableMapping> variableMappings = new List<IVariableMapping>();
                foreach(IVariableMapping variableMapping in oldElement.IoMapping.VariableMappings)
                {
                    // An element may hold more than one mapping: all of them are kept under its key.
                    variableMappings.Add(variableMapping);
                }
                _dictIoMapping.Add(stIdentifier, variableMappings);
            }
        }

        /// <summary>
        /// Returns true when, with equal shape, any element's Identifier differs. A differing child
        /// count at a level makes that level return false without comparing identifiers, so a
        /// structural change alone never triggers saving.
        /// </summary>
        internal bool CheckIOMappingRecursiv(IDataElement oldElement, IDataElement newElement)
        {
            if (oldElement.SubElements.Count == newElement.SubElements.Count)
            {
                for (int ipos = 0; ipos < oldElement.SubElements.Count; ipos++)
                {
                    if (CheckIOMappingRecursiv(oldElement.SubElements[ipos], newElement.SubElements[ipos]))
                        return true;
                }
                if(oldElement.Identifier != newElement.Identifier)
                    return true;
            }
            return false;
        }

		public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
		{
            if (bCheckForChangedIdentifiers)
            {
                // With the check on, the function-group start id and the input and output start
                // addresses return false instead of being merged.
                if (oldparam.Id == Sercos3Constants.FUNCTIONGROUPSTARTID ||
                    oldparam.Id == Sercos3Constants.INPUTSTARTADDRESS ||
                    oldparam.Id == Sercos3Constants.OUTPUTSTARTADDRESS)
                    return false;
            }


			// check iomapping variables!!!
			if (newparam.ChannelType != ChannelType.None)
			{
				if (bCheckForChangedIdentifiers)
				{
					if (CheckIOMappingRecursiv(oldparam, newparam))
					{
						// The old element's mappings are keyed under the new parameter's
						// identifier, so EndUpdateParameters finds them even though the
						// identifiers differ.
						SaveIOMappingRecursiv(newparam.Identifier + "_", oldparam);
					}
				}
			}

			return true;
		}
		
		public bool AddParameter(IParameterSet paramset, IParameter newparam)
		{
			// New parameters are always accepted.
			return true;
		}

		#endregion
	}
}
