using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.CodeTIC28x
{
	/// <summary>
	/// The relocations of the compiled code: the area and code offset of each place that holds an
	/// address in a data area, in the order the entries added them.
	/// </summary>
	public class RelocationList : IRelocationList
	{
		private readonly List<KeyValuePair<int, int>> _relocations = new List<KeyValuePair<int, int>>();

		public void AddRelocation(int iArea, int nOffset)
		{
			_relocations.Add(new KeyValuePair<int, int>(iArea, nOffset));
		}

		public int Count
		{
			get { return _relocations.Count; }
		}

		public KeyValuePair<int, int> this[int nIndex]
		{
			get { return _relocations[nIndex]; }
		}
	}
}
