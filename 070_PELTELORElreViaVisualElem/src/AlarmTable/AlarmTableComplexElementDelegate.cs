/*
 * Reads an alarm table's settings from the members of its visual element, falling back to fixed
 * defaults when a member is missing or holds an unexpected type. Initialize must run first,
 * because every getter reads through the stored element. The visible row count is derived from the
 * element's height and row height. Application lookups are handed on to the object manager and the
 * application configuration evaluator of APEnvironment.
 */
using System;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
	[TypeGuid("{7BCD4C55-FDB9-4143-8DC7-7E77FF1F8352}")]
	public sealed class AlarmTableComplexElementDelegate : IAlarmTableComplexElementDelegate3, IAlarmTableComplexElementDelegate2, IAlarmTableComplexElementDelegate
	{
		private const string ALL_VALUE = "__All";

		private IVisualElem _visuElem;

		/// <summary>
		/// The value counts only if it is boxed as a byte. A value boxed as an int, even 5, yields
		/// the default.
		/// </summary>
		private byte GetVisualElemMemberUSIntValue(string stMember, byte byDefaultValue)
		{
			IVisualElemMember member = _visuElem.GetVisualElemMember(stMember);
			if (member != null && member.Value is byte)
				return (byte)member.Value;
			return byDefaultValue;
		}

		/// <summary>
		/// Unlike the other readers, any non-null value is converted, so an int or a string such as
		/// "20" works. Convert.ToInt16 throws when the value does not fit in a short.
		/// </summary>
		private short GetVisualElemMemberIntValue(string stMember, short sDefaultValue)
		{
			IVisualElemMember member = _visuElem.GetVisualElemMember(stMember);
			if (member != null && member.Value != null)
				return Convert.ToInt16(member.Value);
			return sDefaultValue;
		}

		private bool GetVisualElemMemberBoolValue(string stMember, bool bDefaultValue)
		{
			IVisualElemMember member = _visuElem.GetVisualElemMember(stMember);
			if (member != null && member.Value is bool)
				return (bool)member.Value;
			return bDefaultValue;
		}

		private string GetVisualElemMemberSTRINGValue(string stMember, string stDefaultValue)
		{
			IVisualElemMember member = _visuElem.GetVisualElemMember(stMember);
			if (member != null && member.Value is string)
				return (string)member.Value;
			return stDefaultValue;
		}

		public void Initialize(IVisualElem visualElem)
		{
			_visuElem = visualElem;
		}

		public byte GetPriorityFrom()
		{
			return GetVisualElemMemberUSIntValue("AlarmConfiguration.PriorityFrom", 0);
		}

		public byte GetPriorityTo()
		{
			// The defaults 0 and 255 together span the whole byte range, so missing limits filter
			// no priority out.
			return GetVisualElemMemberUSIntValue("AlarmConfiguration.PriorityTo", 255);
		}

		public string GetAlarmGroups()
		{
			// Missing groups give null, while missing classes give the "__All" marker.
			return GetVisualElemMemberSTRINGValue("AlarmConfiguration.AlarmGroups", null);
		}

		public string GetAlarmClasses()
		{
			return GetVisualElemMemberSTRINGValue("AlarmConfiguration.AlarmClasses", ALL_VALUE);
		}

		public string GetFilterCriterion()
		{
			return GetVisualElemMemberSTRINGValue("GeneralTableConfiguration.FilterCriterion", string.Empty);
		}

		public IMetaObjectStub GetApplication(Guid gdApplication, int iProjectHandle)
		{
			return APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdApplication);
		}

		public string GetAllValue()
		{
			return ALL_VALUE;
		}

		/// <summary>
		/// For example, a height of 130 and a row height of 20 give 130 / 20 = 6.5, rounded up to 7
		/// rows. A shown column header takes one of these rows, leaving 6. A row height of zero or
		/// less yields 0 without reading the height.
		/// </summary>
		public int GetMaximumNumberOfVisibleRows()
		{
			int iRows = 0;
			short sRowHeight = GetVisualElemMemberIntValue("GeneralTableConfiguration.RowHeight", 0);
			if (sRowHeight > 0)
			{
				// The row height is converted to float so the division keeps its fraction, which
				// Math.Ceiling then rounds up.
				float fRowHeight = sRowHeight;
				iRows = (int)Math.Ceiling(GetVisualElemMemberIntValue("m_StaticPosition.iHeight", 0) / fRowHeight);
				if (GetVisualElemMemberBoolValue("GeneralTableConfiguration.ShowColumnHeader", false))
					iRows--;
			}
			return iRows;
		}

		public string GetAlarmConfigurationContainingApplication()
		{
			return APEnvironment.ApplicationConfigurationEvaluator.GetDataContainingApplication(_visuElem);
		}

		/// <summary>
		/// Unlike the overload above, this one takes the visualization's meta object and returns a
		/// stub instead of a string.
		/// </summary>
		public IMetaObjectStub GetAlarmConfigurationContainingApplication(IMetaObject moVisu)
		{
			return APEnvironment.ApplicationConfigurationEvaluator.GetDataContainingApplication(moVisu, _visuElem);
		}
	}
}
