using System;
using System.Collections;
namespace FenveZa.Elrevia.Comms
{
	/// <summary>
	/// Holds owners weakly, so listing an owner here does not keep it alive; dead entries are
	/// removed during Add and Remove.
	/// </summary>
	public class DeviceOwnerList
	{
		/// <summary>
		/// Count includes entries whose targets have been collected but not yet swept by Add or
		/// Remove.
		/// </summary>
		private readonly ArrayList _alOwners = new ArrayList();

		public void Add(object owner)
		{
			// clean up first
			for (var i = _alOwners.Count - 1; i >= 0;--i)
			{
				var wref = (WeakReference)_alOwners[i];
				var obj = wref.Target;

				if (obj == null)
				{
					// target has gone - remove wref!
					_alOwners.RemoveAt(i);
				}
				else
				{
					// Reference equality; returning early skips sweeping entries with lower
					// indexes.
					if(obj==owner)
						return; // already added this one
				}
			}
			_alOwners.Add(new WeakReference(owner));
		}

		public void Remove(object owner)
		{
			// Backwards scan lets matches and dead entries be removed in one pass.
			for (var i = _alOwners.Count - 1; i >= 0; --i)
			{
				var wref = (WeakReference)_alOwners[i];
				var obj=wref.Target;

				if (obj == null)
				{
					// target has gone - remove wref!
					_alOwners.RemoveAt(i);
				}
				else
				{
					if (obj == owner)
					{
						// found it, remove and carry on - list may include owner multiple times in
						// obscure circumstances, so can't just return at the end
						this._alOwners.RemoveAt(i);
					}
				}
			}
		}

		public int Count
		{
			get
			{
				return _alOwners.Count;
			}
		}

		public void Clear()
		{
			_alOwners.Clear();
		}
	}
}
