/*
 * Device-update handler for connectors of the Sercos slave type. MergeParameter returns false for
 * the slave address, topological address, device number, optional flag and cycle factor, and true
 * for all other parameters. EndUpdateParameters recounts the user parameters of phases 2, 3 and 4
 * when the device object is to be modified.
 */
using System;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [TypeGuid("{D07F4F66-F509-4b10-8BF4-54B100E03865}")]
    public class UpdateParameterFactory : IUpdateDeviceParametersFactory
    {
		#region IUpdateDeviceParameterFactory Members

        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			if (connector.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE)
				return true;
			return false;
		}

        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
        }


        /// <summary>
        /// Probes ids iStartID+1, +3, +5 and so on, and stops at the first one missing. Example:
        /// with S+1 and S+3 present and S+5 absent, the count is 2, even if S+7 exists. The count
        /// is written as text into parameter iStartID when that parameter exists.
        /// </summary>
        internal void CountUserParameter(IConnector con, int iStartID)
        {
            int iUserParameterIndex = 0;
            int iUserParameterID = iStartID + 1 + iUserParameterIndex * 2;
            while (con.HostParameterSet.Contains(iUserParameterID))
            {
                iUserParameterIndex++;
                iUserParameterID = iStartID + 1 + iUserParameterIndex * 2;
            }
            if (con.HostParameterSet.Contains(iStartID))
                con.HostParameterSet.GetParameter(iStartID).Value = iUserParameterIndex.ToString();
        }

        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            if (deviceObject.MetaObject != null && deviceObject.MetaObject.IsToModify)
            {
                CountUserParameter(connector, Sercos3Constants.NUMBERPARAMSPHASE2);
                CountUserParameter(connector, Sercos3Constants.NUMBERPARAMSPHASE3);
                CountUserParameter(connector, Sercos3Constants.NUMBERPARAMSPHASE4);
            }
        }

		public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
		{
			if (oldparam.Id == Sercos3Constants.SERCOS_SLAVESERCOSADDRESS ||
				oldparam.Id == Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS ||
				oldparam.Id == Sercos3Constants.SERCOS_SLAVEDEVICENUMBER ||
				oldparam.Id == Sercos3Constants.SERCOS_SLAVEOPTIONAL||
                oldparam.Id == Sercos3Constants.SERCOS_SLAVECYCLEFACTOR)
				return false;

			return true;
		}

        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            return true;
        }

		#endregion
	}
}
