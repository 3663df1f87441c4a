using System;
using System.Collections;
using System.Security.Permissions;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Stores keys with StringComparer.OrdinalIgnoreCase, so "Key" and "KEY" address the same
	/// entry; non-string keys fall back to their own equality.
	/// </summary>
	[TypeGuid("{02A85E84-EF2D-46FC-93F2-ACB0BBFF3EDA}")]
	[StorageVersion("3.3.0.0")]
	public class CaseInsensitiveHashtable : Hashtable
	{
		/// <summary>
		/// Creates a new CaseInsensitiveHashtable
		/// </summary>
		public CaseInsensitiveHashtable() : base(StringComparer.OrdinalIgnoreCase)
		{
		}

		/// <summary>
		/// Creates a new CaseInsensitiveHashtable 
		/// </summary>
		/// <param name="iCount">Initial capacity of the hashtable</param>
		public CaseInsensitiveHashtable(int iCount) : base(iCount, StringComparer.OrdinalIgnoreCase)
		{
		}

		/// <summary>
		/// Creates a new CaseInsensitiveHashtable that is initialized with the content of another hashtable
		/// </summary>
		/// <param name="ht">Source hashtable</param>
		public CaseInsensitiveHashtable(Hashtable ht) : base(ht.Count, StringComparer.OrdinalIgnoreCase)
		{
			// Copies entry by entry so keys are rehashed under the case-insensitive comparer; keys
			// from the source that differ only in case collapse into one entry, the last one
			// enumerated winning.
			CopyFromHashtable(ht, this);
		}

		/// <summary>
		/// Clone this object
		/// </summary>
		/// <returns>return a copy of this object</returns>
		public override object Clone()
		{
			// Hashtable.Clone would keep this table's comparer only as base behaviour; building a
			// new instance guarantees the result is again a CaseInsensitiveHashtable. Values are
			// shared, not copied.
			CaseInsensitiveHashtable ciht = new CaseInsensitiveHashtable(this.Count);
			CopyFromHashtable(this, ciht);
			return ciht;
		}

		//copies data from an (case sensitive) Hashtable to a CaseInsensitiveHashtable
		private static void CopyFromHashtable(Hashtable ht, CaseInsensitiveHashtable ciht)
		{
			foreach(DictionaryEntry de in ht)
			{
				// Indexer assignment instead of Add, so duplicate keys under case folding
				// overwrite rather than throw.
				ciht[de.Key] = de.Value;
			}
		}
	}
}
