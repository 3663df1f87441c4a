/*
 * Describes a compiled variable by its memory area, its offset within that area and its size, with
 * an optional name, and defines equality over location and size only.
 */
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using System;

namespace FenveZa.MachineControlStudio.MonitoringProviders.Generic
{
	public class CompiledVariable : ICompiledVariable, IEquatable<CompiledVariable>
	{
		public int MemoryArea { get; set; }
		public int MemoryLocationOffset { get; set; }
		public int CompiledSize { get; set; }
		public string Name { get; set; }

		public CompiledVariable(int mArea, int mOffset, int size, string name = null)
		{
			MemoryArea = mArea;
			MemoryLocationOffset = mOffset;
			CompiledSize = size;
			if (name != null) Name = name;
		}

		public CompiledVariable()
		{
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as CompiledVariable);
		}

		public bool Equals(CompiledVariable other)
		{
			if (other != null)
			{
				bool memoryLocationMatch = MemoryArea == other.MemoryArea && MemoryLocationOffset == other.MemoryLocationOffset;
				bool sizeMatch = CompiledSize == other.CompiledSize;
				// Two variables at the same area and offset but with different sizes make Equals
				// throw instead of returning false.
				if (memoryLocationMatch && !sizeMatch)
				{
					throw new MismatchedMemoryComparisonException();
				}
				return memoryLocationMatch && sizeMatch;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Name is left out of the hash, as it is in Equals, so equal variables always hash
			// alike.
			var hashCode = 2039620708;
			hashCode = hashCode * -1521134295 + MemoryArea.GetHashCode();
			hashCode = hashCode * -1521134295 + MemoryLocationOffset.GetHashCode();
			hashCode = hashCode * -1521134295 + CompiledSize.GetHashCode();
			return hashCode;
		}
	}
}
