using System;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>The frame a step-local frame selection switches and how: to its next, previous, first or last visualization.</summary>
	[TypeGuid("{0C6E2B1A-5D43-4F8E-9A71-3B2D8C4E6F10}")]
	[StorageVersion("3.5.14.0")]
	public enum EStepLocalFrameSelectionAction
	{
		SwitchToNextVisu = 0,
		SwitchToPreviousVisu = 1,
		SwitchToFirstVisu = 2,
		SwitchToLastVisu = 3
	}

	/// <summary>How a global frame selection names the visualization to show: by its name, or by an expression giving the name.</summary>
	public enum GlobalAssignType
	{
		Name = 0,
		Expression = 1
	}

	/// <summary>A local frame selection: the frame element (by its identification) and the index of the visualization it shows.</summary>
	[TypeGuid("{6A1D4F37-2C8B-4E05-B9D6-7E3F1A5C2B48}")]
	[StorageVersion("3.3.0.0")]
	public class SelectedFrameInfo : GenericObject2
	{
		[DefaultSerialization("FrameElement")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageVersion("3.3.0.0")]
		internal Guid guidFrameElement = Guid.Empty;

		[DefaultSerialization("SelectedIndex")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageVersion("3.3.0.0")]
		internal int selectedindex = -1;

		public Guid FrameElement
		{
			get { return guidFrameElement; }
			set { guidFrameElement = value; }
		}

		public int SelectedIndex
		{
			get { return selectedindex; }
			set { selectedindex = value; }
		}

		/// <summary>A frame element and one of its visualizations are selected.</summary>
		public bool Valid => guidFrameElement != Guid.Empty && selectedindex >= 0;

		public void Invalidate()
		{
			guidFrameElement = Guid.Empty;
			selectedindex = -1;
		}
	}

	/// <summary>A step-local frame selection: the frame element (by its identification) and the step it takes.</summary>
	[TypeGuid("{9B3E7C52-1F6A-4D29-8E04-5C7A2D9F1B63}")]
	[StorageVersion("3.5.14.0")]
	public class SelectedStepFrameInfo : GenericObject2
	{
		[DefaultSerialization("FrameElement")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageVersion("3.5.14.0")]
		private Guid _guidFrameElement = Guid.Empty;

		[DefaultSerialization("SelectedAction")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageVersion("3.5.14.0")]
		private EStepLocalFrameSelectionAction _action = EStepLocalFrameSelectionAction.SwitchToNextVisu;

		public Guid FrameElement
		{
			get { return _guidFrameElement; }
			set { _guidFrameElement = value; }
		}

		public EStepLocalFrameSelectionAction SelectedAction
		{
			get { return _action; }
			set { _action = value; }
		}
	}

	/// <summary>
	/// A global frame selection: the visualization every frame of the client shows, named directly or by an expression,
	/// with the index expression of the frame's visualization; the name that an older version stored stays until saved anew.
	/// </summary>
	[TypeGuid("{E2F85A14-7B39-4C6D-A0E1-8D4B6C3F9257}")]
	[StorageVersion("3.3.0.0")]
	public class GlobalFrameSelection : GenericObject2
	{
		[DefaultSerialization("AssignType")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageVersion("3.3.0.0")]
		internal AssignType assignType = AssignType.Directly;

		[DefaultSerialization("AssignDirectly")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageVersion("3.3.0.0")]
		internal string stAssignDirectly = string.Empty;

		[DefaultSerialization("AssignDirectlyOld")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageVersion("3.3.0.0")]
		internal string stAssignDirectlyOld;

		[DefaultSerialization("AssignExpression")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageVersion("3.3.0.0")]
		internal string stAssignExpression = string.Empty;

		[DefaultSerialization("IndexExpression")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageVersion("3.3.0.0")]
		internal string stIndexExpression = string.Empty;

		/// <summary>The kind of assignment: a name is assigned directly.</summary>
		public GlobalAssignType Type
		{
			get { return assignType == AssignType.Directly ? GlobalAssignType.Name : GlobalAssignType.Expression; }
			set { assignType = value == GlobalAssignType.Name ? AssignType.Directly : AssignType.Expression; }
		}

		public string AssignDirectly
		{
			get { return stAssignDirectly; }
			set { stAssignDirectly = value; }
		}

		public string AssignExpression
		{
			get { return stAssignExpression; }
			set { stAssignExpression = value; }
		}

		public string IndexExpression
		{
			get { return stIndexExpression; }
			set { stIndexExpression = value; }
		}
	}

	/// <summary>What a caller hands the frame selection action for a local selection.</summary>
	public interface ILocalFrameSelectionChange
	{
		Guid FrameElement { get; }

		int SelectedIndex { get; }
	}

	/// <summary>What a caller hands the frame selection action for a global selection.</summary>
	public interface IGlobalFrameSelectionChange
	{
		GlobalAssignType Type { get; }

		string AssignDirectly { get; }

		string AssignExpression { get; }

		string IndexExpression { get; }
	}

	/// <summary>What a caller hands the frame selection action for a step-local selection.</summary>
	public interface IStepLocalFrameSelectionChange
	{
		Guid FrameElement { get; }

		EStepLocalFrameSelectionAction SelectedAction { get; }
	}
}
