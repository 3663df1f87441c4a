using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The input action that runs a list of commands (<see cref="ExecuteCommandItem"/>: client or
	/// PLC program, recipe commands, Print, Navigate to URL), one after the other.
	/// </summary>
	public class ExecuteCommandInputAction : GenericObject2, IInputAction
	{
		[DefaultSerialization("CommandList")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ExecuteCommandList _commandList = new ExecuteCommandList();

		public ExecuteCommandList CommandList => _commandList;

		/// <summary>The action has no control of its own: its commands are set through <see cref="CommandList"/>.</summary>
		public void Load(Control control, IVisualElem elem)
		{
		}

		public void Save(Control control)
		{
		}

		/// <summary>A copy has copies of the commands.</summary>
		public override object Clone()
		{
			var clone = (ExecuteCommandInputAction)base.Clone();
			clone._commandList = new ExecuteCommandList();
			foreach (ExecuteCommandItem item in _commandList)
				clone._commandList.Add(item == null ? null : (ExecuteCommandItem)item.Clone());
			return clone;
		}

		/// <summary>The code of the commands, one after the other.</summary>
		public string GenerateSTCode(IInputCodeGenerationData data) =>
			string.Concat(_commandList.Select((item, i) => item?.GenerateSTCode(i, data.BasePosition, data as IInputCodeGenerationData2)));
	}

	/// <summary>The commands of an <see cref="ExecuteCommandInputAction"/>, in the order they run.</summary>
	public class ExecuteCommandList : List<ExecuteCommandItem>
	{
		public void RemoveItem(int nIndex) => RemoveAt(nIndex);
	}

	/// <summary>
	/// How the project compare accepts a difference of a command or of a command's parameter: as
	/// the new value of that command (parameter) in the action, where both sides have it.
	/// </summary>
	internal sealed class InputExecuteCommandBehaviourOverride : IInputActionDiffBehaviourOverride
	{
		internal static readonly InputExecuteCommandBehaviourOverride Singleton = new InputExecuteCommandBehaviourOverride();

		private InputExecuteCommandBehaviourOverride()
		{
		}

		public bool CanAcceptSingle(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection)
		{
			return selection.Left is IInputActionDiffBehaviourOverrideNode && selection.Right is IInputActionDiffBehaviourOverrideNode;
		}

		public bool AcceptSingle(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection)
		{
			if (!CanAcceptSingle(provider, selection))
				return false;
			provider.ModificationsTable.AcceptValueModification(selection);
			return true;
		}

		public bool CanAcceptBlock(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection)
		{
			return CanAcceptSingle(provider, selection);
		}

		public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection)
		{
			return new[] { new KeyValuePair<IDiffGenericNodePair, bool>(selection, AcceptSingle(provider, selection)) };
		}
	}
}
