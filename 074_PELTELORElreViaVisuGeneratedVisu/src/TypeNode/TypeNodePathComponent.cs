namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	/// <summary>A component of a type node's path: its path and its value.</summary>
	public interface ITypeNodePathComponent
	{
		string Path { get; }

		object Value { get; }
	}

	/// <summary>A path component of an array: its element type, its size and the components of each element.</summary>
	public interface IArrayTypeNodePathComponent : ITypeNodePathComponent
	{
		string BaseClassName { get; }

		int Size { get; }

		ITypeNodePathComponent[][] Values { get; }
	}

	/// <summary>A path component of a user-defined type: its class and the components of its members.</summary>
	public interface IUserDefinedTypeNodePathComponent : ITypeNodePathComponent
	{
		string ClassName { get; }

		ITypeNodePathComponent[] Values { get; }
	}

	/// <summary>A component of a type node's path, with the value found there.</summary>
	class TypeNodePathComponent : ITypeNodePathComponent
	{
		internal TypeNodePathComponent(string stPath, object value)
		{
			Path = stPath;
			Value = value;
		}

		public string Path { get; }

		public object Value { get; }
	}
}
