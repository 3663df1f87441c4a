using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>
	/// The placeholders that an installation defines (placeholder name: library "Title, Version (Company)"),
	/// with the main library whose elements the definitions refer to.
	/// </summary>
	public class LibraryPlaceholderDefinitions
	{
		public LibraryPlaceholderDefinitions(string stMainLibDisplayName)
		{
			MainLibDisplayName = stMainLibDisplayName;
		}

		public string MainLibDisplayName { get; }

		internal Dictionary<string, string> _Definitions { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Adds the other's definitions of the placeholders that these do not define yet.</summary>
		public void Merge(LibraryPlaceholderDefinitions other)
		{
			foreach (KeyValuePair<string, string> definition in other._Definitions)
			{
				if (!_Definitions.ContainsKey(definition.Key))
					_Definitions.Add(definition.Key, definition.Value);
			}
		}
	}
}
