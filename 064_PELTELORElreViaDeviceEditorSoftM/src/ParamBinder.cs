/*
 * Binds device parameters to WinForms controls using four delegates per parameter: parameter
 * string to value, value to controls, controls to value, and value back to string. readParamValue
 * fills the controls from an IParameterSet, and writeParamValue stores their value back. PVH
 * supplies these delegates for text boxes, radio button groups, check boxes and combo boxes, plus
 * Binder factory overloads that wire them together. Text is passed through unchanged, while
 * integer and boolean values go through IEC converters that PVH holds statically.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	#region ParamBinder
	/// <summary>
	/// binds a device parameter to one or more controls
	/// </summary>
	internal class ParamBinder<C, T> : IParamBinder where C : Control
	{
		public delegate void applyValueT(T val, IList<C> controls);
		public delegate T extractValueT(IList<C> controls);
		public delegate T fromStringT(string stParamVal);
		public delegate string toStringT(T val);

		long m_lParamId;								// id of the bound parameter
		IList<C> m_controls;							// controls showing the value
		/// <summary>
		/// These extra controls are only hidden when the parameter is missing; their Enabled state
		/// is never changed.
		/// </summary>
		IEnumerable<Control> m_addControls;				// further controls hidden with the value
		fromStringT m_fromString;						// parameter string -> value
		applyValueT m_applyPV;							// value -> controls
		extractValueT m_extractPV;						// controls -> value
		toStringT m_toString;							// value -> parameter string

		public ParamBinder(long lParamId, IList<C> controls, IEnumerable<Control> additionalControls, fromStringT fromString, applyValueT applyPV, extractValueT extractPV, toStringT toString)
		{
			m_lParamId = lParamId;
			m_controls = controls;
			m_addControls = additionalControls;
			m_fromString = fromString;
			m_applyPV = applyPV;
			m_extractPV = extractPV;
			m_toString = toString;
		}

		/// <summary>
		/// Wraps the single control in a one-element array, so the helpers that read controls[0]
		/// see it.
		/// </summary>
		public ParamBinder(long lParamId, C control, IEnumerable<Control> additionalControls, fromStringT fromString, applyValueT applyPV, extractValueT extractPV, toStringT toString)
			: this(lParamId, new C[] { control }, additionalControls, fromString, applyPV, extractPV, toString)
		{
		}

		/// <summary>
		/// show the parameter's value in the controls, hide them if the parameter does not exist
		/// </summary>
		public void readParamValue(IParameterSet parSet)
		{
			IParameter param = parSet.GetParameter(m_lParamId);
			if (param == null)
			{
				// When the parameter set lacks this id, both the bound and the additional controls
				// are hidden, and no value is converted or applied.
				foreach (Control ctrl in Fun.Join<Control>(new IEnumerable<Control>[] { m_controls, m_addControls }))
					ctrl.Visible = false;
			}
			else
			{
				// Reads the raw string through IDataElement, converts it with m_fromString, then
				// hands the typed value to m_applyPV.
				T val = m_fromString(((IDataElement)param).Value);
				m_applyPV(val, m_controls);
				// Controls stay enabled only when the access right includes the Write flag;
				// otherwise they show the value read-only.
				AccessRight access = param.GetAccessRight(false);
				foreach (C ctrl in m_controls)
					ctrl.Enabled = access.HasFlag(AccessRight.Write);
			}
		}

		/// <summary>
		/// write the controls' value to the parameter, if it is writable
		/// </summary>
		public void writeParamValue(IParameterSet parSet)
		{
			IParameter param = parSet.GetParameter(m_lParamId);
			// Missing or non-writable parameters are skipped without any message, so a read-only
			// value is never overwritten.
			if (param != null && param.GetAccessRight(false).HasFlag(AccessRight.Write))
			{
				T val = m_extractPV(m_controls);
				((IDataElement)param).Value = m_toString(val);
			}
		}
	}
	#endregion

	#region PVH
	/// <summary>
	/// parameter value helpers for the different control types
	/// </summary>
	internal static class PVH
	{
		/// <summary>
		/// Both converters are created once, when the class is initialised, and all binders share
		/// them.
		/// </summary>
		static IConverterFromIEC s_convFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
		static IConverterToIEC s_convToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

		public static string fromString_Id(string stParamVal)
		{
			return stParamVal;
		}

		public static string toString_Id(string stVal)
		{
			return stVal;
		}

		public static void ApplyValueTB(string stVal, IList<TextBox> controls)
		{
			controls[0].Text = stVal;
		}

		public static string ExtractValueTB(IList<TextBox> controls)
		{
			return controls[0].Text;
		}

		public static int fromString_Int(string stParamVal)
		{
			object oValue = null;
			TypeClass typeClass = default(TypeClass);
			// The converter returns an object, which is parsed again from its string form, so
			// int.Parse throws if the value does not fit in an int.
			s_convFromIEC.GetInteger(stParamVal, out oValue, out typeClass);
			return int.Parse(oValue.ToString());
		}

		public static string toString_Int(int iVal)
		{
			return iVal.ToString(NumberFormatInfo.InvariantInfo);
		}

		public static void ApplyValueRadioButtons(int iVal, IList<RadioButton> controls)
		{
			// Button i is checked only when i equals iVal; for example, 1 with three buttons
			// checks the second, and an out-of-range value leaves all of them unchecked.
			for (int i = 0; i < controls.Count; i++)
				controls[i].Checked = i == iVal;
		}

		public static int ExtractValueRadioButtons(IList<RadioButton> controls)
		{
			for (int i = 0; i < controls.Count; i++)
			{
				if (controls[i].Checked)
					return i;
			}
			// With nothing checked this returns Count, for example 3 for three buttons, which is
			// one past the last valid index.
			return controls.Count;
		}

		public static bool fromString_Bool(string stParamVal)
		{
			return s_convFromIEC.GetBoolean(stParamVal);
		}

		public static string toString_Bool(bool bVal)
		{
			return s_convToIEC.GetBoolean(bVal);
		}

		public static void ApplyValueCheckBox(bool bVal, IList<CheckBox> controls)
		{
			controls[0].Checked = bVal;
		}

		public static bool ExtractValueCheckBox(IList<CheckBox> controls)
		{
			return controls[0].Checked;
		}

		public static void ApplyValueComboBox(int iVal, IList<ComboBox> controls)
		{
			// ComboBox throws ArgumentOutOfRangeException for values below -1 or at or beyond
			// Items.Count, and -1 clears the selection.
			controls[0].SelectedIndex = iVal;
		}

		public static int ExtractValueComboBox(IList<ComboBox> controls)
		{
			// Yields -1 when nothing is selected, which toString_Int then writes as "-1".
			return controls[0].SelectedIndex;
		}

		public static ParamBinder<TextBox, string> Binder(long lParamId, TextBox tb, params Control[] addControls)
		{
			return new ParamBinder<TextBox, string>(lParamId, tb, addControls, fromString_Id, ApplyValueTB, ExtractValueTB, toString_Id);
		}

		/// <summary>
		/// The params order of the buttons defines the integer value of each one, and this overload
		/// takes no additional controls.
		/// </summary>
		public static ParamBinder<RadioButton, int> Binder(long lParamId, params RadioButton[] rbs)
		{
			return new ParamBinder<RadioButton, int>(lParamId, rbs, new Control[0], fromString_Int, ApplyValueRadioButtons, ExtractValueRadioButtons, toString_Int);
		}

		public static ParamBinder<CheckBox, bool> Binder(long lParamId, CheckBox cb, params Control[] addControls)
		{
			return new ParamBinder<CheckBox, bool>(lParamId, cb, addControls, fromString_Bool, ApplyValueCheckBox, ExtractValueCheckBox, toString_Bool);
		}

		public static ParamBinder<ComboBox, int> Binder(long lParamId, ComboBox cmb, params Control[] addControls)
		{
			return new ParamBinder<ComboBox, int>(lParamId, cmb, addControls, fromString_Int, ApplyValueComboBox, ExtractValueComboBox, toString_Int);
		}
	}
	#endregion
}
