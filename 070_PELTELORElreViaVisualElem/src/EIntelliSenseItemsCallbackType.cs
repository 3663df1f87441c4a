using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
#region Using directives


#endregion

	public enum EIntelliSenseItemsCallbackType
	{
		/// <summary>
		/// The default callback type is zero, so an unset value means the default kind.
		/// </summary>
		CallbackTypeDefault = 0,
		/// <summary>The editors name the default kind (every item of the access path) so.</summary>
		CallbackTypeAll = CallbackTypeDefault,
		CallbackTypeDateTime
	}

}
