// Stand-in for the host platform: the compile information of one application as its build leaves it.
// Its data areas are those of the device's memory layout (target settings
// "memory-layout\areas\<area>\size" and "\flags", the areas in the order the settings name them,
// one after another from address 0);
// each POU compiled for the application (see the runner's compile verb) brings its variables, in
// the areas the front end placed them (a program's data after the data before it, DataEnd), and its
// code, which follows the code before it in the first area with the Code flag. A variable counts
// as referenced when a statement of its POU uses it.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.Host
{
    public class CompileContext : ICompileContext13, IDataManager, IScope
    {
        private readonly List<Area> _areas = new List<Area>();
        private readonly List<Pou> _pous = new List<Pou>();

        public CompileContext(ITargetSettings settings, Guid applicationGuid = default(Guid))
        {
            ApplicationGuid = applicationGuid;
            ITargetSectionList areas = settings?.Sections["memory-layout"]?.SubSections["areas"]?.SubSections;
            int nStartAddress = 0;
            for (int i = 0; i < (areas?.Count ?? 0); i++)
            {
                ITargetSettingList area = areas[i].Settings;
                var flags = area["flags"] == null ? DataSegmentFlags.None : (DataSegmentFlags)Enum.Parse(typeof(DataSegmentFlags), area["flags"].DefaultValue.ToString());
                _areas.Add(new Area(i, area["size"] == null ? 0 : Convert.ToInt32(area["size"].DefaultValue), nStartAddress, flags));
                nStartAddress += _areas[i].Size;
            }
        }

        public Guid ApplicationGuid { get; }

        /// <summary>Adds a POU compiled for the application (for the POU object of the project with that
        /// guid, if any); its code is placed after the code before it.</summary>
        public void Add(StPou pou, RiscCompiledCode code, Guid objectGuid = default(Guid))
        {
            ushort codeArea = (ushort)(_areas.FirstOrDefault(a => a.Flags.HasFlag(DataSegmentFlags.Code))?.Index ?? 0);
            code.Location = new StPou.Location(codeArea, _pous.Where(p => p.Code.Location.Area == codeArea).Sum(p => p.Code.CodeSize));
            _pous.Add(new Pou(pou, code, _pous.Count, objectGuid));
        }

        /// <summary>Where the data of the POUs compiled so far ends in the data area (the next program's data starts there).</summary>
        public int DataEnd => _pous.SelectMany(p => p.All).Where(v => !v.DataLocation.IsRelativ && v.DataLocation.Area == StPou.DataArea)
            .Select(v => v.DataLocation.Offset + v.CompiledType.Size(this)).DefaultIfEmpty(0).Max();

        public ISignature GetSignature(Guid objectGuid) => objectGuid == Guid.Empty ? null : _pous.FirstOrDefault(p => p.ObjectGuid == objectGuid);

        public ICompiledPOU GetCompiledPOU(Guid objectGuid) => objectGuid == Guid.Empty ? null : _pous.FirstOrDefault(p => p.ObjectGuid == objectGuid);

        public ICompiledPOU GetCompiledPOUById(int nSignatureId) => nSignatureId >= 0 && nSignatureId < _pous.Count ? _pous[nSignatureId] : null;

        /// <summary>The breakpoint whose code starts at the offset, in the POU whose code holds the offset.</summary>
        public IBreakpoint GetBreakpointByCodePosition(ushort nArea, uint nOffset, ref ICompiledPOU compiledPou)
        {
            Pou pou = _pous.FirstOrDefault(p => p.Code.Location.Area == nArea && nOffset >= p.Code.Location.Offset && nOffset < p.Code.Location.Offset + p.Code.CodeSize);
            if (pou == null)
                return null;
            compiledPou = pou;
            return pou.Code.GetByCodePosition((int)nOffset - pou.Code.Location.Offset);
        }

        public ISignature[] AllSignatures => _pous.Cast<ISignature>().ToArray();

        /// <summary>The stand-in's signatures have none below them: all of them.</summary>
        public ISignature[] GetAllSignaturesFlatEx() => AllSignatures;

        public ISignature GetSignatureById(int nSignatureId) => nSignatureId >= 0 && nSignatureId < _pous.Count ? _pous[nSignatureId] : null;

        public ICompiledPOU4[] GetAllCompiledPOUsEx() => _pous.Cast<ICompiledPOU4>().ToArray();

        public ISignature GetSignature(string stName) => _pous.FirstOrDefault(p => string.Equals(p.Name, stName, StringComparison.OrdinalIgnoreCase));

        public IScope CreateGlobalIScope() => this;

        public ISignature[] FindSignature(string stName) => _pous.Where(p => string.Equals(p.Name, stName, StringComparison.OrdinalIgnoreCase)).ToArray();

        public ISignature this[int nSignatureId] => GetSignatureById(nSignatureId);

        /// <summary>The stand-in's compile information has no compiler defines.</summary>
        public bool IsDefined(string stDefine) => false;

        public IDataManager GetDataManager() => this;

        public IArea[] Areas => _areas.ToArray();

        public ushort AreaCount => (ushort)_areas.Count;

        /// <summary>The POUs' variables take the area up to the end of the last one in it, and their code follows.</summary>
        public IMemoryManager GetMemoryManager(ushort nArea) => new Allocation(
            _pous.SelectMany(p => p.All).Where(v => v.DataLocation.Area == nArea && !v.DataLocation.IsRelativ).Select(v => v.DataLocation.Offset + v.CompiledType.Size(this)).DefaultIfEmpty(0).Max()
            + _pous.Where(p => p.Code.Location.Area == nArea).Sum(p => p.Code.CodeSize));

        private bool _bOutdated;

        /// <summary>The compile context keeps what its POUs were compiled to: it is up to date until a rebuild of
        /// everything is asked for (Outdated), and again after the code generation (Rebuilt).</summary>
        public bool IsUpToDate(out bool bOnlyCodeGenerationNeeded)
        {
            bOnlyCodeGenerationNeeded = false;
            return !_bOutdated;
        }

        public void Outdated() => _bOutdated = true;

        public void Rebuilt() => _bOutdated = false;

        private sealed class Area : IArea
        {
            public Area(int nIndex, int nSize, int nStartAddress, DataSegmentFlags flags)
            {
                Index = nIndex;
                Size = nSize;
                StartAddress = nStartAddress;
                Flags = flags;
            }

            public int Index { get; }

            public int Size { get; }

            public int StartAddress { get; }

            public DataSegmentFlags Flags { get; }
        }

        private sealed class Allocation : IMemoryManager
        {
            public Allocation(int nSize)
            {
                SizeAllocated = nSize;
            }

            public int SizeAllocated { get; }
        }

        /// <summary>A compiled POU with its signature.</summary>
        private sealed class Pou : ISignature5, ICompiledPOU4
        {
            private readonly StPou _pou;

            public Pou(StPou pou, RiscCompiledCode code, int nId, Guid objectGuid)
            {
                _pou = pou;
                Code = code;
                SignatureId = nId;
                ObjectGuid = objectGuid;
                var used = new HashSet<StPou.Variable>();
                Used(pou.Statements, used);
                All = pou.Variables.Select(v => (IVariable)new Variable(v, used.Contains(v))).ToArray();
            }

            public RiscCompiledCode Code { get; }

            public string Name => _pou.Name;

            public Guid ObjectGuid { get; }

            public int Id => SignatureId;

            public string OrgName => _pou.Name;

            public string LibraryPath => string.Empty;

            public Operator POUType => _pou.IsProgram ? Operator.PROGRAM : Operator.FUNCTION;

            public IDataLocation FPDataLocation => null;

            public IVariable[] All { get; }

            public IVariable this[int nVariableId] => nVariableId >= 0 && nVariableId < All.Length ? All[nVariableId] : null;

            public IVariable[] Statics => _pou.IsProgram ? All : new IVariable[0];

            public ISignature GetSubSignature(string stName) => null;

            public bool HasAttribute(string stAttribute) => _pou.Attributes.ContainsKey(stAttribute);

            public string GetAttributeValue(string stAttribute) => _pou.Attributes.TryGetValue(stAttribute, out string value) ? value : null;

            public bool GetFlag(SignatureFlag flag) => false;

            public IVariable[] AllInputs => new IVariable[0];

            public IVariable[] Outputs => new IVariable[0];

            /// <summary>A program's instance is its variables in the data area; the stand-in's functions have no parameters.</summary>
            public int Size => _pou.IsProgram ? _pou.Variables.Where(v => !v.Location.IsRelativ && v.Location.Area == StPou.DataArea)
                .Select(v => v.Location.Offset + new RiscCodeAdapter().GetTypeSize(v.Class) - _pou.DataOffset).DefaultIfEmpty(0).Max() : 0;

            public int CalleeSize => _pou.FrameSize;

            public int ParentSignatureId => -1;

            public int ScratchSize => _pou.ScratchSize;

            public ISourcePosition GetSourcePositionOfBreakpoint(IBreakpoint bp) => _pou.GetSourcePositionOfBreakpoint(bp);

            public IStatement ParseTree => null;

            public ICompiledCode CompiledCode => Code;

            public int SignatureId { get; }

            public bool GetFlag(CompiledPOUFlags flag) => false;

            private static void Used(IEnumerable<StPou.Statement> statements, HashSet<StPou.Variable> used)
            {
                foreach (StPou.Statement statement in statements ?? Enumerable.Empty<StPou.Statement>())
                {
                    if (statement.Target != null)
                        used.Add(statement.Target);
                    Used(statement.Value, used);
                    Used(statement.Condition, used);
                    Used(statement.Then, used);
                    Used(statement.Else, used);
                }
            }

            private static void Used(StPou.Node node, HashSet<StPou.Variable> used)
            {
                if (node == null)
                    return;
                if (node.Variable != null)
                    used.Add(node.Variable);
                foreach (StPou.Node operand in node.Operands ?? new IExpression[0])
                    Used(operand, used);
            }
        }

        private sealed class Variable : IVariable3
        {
            private readonly StPou.Variable _variable;
            private readonly bool _bUsed;

            public Variable(StPou.Variable variable, bool bUsed)
            {
                _variable = variable;
                _bUsed = bUsed;
            }

            public string Name => _variable.Name;

            public IDataLocation DataLocation => _variable.Location;

            public IType Type => new StPou.CompiledType(_variable.Class);

            public ICompiledType CompiledType => Type;

            /// <summary>The attributes of the variable's pragmas.</summary>
            public string GetAttributeValue(string stAttribute) => _variable.Attributes.TryGetValue(stAttribute, out string value) ? value : null;

            public string[] Attributes => _variable.Attributes.Keys.ToArray();

            public bool HasAttribute(string stAttribute) => _variable.Attributes.ContainsKey(stAttribute);

            public IType OriginalType => Type;

            public bool GetFlag(VarFlag flag) => flag == VarFlag.IsRefd ? _bUsed : flag == VarFlag.StaticFlag && !_variable.Location.IsRelativ;

            public string OrgName => _variable.Name;
        }
    }
}
