/*
 * Describes one typed gateway parameter: its id, name, description, a default, and a validator
 * that both checks and converts a raw value to TParam. Reads look the id up in a parameter set and
 * pass the stored value through the validator, falling back to the default when the id is absent.
 * Writes run the validator before storing. The constructor rejects null arguments and maps TParam
 * to a parameter type, accepting only string and long.
 */
using System;
using System.Linq;
using _3S.ElreVia.Core.Online;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
	class ParamDesc<TParam> : IGatewayParamDescription2
	{
		public long Id { get; }
		public string Name { get; }
		public string Description { get; }
		public ParamType ParamType { get; }
		internal TParam Default { get; }
		object IGatewayParamDescription.Default { get { return Default; } }
		/// <summary>
		/// Runs on every read and write, so a stored value that fails validation throws from
		/// GetValue rather than yielding the default.
		/// </summary>
		internal readonly Func<object, TParam> Validator;

		public ParamDesc(long id, string name, string description, TParam defaultValue, Func<object, TParam> validator)
		{
			if (name == null)
				throw new ArgumentNullException(nameof(name));
			if (description == null)
				throw new ArgumentNullException(nameof(description));
			if (defaultValue == null)
				throw new ArgumentNullException(nameof(defaultValue));
			if (validator == null)
				throw new ArgumentNullException(nameof(validator));
			Id = id;
			Name = name;
			Description = description;
			Default = defaultValue;
			Validator = validator;

			// For example, ParamDesc<int> throws here, after all the properties have already been
			// assigned.
			if (typeof(TParam) == typeof(string))
				ParamType = ParamType.PARAMETER_TYPE_STRING;
			else if (typeof(TParam) == typeof(long))
				ParamType = ParamType.PARAMETER_TYPE_INTEGER;
			else
				throw new InvalidOperationException("Parameter type mapping for " + typeof(TParam).Name + " not implemented yet!");
		}

		/// <summary>
		/// Discards the converted value; only an exception from the validator signals a bad value.
		/// </summary>
		public void Validate(object value) { Validator(value); }

		public bool ReadOnly { get; set; }
		
		internal TParam this[IGateway gateway] { get { return GetValue(gateway); } }

		internal TParam GetValue(IGatewayParams param)
		{
			// Only a missing id falls back to Default; a present but invalid value throws.
			if (param.Ids.Contains(Id))
			{
				var value = param[Id];
				return Validator(value);
			}
			else
				return Default;
		}

		internal TParam GetValue(IGateway gateway)
		{
			return GetValue(gateway.DriverParameters);
		}

		internal void Set(IGatewayParams gwParams, TParam value)
		{
			var checkedValue = Validator(value);
			gwParams[Id] = checkedValue;
		}
	}
}
