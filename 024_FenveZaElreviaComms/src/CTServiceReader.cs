/*
 * Wraps a reply stream and a target byte order behind IServiceReader. The constructor keeps the
 * stream and the order and builds a Swapper, passing true only for TargetByteOrder.BigEndian.
 * Every interface member, including ByteOrder, Close and Dispose, throws a plain System.Exception,
 * so none of the stored fields is read back.
 */
using System;
using System.IO;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Utilities;

namespace FenveZa.Elrevia.Comms
{
	public class CTServiceReader : IServiceReader
	{
		private Stream _reply;
		private TargetByteOrder _byteOrder;
		private Swapper _swapper;

		public CTServiceReader(Stream reply, TargetByteOrder byteOrder)
		{
			_reply = reply;
			_byteOrder = byteOrder;
			// Little-endian and any other value that is not BigEndian pass false here.
			_swapper = new Swapper(byteOrder == TargetByteOrder.BigEndian);
		}
		#region IServiceReader Members
		public TargetByteOrder ByteOrder
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		public void Close()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public byte[] GetContent()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public IServiceTagEnumerator GetEnumerator()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public IServiceHeader Header
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		#endregion
		#region IDisposable Members
		public void Dispose()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion
	}
}
