/*
 * Adds a status-code reader to the device status page for Sercos slave connectors. The factory
 * matches only slave connectors while the hide flag is off and returns a SercosErrorControl. That
 * control's connector id and editor frame must be set before the StatusControl it builds reads
 * them.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorSercos3.Events;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.EditorPages
{
	[TypeGuid("{E59979B3-0849-4B0B-9472-83664B8851AA}")]
	public class CanOpenOnlineService : IStatusPageAdditionalControlFactory
	{
		public CanOpenOnlineService()
		{
		}

		/// <summary>
		/// Returns false for every other module type, and for slaves as well once the hide flag is
		/// set.
		/// </summary>
		public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			if (!SercosIIIAdaption.Hide_S_0_0390_StatusControl && connector.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE)
				return true;
			return false;
		}

		public IStatusPageAdditionalControl GetAddtionalControl(IDeviceObject deviceObject, IConnector connector)
		{
			return new SercosErrorControl();
		}
	}

	public class SercosErrorControl : IStatusPageAdditionalControl
	{
		IConnectorEditorFrame _ParentFrame = null;
		int _ConnectorId = 0;
		
		public int ConnectorId
		{
			get
			{
				return _ConnectorId ;
			}
			set
			{
				_ConnectorId  = value;
			}
		}

		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get
			{
				return _ParentFrame ;
			}
			set
			{
				_ParentFrame  = value;
			}
		}

		/// <summary>
		/// Each call builds a new StatusControl that keeps this object, so later changes to
		/// ConnectorId and the frame reach it.
		/// </summary>
		public UserControl GetControl()
		{
			return new StatusControl(this);
		}

	}
}
