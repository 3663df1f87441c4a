using System;

namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Error codes for DUP monitoring messages
    /// </summary>
    public enum MonitoringErrorCode : uint
    {
        /// <summary>
        /// OK, no error
        /// </summary>
        OK = 0,
        NoError = OK,
        /// <summary>
        /// Area is not readable
        /// </summary>
        InvalidArea,
        /// <summary>
        /// Type is not bit-oriented
        /// </summary>
        UnsupportedDataType,
        /// <summary>
        /// IDX is longer than PLC variable length
        /// </summary>
        Size0,
        /// <summary>
        /// No breakpoints yet
        /// </summary>
        NoBP,
        /// <summary>
        /// Invalid Pointer
        /// </summary>
        InvalidPointer,
        /// <summary>
        /// Not enough levels of dereference for accessing specific element 
        /// of pointer or array (pointer )^or [i][j]
        /// </summary>
        NestingDepth,
        /// <summary>
        /// Array size in type information and is actual size do not match.
        /// Can happen if breakpoint for old version.
        /// </summary>
        ConsistencyError,
        /// <summary>
        /// response telegramm buffer too small to take all expressions results
        /// </summary>
        BufferSizeExceeded,
        /// <summary>
        /// Index index specified for an array is outside of the array bounds
        /// </summary>
        InvalidIndex,
        /// <summary>
        /// Unsupported operator found in expression handed to CmpMCMonitoringEx
        /// </summary>
        UnsupportedOperator,
        /// <summary>
        /// Unknown error
        /// </summary>
        Unknown = 0xff
    }

    /// <summary>
    /// Interface representing a DUP monitoring expression.
    /// </summary>
    public interface IDupMonitoringExpression
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        int Id { get; }
        /// <summary>
        /// Gets the offset of the heap.
        /// </summary>
        /// <value>The heap offset.</value>
        int HeapOffset { get; }
        /// <summary>
        /// Gets the dereference offset.
        /// </summary>
        /// <value>The dereference offset.</value>
        int DereferenceOffset { get; }//pointer-^[dereference-offset]
        /// <summary>
        /// Gets the read mode.
        /// </summary>
        /// <value>The read mode.</value>
        HeapReadModes ReadMode { get; }
        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>The length.</value>
        int Length { get; }
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        byte[] Value { get; }
        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>The error code.</value>
        MonitoringErrorCode ErrorCode { get; set; }
        /// <summary>
        /// Gets a value indicating whether this instance is base expression.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is base expression; otherwise, <c>false</c>.
        /// </value>
        bool IsBaseExpression { get; }
    }
}
