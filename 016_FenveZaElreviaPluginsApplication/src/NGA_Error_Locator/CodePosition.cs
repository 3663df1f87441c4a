/*
 * An immutable code location: a long position plus start and end offsets, with the length derived
 * from them.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.NGA_Error_Locator
{
  class CodePosition
  {
    internal long Position { get; }
    internal int StartOffset { get; }

    internal int EndOffset { get; }
    /// <summary>
    /// This is the end minus the start, so offsets 5 and 12 give 7.
    /// </summary>
    internal int CodeLength => this.EndOffset - this.StartOffset;

    internal CodePosition(long position, int startOffset, int endOffset)
    {
      this.Position = position;
      this.StartOffset = startOffset;
      this.EndOffset = endOffset;
    }
  }
}
