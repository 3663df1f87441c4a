/*
 * Defines the exception type that carries a node-already-exists message.
 */
namespace FenveZa.Devices.Editors.Exceptions
{
	using System;

	public class NodeExistsException : Exception
	{
		public NodeExistsException(string stMessage) : base(stMessage) { }
	}
}
