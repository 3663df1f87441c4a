/*
 * Holds one array-shaped step of a type node path: the element base class name, the declared array
 * size and a jagged array of the child components for each element, all passed in at construction
 * and exposed read-only through IArrayTypeNodePathComponent.
 */
namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	/// <summary>
	/// Represents an array path component.
	/// </summary>
	sealed class ArrayTypeNodePathComponent : TypeNodePathComponent, IArrayTypeNodePathComponent
	{
		/// <summary>
		/// Passes null as the second base argument; the base class receives only the path string
		/// from this constructor.
		/// </summary>
		internal ArrayTypeNodePathComponent(string stPath, string stBaseClassName, int iArraySize, TypeNodePathComponent[][] values)
		 : base (stPath, null)
		{
			_stBaseClassName = stBaseClassName;
			_iArraySize = iArraySize;
			_values = values;
		}

		#region IArrayTypeNodePathComponent Member

		public string BaseClassName
		{
			get
			{
				return _stBaseClassName;
			}
		}

		public int Size
		{
			get
			{
				return _iArraySize;
			}
		}

		public ITypeNodePathComponent[][] Values
		{
			get
			{
				return _values;
			}
		}
		#endregion

		private string _stBaseClassName;
		private int _iArraySize;
		private TypeNodePathComponent[][] _values;
	}
}
