/*
 * Reads and writes a connector's integer-keyed host parameters, storing every value as text in
 * IParameter16 entries. The constructor keeps the connector and copies its device's object guid
 * and project handle. Every accessor fetches the connector's host parameter set again on each call
 * and throws when that set is missing. Set and Get form a pair: enums travel as their integer
 * value in invariant culture, and other types travel as ToString text that is converted back
 * through Convert.ChangeType. A real change of that text raises the modified flag.
 */
using System;
using System.Data;
using System.Globalization;


using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.OfflineCyclicData.BaseData
{
	internal abstract class BaseConnectorAccess : IBaseParameterAccess
	{
		/// <summary>
		/// Set raises this flag when a non-enum value replaces different stored text; nothing in
		/// this class clears it.
		/// </summary>
		internal bool HasBeenModifed;

		protected IConnector Connector { get; private set; }

		public Guid ObjectGuid { get; private set; }

		public int ProjectHandle { get; private set; }

		/// <summary>
		/// Recomputed from the connector on every read, so Device and MetaObject follow whatever
		/// device the connector reports at that moment.
		/// </summary>
		internal IDeviceObject Device { get { return Connector == null ? null : Connector.GetDeviceObject(); } }

		public IMetaObject MetaObject { get { return Device == null ? null : Device.MetaObject; } }

		protected BaseConnectorAccess(IConnector connector)
		{
			if (connector == null)
				throw new ArgumentNullException("connector");

			// Connector must be assigned first because Device reads it; the two lines below would
			// otherwise dereference a null device.
			Connector = connector;
			ObjectGuid = Device.MetaObject.ObjectGuid;
			ProjectHandle = Device.MetaObject.ProjectHandle;
		}

		public bool ParameterExists(int paramId)
		{
			if (Connector == null)       throw new NullReferenceException("Connector");

			IParameterSet parameterSet = Connector.HostParameterSet;

			if (parameterSet == null)
				throw new NoNullAllowedException("Connector must has parameters to define a link setup");

			return parameterSet.Contains(paramId);
		}

		public void RemoveParameter(int paramId)
		{
			if (Connector == null)
				throw new NullReferenceException("Connector");

			IParameterSet parameterSet = Connector.HostParameterSet;

			if (parameterSet == null)
				throw new NoNullAllowedException("Connector must has parameters to define a link setup");

			parameterSet.RemoveParameter(paramId);
		}

		public TProperty Get<TProperty>(int paramId)
		{
			if (Connector == null)
				throw new NullReferenceException("Connector");

			IParameterSet parameterSet = Connector.HostParameterSet;

			if (parameterSet == null)
				throw new NoNullAllowedException("Connector must has parameters to define a link setup");

			// Read back the way Set writes: an enum from its integer value, anything else converted
			// from the stored text; a missing parameter gives the default.
			if (parameterSet.GetParameter(paramId) is IParameter16 parameter)
			{
				// int.Parse throws on stored text that is not an integer, so an enum read fails
				// instead of returning the default.
				if (typeof(TProperty).IsEnum)
					return (TProperty)Enum.ToObject(typeof(TProperty), int.Parse(parameter.Value, CultureInfo.InvariantCulture));
				return StandardConvertType<TProperty>(parameter.Value);
			}
			return default(TProperty);
		}

		public bool Set<TProperty>(int paramId, TProperty value)
		{
			if (Connector == null)     throw new NullReferenceException("ConnectorProvider");
		    if (Connector == null)     throw new NullReferenceException("Connector");
						 
			IParameterSet parameterSet = Connector.HostParameterSet;

			if (parameterSet == null)
				throw new NoNullAllowedException("Connector must has parameters to define a link setup");

			// A missing parameter, or one that is not an IParameter16, makes Set return false and
			// change nothing, because Set never adds parameters. Text equality decides whether a
			// change happened: Set(id, 3) over a stored "3" leaves the value and the flag alone
			// but still returns true.
			if (parameterSet.GetParameter(paramId) is IParameter16 parameter)
			{
				if (typeof(TProperty).IsEnum)
				{
					Enum newEnum = Enum.Parse(typeof(TProperty), value.ToString()) as Enum;
					parameter.Value = Convert.ToInt32(newEnum).ToString(CultureInfo.InvariantCulture);
				}
				else if (parameter.Value != value.ToString())
				{
					parameter.Value = value.ToString();
					HasBeenModifed = true;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Converts the text using the current culture and throws when it does not parse as T; for
		/// example, "abc" requested as int fails.
		/// </summary>
		public static T StandardConvertType<T>(string value)
		{
			return (T)Convert.ChangeType(value, typeof(T));
		}
	}
}
