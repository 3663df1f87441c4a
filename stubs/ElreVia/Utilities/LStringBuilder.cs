// Stand-in for the host platform: a string builder for generated code (lines end in "\n").
using System.Text;

namespace _3S.ElreVia.Utilities
{
    public class LStringBuilder
    {
        private readonly StringBuilder _sb = new StringBuilder();

        public LStringBuilder Append(string st)
        {
            _sb.Append(st);
            return this;
        }

        public LStringBuilder AppendLine(string st = "")
        {
            _sb.Append(st).Append('\n');
            return this;
        }

        public int Length => _sb.Length;

        public char this[int index] => _sb[index];

        public LStringBuilder Remove(int startIndex, int length)
        {
            _sb.Remove(startIndex, length);
            return this;
        }

        public override string ToString() => _sb.ToString();
    }
}
