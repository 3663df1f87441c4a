namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	/// <summary>A scalar type (elementary, string) of a variable the native element's type descriptions describe.</summary>
	internal interface IScalarType : ITypeBase
	{
	}
}
