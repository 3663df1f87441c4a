/*
 * Adds a filter callback to navigator controls that judges axis pool connector nodes by whether
 * their drive supports PLCopen. No extra rendering callback is supplied.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.NavigatorControl;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Identifiers;
using System;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen
{
	[TypeGuid("{FE66C27E-8623-4712-8166-3FF6B1D98D7B}")]
	internal class NavigatorExtension : INavigatorControlExtension
	{
		/// <summary>
		/// Returns true for any node that is not a connector, for connectors of another interface,
		/// and for axis pools with no device above them. For an axis pool under a device, the
		/// result is the support check for whatever device FindObjectAbove finds from that device's
		/// meta object, or for null when it finds none.
		/// </summary>
		private bool FilterNode(INavigatorControl control, IMetaObjectStub metaObject, object data)
		{
			// We only want to filter axis pool nodes.
			bool preventInsert = true;
			if (typeof(IConnector).IsAssignableFrom(metaObject.ObjectType))
			{
				// Get the connector object, we need to get its interface.
				var connectorObject = ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid).Object as IConnector;

				if (connectorObject.Interface == ConnectorIdentifiers.PLCopen_AxisPool)
				{
                    // Get the device
                    IDeviceObject deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(metaObject.ObjectGuid);
                    if (deviceObject != null)
                    {
                        preventInsert = HelperMethods.FastDriveSupportsPLCopen(
                            ProjectHelper.FindObjectAbove<IDeviceObject>(deviceObject.MetaObject)?.DeviceIdentification);
					}
				}
			}
			return preventInsert;
		}

		public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
		{
			return FilterNode;
		}

		public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
		{
			return null;
		}
	}
}
