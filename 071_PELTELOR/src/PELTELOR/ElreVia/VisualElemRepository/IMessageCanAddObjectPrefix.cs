namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Implemented by messages that can be prefixed with the name of the object they refer to.
	/// </summary>
	internal interface IMessageCanAddObjectPrefix
	{
		/// <summary>
		/// Adds the object prefix to the message if possible.
		/// </summary>
		void PrefixIfPossible();
	}
}
