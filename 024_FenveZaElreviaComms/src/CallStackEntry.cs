/*
 * Pairs the data location of a POU with that of its instance as an ICallStackEntry; both are fixed
 * at construction and returned unchanged.
 */
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;

namespace FenveZa.Elrevia.Comms
{
	public class CallStackEntry : ICallStackEntry
	{
		private readonly IDataLocation _dlPOU;
		private readonly IDataLocation _dlInstance;

		/// <summary>
		/// Takes concrete DataLocation values but stores them as IDataLocation; null is accepted
		/// and returned as null.
		/// </summary>
		public CallStackEntry(DataLocation dlPOU, DataLocation dlInstance)
		{
			_dlPOU = dlPOU;
			_dlInstance = dlInstance;
		}

		public IDataLocation LocationPOU
		{
			get { 
				return _dlPOU; 
			}
		}

		public IDataLocation LocationInstance
		{
			get {
				return _dlInstance; 
			}
		}
	}
}
