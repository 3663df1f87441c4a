/*
 * Wraps one CAN startup object (index, subindex, data type and value text) and turns its value
 * text into a typed IStartupParameterValue through DataTypeHelper. It can be built from plain
 * values, from a std: parameter with an explicit index and subindex, or from a CT startup CAN
 * object parameter whose sub-elements carry data type, index, subindex and value. Each constructor
 * sets DataType and ValueString before calling DataTypeHelper.GetValue(this), which reads them
 * back, so that order must hold. Value raises PropertyChanged when it changes.
 */
using _3S.ElreVia.DeviceObject;
using FenveZa.BririNia.DataTypes;
using FenveZa.ElreVia.Plugins.Common.Annotations;
using FenveZa.OfflineCyclicData.StartupParameters;
using System;
using System.ComponentModel;
using System.Globalization;

namespace FenveZa.BririNia.StartUpParameters.Parameters
{
	public class CanStartupParameter : ICanStartupParameter
	{
		private IStartupParameterValue _value;

		public IParameter18 BaseParameter { get; private set; }
		/// <summary>
		/// -1 when there is no base parameter, as with the plain-value constructor, or it is not an
		/// IParameter.
		/// </summary>
		public long Id => (BaseParameter as IParameter)?.Id ?? -1;
		public ParameterType ParameterType => ParameterType.EcmpCanObject;
		public string Title { get; set; }
		public string DataType { get; set; }
		public int Order { get; set; }
		public IStartupParameterValue Value
		{
			get
			{
				return _value;
			}
			set
			{
				// Skipping equal values keeps PropertyChanged from firing when nothing changed.
				if (object.Equals(value, _value)) return;
				_value = value;
				OnPropertyChanged(nameof(Value));
			}
		}
		public int Index { get; set; }
		public System.UInt16 SubIndex { get; set; }

		public string ValueString { get; private set; }
		public string HexToDecimalValueString { get; private set; }

		public CanStartupParameter(int order, string title, int index, UInt16 subindex, string datatype, string value)
		{
			Title = title;
			Order = order;
			Index = index;
			SubIndex = subindex;
			DataType = datatype;
			ValueString = value;
			Value = DataTypeHelper.GetValue(this);
		}

		public CanStartupParameter(int order, int index, UInt16 subindex, IParameter18 par)
		{
			if (par == null)
			{
				throw new ArgumentNullException(nameof(par));
			}

			// Only types starting with std:, in any letter case, are accepted, for example
			// std:WORD; anything else throws.
			if (!par.ParamType.ToLowerInvariant().StartsWith("std:")) 
				throw new InvalidOperationException("The constructor is for 3S standard (std:) IParameters only");

			BaseParameter = par;
			Title = BaseParameter.VisibleName;
			Order = order;
			Index = index;
			SubIndex = subindex;
			DataType = BaseParameter.ParamType;
			ValueString = BaseParameter.Value;
			Value = DataTypeHelper.GetValue(this);
		}

		public CanStartupParameter(int order, IParameter18 par)
		{
			if (par == null)
			{
				throw new ArgumentNullException(nameof(par));
			}

			if (!par.ParamType.ToLowerInvariant().StartsWith("localtypes:ctstartupcanobject"))
				throw new InvalidOperationException("The constructor is for CT Startup CAN Objects only");

			BaseParameter = par;
			Title = BaseParameter.VisibleName;
			Order = order;
			DataType = BaseParameter.SubElements["DataType"].Value;

			bool isHex;
			// The returned text is parsed as hex when isHex is set, so 2021 read as hex becomes
			// 8225.
			var indexStr = DataTypeHelper.GetValueString(BaseParameter.SubElements["Index"].Value, out isHex);
			Index = int.Parse(indexStr, isHex ? NumberStyles.HexNumber : NumberStyles.Integer);
			var subIndexStr = DataTypeHelper.GetValueString(BaseParameter.SubElements["SubIndex"].Value, out isHex);
			// A subindex starting with $(order) takes the order as two hex digits: order 12 gives
			// 0C, which parses back to 12.
			if (subIndexStr.ToLowerInvariant().StartsWith("$(order)"))
			{
				subIndexStr = Order.ToString("X2");
				isHex = true;
			}
			SubIndex = UInt16.Parse(subIndexStr, isHex ? NumberStyles.HexNumber : NumberStyles.Integer);
			ValueString = BaseParameter.SubElements["Value"].Value;
			Value = DataTypeHelper.GetValue(this);
			// Only this constructor fills HexToDecimalValueString; the other two leave it null.
			HexToDecimalValueString = GetDecimalValueString();
		}

		/// <summary>
		/// Converts hex value text to decimal for the data type: std:USINT with 16#FF drops the
		/// three-character prefix and yields 255, std:SINT with 0xFF yields -1. Text that already
		/// parses as a decimal long, an unlisted type or unparsable hex all give an empty string.
		/// </summary>
		private string GetDecimalValueString()
		{
			long val;
			if (!long.TryParse(ValueString, out val))
			{
				var std = DataType.Replace("std:", string.Empty);
				var indicatorStr = ValueString.StartsWith("0x") ? 2
					: ValueString.StartsWith("16#") ? 3
					: 0;

				var hexvalueStr = ValueString.Substring(indicatorStr, ValueString.Length - indicatorStr);

				switch (std)
				{
					case "USINT":
						byte usintVal;
						if (byte.TryParse(hexvalueStr, NumberStyles.HexNumber,
							CultureInfo.CurrentUICulture, out usintVal))
						{
							return usintVal.ToString();
						}
						break;
					case "SINT":
						sbyte sintVal;
						if (sbyte.TryParse(hexvalueStr, NumberStyles.HexNumber,
							CultureInfo.CurrentUICulture, out sintVal))
						{
							return sintVal.ToString();
						}
						break;
					case "UINT":
						ushort uintVal;
						if (ushort.TryParse(hexvalueStr, NumberStyles.HexNumber,
							CultureInfo.CurrentUICulture, out uintVal))
						{
							return uintVal.ToString();
						}
						break;
					case "INT":
						short intVal;
						if (short.TryParse(hexvalueStr, NumberStyles.HexNumber,
							CultureInfo.CurrentUICulture, out intVal))
						{
							return intVal.ToString();
						}
						break;
					case "UDINT":
						uint udintVal;
						if (uint.TryParse(hexvalueStr, NumberStyles.HexNumber,
							CultureInfo.CurrentUICulture, out udintVal))
						{
							return udintVal.ToString();
						}
						break;

					case "DINT":
						int dintVal;
						if (int.TryParse(hexvalueStr, NumberStyles.HexNumber,
							CultureInfo.CurrentUICulture, out dintVal))
						{
							return dintVal.ToString();
						}
						break;
					default:
						return string.Empty;
				}
			}
			return string.Empty;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
