/*
 * Hands out increasing ids from one counter that holds the highest id marked as used. The counter
 * can be saved to and restored from a decimal string.
 */
using System;

using _3S.ElreVia.Core.Objects;

namespace FenveZa.MachineControlStudio.Common
{
	public class DefaultUniqueIdGenerator : IUniqueIdGenerator
	{
		private long _currentId;

		/// <summary>
		/// With bMarkAsUsed false the counter is left as it is, so repeated calls return the same
		/// id.
		/// </summary>
		public long GetNext(bool bMarkAsUsed)
		{
			// Keeps only the low 48 bits, so after 0xFFFFFFFFFFFF the next id wraps to 0.
			long nextId = _currentId + 1 & 0xFFFFFFFFFFFFL;
			if (bMarkAsUsed)
			{
				_currentId = nextId;
			}

			return nextId;
		}

		public bool IsUsed(long nId)
		{
			// Every id at or below the counter counts as used, including 0 and negative ids.
			return nId <= _currentId;
		}

		public void Reset()
		{
			_currentId = 0L;
		}

		public void RestoreFromString(string st)
		{
			_currentId = long.Parse(st);
		}

		public string StoreToString()
		{
			return _currentId.ToString();
		}

		public void Use(long nId)
		{
			_currentId = Math.Max(_currentId, nId);
		}
	}
}
