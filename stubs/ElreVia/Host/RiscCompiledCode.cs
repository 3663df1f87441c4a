// Stand-in for the host platform: the compiled code a RISC back end builds for one POU: its
// entries in order, its labels (where defined, which entries use them) and breakpoints. Generate
// resolves the labels (a label an entry cannot reach is reported through the back end's Assert)
// and writes the code, its relocations and the breakpoints' successors;
// Listing gives each entry's disassembly at its address. Its breakpoints are found by their code
// offset, as the host's breakpoint list does. A back end may rewrite the code in its stream.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public class RiscCompiledCode : IRiscCompiledCode5, IRiscRelocationList2, IBreakpointList
    {
        private readonly IRiscBackEnd _backEnd;
        private readonly List<IRiscCompiledCodeEntry> _entries = new List<IRiscCompiledCodeEntry>();
        private readonly Dictionary<string, IRiscLabel> _labels = new Dictionary<string, IRiscLabel>();
        private Breakpoint _pending;

        public RiscCompiledCode(IRiscBackEnd backEnd)
        {
            _backEnd = backEnd;
        }

        public byte[] Code => ((MemoryStream)CodeStream).ToArray();

        public Stream CodeStream { get; private set; } = new MemoryStream();

        /// <summary>The code offset and signature id of each place that holds a called POU's address.</summary>
        public List<KeyValuePair<int, int>> CallRelocations { get; } = new List<KeyValuePair<int, int>>();

        /// <summary>The area and code offset of each place that holds an address in a data area.</summary>
        public List<KeyValuePair<int, int>> Relocations { get; } = new List<KeyValuePair<int, int>>();

        public List<Breakpoint> Breakpoints { get; } = new List<Breakpoint>();

        public List<string> Errors { get; } = new List<string>();

        public IList<IRiscCompiledCodeEntry> InstructionList => _entries;

        public IDictionary<string, IRiscLabel> LabelTable => _labels;

        public uint CurrentOffset => (uint)Offset(_entries.Count);

        public IBreakpoint PendingBreakpoint => _pending;

        public IBreakpoint GetByCodePosition(int nCodePosition) => Breakpoints.FirstOrDefault(b => b.Offset == nCodePosition);

        public void AddCallRelocation(int nOffset, int nSignatureId) => CallRelocations.Add(new KeyValuePair<int, int>(nOffset, nSignatureId));

        /// <summary>A pending breakpoint goes to the next instruction appended.</summary>
        public int AppendEntry(IRiscCompiledCodeEntry entry)
        {
            _entries.Add(entry);
            if (_pending != null && entry.IsInstruction())
            {
                entry.Breakpoint = _pending;
                _pending = null;
            }
            return _entries.Count - 1;
        }

        public string DefineLabel(string stLabel)
        {
            Label label = GetLabel(stLabel);
            if (label.InstructionIndex >= 0)
                Errors.Add($"Label {stLabel} defined twice");
            label.InstructionIndex = _entries.Count;
            return stLabel;
        }

        public void UseLabel(string stLabel) => GetLabel(stLabel).Use(_entries.Count - 1);

        public void DefineBreakpoint(IExprement expr) => Breakpoints.Add(_pending = new Breakpoint(expr));

        public void DefineBeforeCallBreakpoint(ICallExpression call) => DefineBreakpoint(null);

        public int GetDistance(int nToIndex, int nFromIndex) => Offset(nToIndex) - Offset(nFromIndex) - (int)_entries[nFromIndex].CodeSize;

        public void Generate(ICompiledPOU cpou)
        {
            foreach (KeyValuePair<string, IRiscLabel> label in _labels)
            {
                if (label.Value.InstructionIndex < 0)
                {
                    Errors.Add($"Label {label.Key} is used but not defined");
                    continue;
                }
                foreach (int usage in label.Value.Usages)
                {
                    if (!_entries[usage].ResolveLabel(GetDistance(label.Value.InstructionIndex, usage), label.Key, _backEnd))
                        _backEnd.Assert(false, $"Unable to resolve label {label.Key} at entry {usage}");
                }
            }
            var writer = new BinaryWriter(CodeStream = new MemoryStream());
            int offset = 0;
            foreach (IRiscCompiledCodeEntry entry in _entries)
            {
                entry.WriteCode(writer, _backEnd);
                entry.AddRelocations(this, offset);
                if (entry.Breakpoint is Breakpoint breakpoint)
                {
                    breakpoint.Offset = offset;
                    entry.AddBreakpointSuccessors(offset, this);
                }
                if (entry.ErrorMessage != null)
                    Errors.Add(entry.ErrorMessage);
                offset += (int)entry.CodeSize;
            }
            writer.Flush();
        }

        public void AddRelocation(int iArea, int nOffset) => Relocations.Add(new KeyValuePair<int, int>(iArea, nOffset));

        /// <summary>The disassembly of the entries, one line each (lines end with "\n").</summary>
        public string Listing()
        {
            var sb = new StringBuilder();
            int offset = 0;
            foreach (IRiscCompiledCodeEntry entry in _entries)
            {
                int length = sb.Length;
                entry.Disassemble((uint)offset, sb, _backEnd);
                if (sb.Length > length && sb[sb.Length - 1] != '\n')
                    sb.Append('\n');
                offset += (int)entry.CodeSize;
            }
            return sb.ToString().Replace("\r\n", "\n");
        }

        private int Offset(int nIndex) => _entries.Take(nIndex).Sum(e => (int)e.CodeSize);

        private Label GetLabel(string stLabel)
        {
            if (!_labels.TryGetValue(stLabel, out IRiscLabel label))
                _labels[stLabel] = label = new Label(stLabel);
            return (Label)label;
        }

        private sealed class Label : IRiscLabel
        {
            private readonly List<int> _usages = new List<int>();

            public Label(string stLabel)
            {
                LabelString = stLabel;
            }

            public string LabelString { get; }

            public int InstructionIndex { get; set; } = -1;

            public int[] Usages => _usages.ToArray();

            public void Use(int nIndex) => _usages.Add(nIndex);
        }

        public sealed class Breakpoint : IBreakpoint2
        {
            public Breakpoint(IExprement expr)
            {
                Expression = expr;
            }

            public IExprement Expression { get; }

            /// <summary>The code offset of the breakpoint's first instruction.</summary>
            public int Offset { get; set; } = -1;

            public List<int> Successors { get; } = new List<int>();

            public int AreaGPRegister { get; set; } = -1;

            public int OffsetGPRegister { get; set; }

            public void AddAssemblySuccessor(int nOffset) => Successors.Add(nOffset);

            public IExprementPosition Position => (Expression as IStatement)?.Position;
        }

        public int CodeSize => Code.Length;

        public void GetCode(BinaryWriter writer) => writer.Write(Code);

        /// <summary>Where the application's compile context placed the code; null until then.</summary>
        public IDataLocation Location { get; set; }
    }
}
