namespace _3S.ElreVia.CodeTIC28x
{
	/// <summary>
	/// The constant a register holds: its value, whether it is relocated and the area it is
	/// relocated to (-1 for none).
	/// </summary>
	internal struct ConstantDescription
	{
		public uint _uiConstant;
		public bool _bRelocate;
		public int _iArea;
	}
}
