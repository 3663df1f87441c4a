/*
 * Holds one path step that stands for a user-defined class: the class name and the child
 * components of its members, fixed at construction and exposed read-only through
 * IUserDefinedTypeNodePathComponent.
 */
namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	/// <summary>
	/// Represents a path component representing a user defined class.
	/// </summary>
	sealed class UserDefinedTypeNodePathComponent : TypeNodePathComponent, IUserDefinedTypeNodePathComponent
	{
		/// <summary>
		/// Like the array component, it passes null as the second base argument.
		/// </summary>
		internal UserDefinedTypeNodePathComponent(string stPath, string stClassName, TypeNodePathComponent[] values)
		 : base (stPath, null)
		{
			_stClassName = stClassName;
			_values = values;
		}

		#region IUserDefinedTypeNodePathComponent Member

		public string ClassName
		{
			get
			{
				return _stClassName;
			}
		}

		public ITypeNodePathComponent[] Values
		{
			get
			{
				return _values;
			}
		}
		#endregion

		private string _stClassName;
		private TypeNodePathComponent[] _values;
	}
}
