/*
 * Holds one cyclic signal's settings and shows it as a check-box row in a tree table.
 * OVSSignalData is a plain property bag. OVSSignalNode reads column 0 as the check flag and
 * columns 1 and 2 as offset and length text. It writes edits back into the same data object and
 * asks its OVSSignalModel to raise a change after each accepted edit.
 */
using _3S.ElreVia.Controls;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	public class OVSSignalData
	{
		private EIDN _IDN;
		private string _stSymbolicName = string.Empty;
		private ushort _uiOffset;
		private ushort _uiLength;
		private bool _bChecked;
		private bool _bReadOnly;
		private bool _bIsInput;
		private bool _bIsOutput;

		public bool Checked
		{
			get { return _bChecked; }
			set { _bChecked = value; }
		}

		public bool IsInput
		{
			get { return _bIsInput; }
			set { _bIsInput = value; }
		}

		public bool IsOutput
		{
			get { return _bIsOutput; }
			set { _bIsOutput = value; }
		}

		public EIDN IDN
		{
			get { return _IDN; }
			set { _IDN = value; }
		}

		public string SymbolicName
		{
			get { return _stSymbolicName; }
			set { _stSymbolicName = value; }
		}

		public ushort Offset
		{
			get { return _uiOffset; }
			set { _uiOffset = value; }
		}

		public ushort Length
		{
			get { return _uiLength; }
			set { _uiLength = value; }
		}

		public bool ReadOnly
		{
			get { return _bReadOnly; }
			set { _bReadOnly = value; }
		}
	}

	public class OVSSignalNode : _3S.ElreVia.Controls.Controls.ITreeTableNode
	{
		OVSSignalData _data;
		OVSSignalModel _model;

		public OVSSignalNode(OVSSignalModel model, OVSSignalData data)
		{
			_data = data;
			_model = model;
		}

		public OVSSignalData NodeData
		{
			get { return _data; }
		}
		#region ITreeTableNode members

		public int ChildCount { get { return 0; } }

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return 0;
		}

		public object GetValue(int nColumnIndex)
		{
			// Unlike the domain node, column indices are used directly, with no model mapping.
			switch (nColumnIndex)
			{
				case 0: //Checked
					return _data.Checked;
				case 1: //Offset
					return _data.Offset.ToString();
				case 2: //Length
					return _data.Length.ToString();
				default:
					return string.Empty;
			}
		}

		public bool HasChildren { get { return false; } }

		public bool IsEditable(int nColumnIndex)
		{
			// Every column, the check column included, is editable unless the data is read-only.
			return !_data.ReadOnly; 
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			bool bNeedsUpdate = false;
			ushort uiValue;
			switch (nColumnIndex)
			{
				case 0: //Checked
					// The passed value is ignored and each call flips Checked, so two calls for
					// one click would cancel each other out.
					_data.Checked = !_data.Checked;
					bNeedsUpdate = true;
					break;
				case 2: //Length
					// Text that is not a whole number from 0 to 65535, such as "-1" or "70000",
					// fails to parse and leaves the field unchanged with no notification.
					if (ushort.TryParse(value.ToString(), out uiValue))
					{
						_data.Length = uiValue;
						bNeedsUpdate = true;
					}
					break;
				case 1: // Offset
					if (ushort.TryParse(value.ToString(), out uiValue))
					{
						_data.Offset = uiValue;
						bNeedsUpdate = true;
					}
					break;
			}
			if (bNeedsUpdate)
			{
				_model.RaiseChanged(this);
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public bool ReadOnly
		{
			get { return _data.ReadOnly; }
			set { _data.ReadOnly = value; }
		}

		public bool HasError
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		#endregion

	}
}
