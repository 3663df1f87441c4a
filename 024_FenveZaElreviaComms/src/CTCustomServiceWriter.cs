/*
 * Satisfies the ICustomServiceWriter contract, along with the IServiceNodeWriter and
 * IDataNodeWriter members it carries, so the type can be passed to code that expects such a
 * writer. Every property getter and method throws a plain System.Exception with the same message.
 * No call returns a value or writes anything, and the class keeps no state and needs no call
 * order.
 */
using System;
using System.Text;

using System.IO;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core;
using FenveZa.Common;

namespace FenveZa.Elrevia.Comms
{
	/// <summary>
	/// Holds no fields: an instance can be constructed and passed around, but the first member
	/// access raises the exception.
	/// </summary>
	public class CTCustomServiceWriter : ICustomServiceWriter
	{
		#region ICustomServiceWriter Members
		/// <summary>
		/// Reading MaxContentSize or AvailableBytes throws instead of returning a number, so
		/// callers cannot use either to size what they write.
		/// </summary>
		public int MaxContentSize
		{
			get { 
				throw new Exception("The method or operation is not implemented."); 
			}
		}

		public int AvailableBytes
		{
			get { 
				throw new Exception("The method or operation is not implemented."); 
			}
		}

		#endregion
		#region IServiceNodeWriter Members
		public IComplexNodeWriter Parent
		{
			get { 
				throw new Exception("The method or operation is not implemented."); 
			}
		}

		public int Size
		{
			get { 
				throw new Exception("The method or operation is not implemented."); 
			}
		}

		/// <summary>
		/// The given BinaryWriter is left untouched because the throw comes before any use of it.
		/// </summary>
		public void WriteTo(BinaryWriter writer)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion
		#region IDataNodeWriter Members
		public void AlignWithFillByte(byte b)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Reset()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Neither stream overload reads from source, so the stream position is unchanged when the
		/// exception propagates.
		/// </summary>
		public void Write(Stream source, long length)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Write(Stream source)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Write(byte[] b, int nIndex, int nLength)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Write(byte[] b)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Write(string st, System.Text.Encoding encoding)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Write(ulong ul)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Write(long l)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Write(uint un)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Write(int n)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Write(ushort us)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Write(short s)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Write(byte b)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion
	}
}
