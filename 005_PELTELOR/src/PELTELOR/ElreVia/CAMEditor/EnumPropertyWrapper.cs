/*
 * Exposes an array of names to the property view as a list, with the selection held as an index
 * into it.
 */
using System;
using System.Collections;
using _3S.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.CAMEditor
{
	/// <summary>
	/// Property view wrapper for a list of enum value names.
	/// </summary>
	public class EnumPropertyWrapper : IPropertyViewObjectWrapper
	{
		ArrayList _objectList;
		int _nSelection;

		public EnumPropertyWrapper(string[] stlEnumValues)
		{
			_objectList = new ArrayList();
			for(int i = 0; i < stlEnumValues.Length; i++)
			{
				_objectList.Add(stlEnumValues[i]);
			}
			_nSelection = 0;
		}

		#region Implementation of IPropertyViewObjectWrapper

		/// <summary>
		/// Returns the index of the first name whose text matches the first element, or 0 when none
		/// does.
		/// </summary>
		public object ConvertToStandardObject(ArrayList arrayObject)
		{
			object Item = arrayObject[0];
			for(int i = 0; i < _objectList.Count; i++)
			{
				if(_objectList[i].ToString().Equals(Item.ToString()))
					return i;
			}
			return 0;
		}

		/// <summary>
		/// Ignores its argument and returns the stored list itself.
		/// </summary>
		public ArrayList ConvertToArrayObject(object standardObject)
		{
			return _objectList;
		}

		public ArrayList ArrayListObject
		{
			get{return _objectList;}
			set{_objectList = value;}
		}

		public object StandardObject
		{
			get{return _nSelection;}
			set
			{
				// Compares by text, so 2 and "2" both select index 2; values outside the list
				// leave the selection unchanged.
				for(int i = 0; i < _objectList.Count; i++)
				{
					if(i.ToString().Equals(value.ToString()))
						_nSelection = i;
				}
			}
		}

		#endregion
	}
}
