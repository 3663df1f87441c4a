namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>Which visualizations a search for dialogs gives.</summary>
	internal enum DialogSearchType
	{
		AllWithoutNumpadsKeypads,
		OnlyNumpadsKeypads,
	}
}
