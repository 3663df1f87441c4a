/*
 * Collects the compiled entries of one POU in order, together with named labels and a breakpoint
 * waiting for the next instruction, and turns them into a byte image. Callers append entries with
 * AppendEntry and, right after, tie labels to the entry just appended via DefineLabel or UseLabel.
 * Generate then removes FPU delay NOPs where possible and shrinks long branches to short ones
 * until sizes stop changing. It then encodes every branch distance and writes all entries into a
 * memory stream, building the relocation list and breakpoint offsets as it goes. The data
 * location, relocation list and code bytes are persisted; the entry list and labels can be dropped
 * after generation.
 */
using System.IO;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using System.Collections;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.CodeTIC28x
{
	[TypeGuid("{051DF90F-9A55-485e-A7A1-0895BE0910DF}")]
	[StorageVersion("3.4.0.0")]
	public class CompiledCode : GenericObject2, ICompiledCode6, ICompiledCode5, ICompiledCode4
	{
		[DefaultSerialization("DataLocation")]
		[StorageVersion("3.4.0.0")]
		private IDataLocation _dataloc;

		/// <summary>
		/// Not set by the parameterless constructor, so label, generation and padding methods need
		/// the two-argument constructor.
		/// </summary>
		private CodeTI _codeTI;
		private ICodeAdapter2 _adapter;

		[DefaultSerialization("RelocationList")]
		[StorageVersion("3.4.0.0")]
		private RelocationList _rlRelocationList;

		/// <summary>
		/// Entry order is code order; indices into this list are what labels store.
		/// </summary>
		List<CompiledCodeEntry> _alCompiledEntries = new List<CompiledCodeEntry>();
		Dictionary<string, Label> _htLabels = new Dictionary<string, Label>();

		private MemoryStream _msCodeStream;

		// store breakpoint until first instruction is available
		private IBreakpoint _BreakpointToAdd;

		/// <summary>
		/// Persisted form of the code stream. Setting copies the bytes into a new stream rewound to
		/// position 0; reading returns an empty array when no stream exists yet.
		/// </summary>
		[DefaultSerialization("CodeBytes")]
		[StorageVersion("3.4.0.0")]
		private byte[] CodeBytes
		{
			set
			{
				_msCodeStream = new MemoryStream();
				_msCodeStream.Write(value, 0, value.Length);
				_msCodeStream.Position = 0;
			}
			get
			{
				if (_msCodeStream == null)
				{
					return new byte[0];
				}
				return _msCodeStream.ToArray();
			}
		}

		public CompiledCode()
		{
		}

		public CompiledCode(CodeTI codeTI, ICodeAdapter2 adapter)
		{
			_codeTI = codeTI;
			_adapter = adapter;
		}

		#region Cascading Function

		/// <summary>
		/// Addresses start at 0 and advance by each entry's CodeSize, so they are byte offsets
		/// within this POU. Entries that render no text print nothing, and a failing entry turns
		/// the result false without stopping the listing.
		/// </summary>
		public bool GenerateDisassembly(TextWriter tw)
		{
			uint uiInstructionAddress = 0, uiTemp;
			bool bSuccess = true;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			foreach (CompiledCodeEntry cce in _alCompiledEntries)
			{
				if (cce.Disassemble(uiInstructionAddress, sb, _codeTI))
				{
					if (sb.Length > 0)
						tw.WriteLine(sb.ToString());
				}
				else
				{
					tw.WriteLine("!!!!!!!!!!!!!!!INVALID INSTRUCTION!!!!!!!!!!!!!!!!!!!!!");
					tw.WriteLine(sb.ToString());
					bSuccess = false;
				}
				// Reset so the next entry starts with empty text.
				sb.Length = 0;
				uiTemp = cce.CodeSize;
				uiInstructionAddress += uiTemp;
			}

			return bSuccess;
		}

		public IRelocationList RelocationList
		{
			get { return _rlRelocationList; }
		}

		public void GetCode(BinaryWriter binwriter)
		{
			// ToArray copies the whole stream regardless of its current position.
			binwriter.Write(_msCodeStream.ToArray());
		}

		public IDataLocation Location
		{
			get
			{
				return _dataloc;
			}
			set
			{
				_dataloc = value;
			}
		}

		public int CodeSize
		{
			get
			{
				return (int) (_msCodeStream.Length);
			}
		}

		#endregion

		public Stream GetCode()
		{
			return _msCodeStream;
		}

		/// <summary>
		/// The pending breakpoint goes to the first instruction appended after DefineBreakpoint and
		/// is then cleared. The returned index is the new entry's position in the list.
		/// </summary>
		public int AppendEntry(CompiledCodeEntry entry)
		{
			if ((_BreakpointToAdd != null) && (entry.IsInstruction()))
			{
				entry.Breakpoint = _BreakpointToAdd;
				_BreakpointToAdd = null;
			}

			_alCompiledEntries.Add(entry);
			return _alCompiledEntries.Count - 1;
		}


		/// <summary>
		/// A label marks the end of the most recently appended entry, so a branch to it lands on
		/// whatever is appended next. If UseLabel already created it as a forward reference, it is
		/// marked defined and its index is updated; defining an existing label again just moves it.
		/// </summary>
		public string DefineLabel(string stLabel)
		{
			Label label;

			_codeTI.Assert(_alCompiledEntries.Count > 0, "Resolve labels");

			label = FindLabel(stLabel);
			if (label == null)
			{
				label = new Label(stLabel, _alCompiledEntries.Count - 1, true);
				_htLabels.Add(stLabel, label);
				return stLabel;
			}
			label.Defined = true;
			label.InstructionIndex = _alCompiledEntries.Count - 1;
			return stLabel;
		}


		/// <summary>
		/// Records the most recently appended entry, expected to be the branch, as a usage. A first
		/// use creates an undefined label with index -1, which DefineLabel fills in later.
		/// </summary>
		public string UseLabel(string stLabel)
		{
			Label label;

			_codeTI.Assert(_alCompiledEntries.Count > 0, "Resolve labels");

			label = FindLabel(stLabel);
			if (label == null)
			{
				label = new Label(stLabel, -1, false);
				label.AddUsage(_alCompiledEntries.Count - 1);
				_htLabels.Add(stLabel, label);
				return stLabel;
			}
			label.AddUsage(_alCompiledEntries.Count - 1);
			return stLabel;
		}

		/// <summary>
		/// Overwrites any breakpoint that has not yet been attached to an instruction.
		/// </summary>
		public void DefineBreakpoint(IExprement expr)
		{
			if (expr is ICallExpression2)
			{
				_BreakpointToAdd = (expr as ICallExpression2).SetCallBreakpoint(0, BreakpointPosition.START);
			}
			else
			{
				_BreakpointToAdd = _adapter.SetBreakpoint(expr, 0, BreakpointPosition.START);
			}
		}

		#region Optimizations

		/// <summary>
		/// Repeats until a full pass changes nothing: shortening one branch removes 2 bytes, which
		/// can bring other branches spanning that code into short range. Branches only ever go from
		/// long to short, so the loop ends after at most one pass per branch plus one.
		/// </summary>
		private void OptimizeJumpInstructions()
		{
			Label lbl;
			int[] iaUsages;
			int iDefinition, iInstr;
			int nDistance;
			BranchInstruction jump;
			bool bNotFinished;
			ICollection keys = _htLabels.Values;

			do
			{
				bNotFinished = false;
				foreach (var item in keys)
				{
					lbl = (Label)item;
					iaUsages = lbl.Usages;
					iDefinition = lbl.InstructionIndex;

					// next instruction is a potential location for a long jump
					// if that is changed we need to do these optimizations once more
					for (int i = 0; i < iaUsages.Length; i++)
					{
						// Every usage index must point at a BranchInstruction; anything else
						// asserts.
						jump = _alCompiledEntries[iaUsages[i]] as BranchInstruction;
						_codeTI.Assert(jump != null, "Invalid label");

						nDistance = GetDistance(iDefinition, iaUsages[i]);

						if (!jump.ShortBranch && BranchInstruction.IsShort(nDistance))
						{
							jump.ShortBranch = true;
							bNotFinished = true; // repeat the optimization until there are no further optimizations to do
						}
					}
				}
			} while (bNotFinished);
		}

		/// <summary>
		/// When an FPU instruction with delay slots is followed by a non-FPU instruction, one of
		/// its padding NOPs is dropped. This happens at most once per FPU instruction, because it
		/// is forgotten afterwards; a following FPU instruction replaces it instead.
		/// </summary>
		private void OptimizeNOPs()
		{
			CompiledCodeEntry lastInstruction = null;

			foreach (CompiledCodeEntry cce in _alCompiledEntries)
			{
				if (cce.IsInstruction())
				{
					if (lastInstruction != null && !cce.IsFPUInstruction() && lastInstruction.DelaySlots > 0)
					{
						lastInstruction.DelaySlots--;
						lastInstruction = null;
					}

					if (cce.IsFPUInstruction())
						lastInstruction = cce;
				}
			}
		}

		#endregion

		public void Generate(ICompiledPOU cpou, bool bKeepCodeList)
		{
			// The order matters: NOP removal changes sizes, branch shortening depends on those
			// sizes, and ResolveReferences must encode the final distances.
			if (_codeTI.FPU)
			{
				OptimizeNOPs();
			}

			OptimizeJumpInstructions();
			ResolveReferences();

			uint iCurrentOffset = 0;
			_rlRelocationList = new RelocationList();
			_msCodeStream = new MemoryStream();
			BinaryWriter binwriter = new BinaryWriter(_msCodeStream);

			foreach (CompiledCodeEntry cce in _alCompiledEntries)
			{
				// A negative delay count would make CodeSize and WriteCode disagree, so generation
				// stops with an assert and the stream stays partly written.
				if (cce.DelaySlots < 0)
				{
					_codeTI.Assert(false, "Invalid delay slots");
					return;
				}

				cce.WriteCode(binwriter);
				cce.AddRelocation(_rlRelocationList, (int)iCurrentOffset);
				
				#region breakpoints
				var bp = cce.Breakpoint;
				if (bp != null)
				{
					// The breakpoint offset is the byte offset where this entry starts. For
					// example, after a 4-byte Instruction32 and a 2-byte Instruction16, the third
					// entry starts at 6.
					bp.Offset = (int)iCurrentOffset;
					cce.AddBreakpointSuccessors((int)iCurrentOffset);
				}
				#endregion
				
				iCurrentOffset += (uint) cce.CodeSize;

				if (cce.ErrorMessage != null)
				{
					((IExprement)cpou.ParseTree).AddError(cce.ErrorMessage);
				}
			}
			binwriter.Flush();
			_msCodeStream.Flush();

			// After clearing, the list and the label dictionary are null, so disassembly,
			// GetOffset, GetDistance and new labels are no longer available.
			if (!bKeepCodeList)
				ClearListEntries();
		}

		public void ClearListEntries()
		{
			_alCompiledEntries.Clear();
			_alCompiledEntries = null;
			
			_htLabels.Clear();
			_htLabels = null;
		}

		#region Utility Functions

		/// <summary>
		/// Byte offset where entry iIndex starts: sizes 2, 4, 2 give 6 for index 2.
		/// </summary>
		public int GetOffset(int iIndex)
		{
			int iOffset = 0;

			for (int i = 0; i < iIndex; i++)
			{
				CompiledCodeEntry cce = _alCompiledEntries[i];
				iOffset += (int)cce.CodeSize;
			}
			return iOffset;
		}

		/// <summary>
		/// Returns the byte distance from the end of the using entry to the end of the defining
		/// entry, negative for a backward jump. Forward, with sizes 4 (usage at 0), 2, 4
		/// (definition at 2), entries 1 and 2 sum to 6. Swapped (definition 0, usage 2), the same
		/// entries, now including the branch itself, give -6. Equal indices give 0.
		/// </summary>
		public int GetDistance(int iDefinition, int iUsage)
		{
			bool bMultiply = false;
			int iTemp, iStart = iUsage, iEnd = iDefinition;

			if (iUsage > iDefinition)
			{
				bMultiply = true;

				iTemp = iStart;
				iStart = iEnd;
				iEnd = iTemp;
			}


			int iDistance = 0;

			for (int i = iStart + 1; i <= iEnd; i++)
			{
				CompiledCodeEntry cce = _alCompiledEntries[i];
				iDistance += (int)cce.CodeSize;
			}

			if (bMultiply)
				iDistance *= (-1);

			return iDistance;
		}

		public CompiledCodeEntry GetEntry(int i)
		{
			return _alCompiledEntries[i];
		}
		#endregion

		#region internal accesses

		public List<CompiledCodeEntry> Instructions
		{
			get
			{
				return _alCompiledEntries;
			}
		}

		public Dictionary<string, Label> Labels
		{
			get
			{
				return _htLabels;
			}
		}
		#endregion

		private Label FindLabel(string stLabel)
		{
			if (_htLabels.ContainsKey(stLabel))
			{
				return _htLabels[stLabel];
			}
			return null;
		}


		#region Resolution Functions

		/// <summary>
		/// Undefined labels assert but are still processed. Entries of size 0 are skipped; any
		/// other entry that cannot resolve asserts, and among the entry types here that is every
		/// non-branch.
		/// </summary>
		private void ResolveReferences()
		{
			int[] instrIndices;
			int definition;

			foreach (Label label in _htLabels.Values)
			{
				if (!label.Defined)
				{
					string st = string.Format("Label '{0}' not defined", label.LabelString);
					_codeTI.Assert(false, st);
				}

				instrIndices = label.Usages;
				definition = label.InstructionIndex;

				for (int i = 0; i < instrIndices.Length; i++)
				{
					//Distance Calculation + Instruction length correction
					int nDistance = GetDistance(definition, instrIndices[i]);

					CompiledCodeEntry cce = _alCompiledEntries[instrIndices[i]];

					// is instruction really needed? has instruction been eliminated?
					if (cce.CodeSize > 0 && !cce.ResolveLabel(nDistance, label.LabelString, _codeTI))
					{
						string st = string.Format("Unable to resolve label '{0}'", label.LabelString);
						_codeTI.Assert(false, st);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Writes NOP entries produced by CodeNops onto the end of the existing byte stream, so it
		/// needs the stream from Generate or CodeBytes. Only entries that CodeNops adds to this
		/// list past its current count are written, and they get no relocation, breakpoint or label
		/// handling. If the list was already cleared, a temporary one is used and discarded again.
		/// </summary>
		public void PadWithNops(int nSizeBytes)
		{
			// Create instructions on demand
			if (nSizeBytes == 0)
			{
				return;
			}
			BinaryWriter binwriter = new BinaryWriter(_msCodeStream);
			binwriter.Seek(0, SeekOrigin.End);
			int nIndexFirstNop;
			bool bDiscardInstructionsAfterAppending = false;
			if (_alCompiledEntries == null)
			{
				_alCompiledEntries = new List<CompiledCodeEntry>();
				bDiscardInstructionsAfterAppending = true;
			}
			nIndexFirstNop = _alCompiledEntries.Count;
			_codeTI.CPU.CodeNops(nSizeBytes);
			for (int nNopIndex = nIndexFirstNop; nNopIndex < _alCompiledEntries.Count; nNopIndex++)
			{
				_alCompiledEntries[nNopIndex].WriteCode(binwriter);
			}
			if (bDiscardInstructionsAfterAppending)
			{
				_alCompiledEntries.Clear();
				_alCompiledEntries = null;
			}
		}

		/// <summary>
		/// Relocations are already collected during Generate; nothing is added here.
		/// </summary>
		public void FinishRelocations(ICompileContext comcon)
		{
		}
		/// <summary>
		/// Always false; flags are not stored, and SetFlag ignores them.
		/// </summary>
		public bool GetFlag(CompiledCodeFlags flag)
		{
			return false;
		}
		public void SetFlag(CompiledCodeFlags flag, bool bSet)
		{
		}
	}
}
