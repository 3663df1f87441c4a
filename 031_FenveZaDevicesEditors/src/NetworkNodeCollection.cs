namespace FenveZa.Devices.Editors
{
	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Online;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using FenveZa.Devices.Editors.Models;
	

	/// <summary>
	/// NetworkNodeCollection
	/// </summary>
	[TypeGuid("{78EF6B51-60D0-4836-97A4-230DA543B9E5}")]
	[StorageVersion("3.3.0.0")]
	public class NetworkNodeCollection: CollectionBase
	{
		/// <summary>
		/// Gets or sets NetworkNode
		/// </summary>
		/// <param name="nIndex">Network node index</param>
		/// <returns>Network node</returns>
		public NetworkNode this[int nIndex]
		{
		  get
		  {
			return (NetworkNode)this.List[nIndex];
		  }
		  set 
		  {
			this.List[nIndex] = value;
		  }
		}

		/// <summary>
		/// Gets devices
		/// </summary>
		public IList<DeviceNetworkNode> Devices
		{
			get
			{
				// The items are copied into a typed array so that LINQ can run over the
				// non-generic list; the result is a new list, and changes to it do not reach the
				// collection.
				NetworkNode[] nodes = new NetworkNode[this.List.Count];
				this.List.CopyTo(nodes, 0);

				// Items that are not DeviceNetworkNode, such as gateways, are dropped, and the
				// order of the collection is kept.
				return nodes.Where(c => c is DeviceNetworkNode).Cast<DeviceNetworkNode>().ToList();
			}
		}

		/// <summary>
		/// Add new network node to collection
		/// </summary>
		/// <param name="value">Network node</param>
		/// <returns>Index of added node</returns>
		public int Add(NetworkNode value)
		{
			return this.List.Add(value);
		}

		/// <summary>
		/// Verifies if the network node collection contains network node
		/// </summary>
		/// <param name="value">Network node</param>
		/// <returns>True - contains node, otherwise false</returns>
		public bool Contains(NetworkNode value)
		{
			return this.List.Contains(value);
		}

		/// <summary>
		/// Returns the index of the network node from the collection
		/// </summary>
		/// <param name="value">network node</param>
		/// <returns>network node index</returns>
		public int IndexOf(NetworkNode value)
		{
			return this.List.IndexOf(value);
		}

		/// <summary>
		/// Insert network node
		/// </summary>
		/// <param name="nIndex">Index for network node</param>
		/// <param name="value">Network node</param>
		public void Insert(int nIndex, NetworkNode value)
		{
			this.List.Insert(nIndex, value);
		}

		/// <summary>
		/// Removes network node
		/// </summary>
		/// <param name="value">Network node</param>
		public void Remove(NetworkNode value)
		{
			this.List.Remove(value);
		}
	}

	/// <summary>
	/// NodeNameComparer
	/// </summary>
	class NodeNameComparer : IComparer
	{
		/// <summary>
		/// Realize Comparer.Compare steam
		/// </summary>
		/// <param name="x">Object x</param>
		/// <param name="y">Object y</param>
		/// <returns>less than 0 -> x is less than y; 0 -> x equals y, greater than 0 -> x is greater than y</returns>
		public int Compare(object x, object y)
		{
			// Arguments that are not DeviceNetworkNode count as equal to everything, so they stay
			// where the sort puts them.
			DeviceNetworkNode nodeX = x as DeviceNetworkNode;
			DeviceNetworkNode nodeY = y as DeviceNetworkNode;

			// Sort devices by name
			if (nodeX != null && nodeY != null)
			{
				if (nodeX.Name == nodeY.Name)
				{
					// When two names are equal, including both null, the system address decides
					// the order.
					return new SystemAddressComparer().Compare(x, y);
				}
				else if (nodeX.Name == null)
				{
					// A null name sorts before any named device.
					return -1;
				}
				else if (nodeY.Name == null)
				{
					return 1;
				}
				else
				{
					return nodeX.Name.CompareTo(nodeY.Name);
				}
			}

			return 0;
		}
	}
}
