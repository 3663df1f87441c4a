namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	/// <summary>A type the native element's type descriptions have described.</summary>
	internal interface ITypeBase
	{
		/// <summary>The type's name as the application names it.</summary>
		string TypeName { get; }
	}
}
