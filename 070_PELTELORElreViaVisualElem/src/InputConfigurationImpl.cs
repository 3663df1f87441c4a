using System;
using System.Linq;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// An element's input configuration: its configured complex inputs and input events; an element
	/// with neither but a tooltip has the standard handling (its tooltip is shown).
	/// </summary>
	internal sealed class InputConfigurationImpl : IInputConfiguration
	{
		internal InputConfigurationImpl(IComplexInput[] complexInputs, IInputEvent[] inputEvents, GenericVisualElem elem)
		{
			ComplexInputs = complexInputs ?? new IComplexInput[0];
			InputEvents = inputEvents ?? new IInputEvent[0];
			Element = elem;
		}

		internal InputConfigurationImpl(bool bStandardHandling, GenericVisualElem elem)
			: this(null, null, elem)
		{
			StandardHandling = bStandardHandling;
		}

		private InputConfigurationImpl()
			: this(null, null, null)
		{
		}

		/// <summary>
		/// An element without input configuration: whether it gets the standard handling is decided
		/// later, when its code is generated from the tree.
		/// </summary>
		internal static InputConfigurationImpl GetButNotYetDecidedAboutStdHandling(ITypeNodeTree tnt)
		{
			return new InputConfigurationImpl { DescriptionTree = tnt };
		}

		public IInputEvent[] InputEvents { get; }

		public IComplexInput[] ComplexInputs { get; }

		internal GenericVisualElem Element { get; }

		internal bool StandardHandling { get; private set; }

		internal ITypeNodeTree DescriptionTree { get; private set; }

		public bool StandardInputhandling => StandardHandling;
	}

	/// <summary>An event of an element with the input actions configured for it, and the element's method that runs them.</summary>
	internal sealed class InputEvent : IInputEvent
	{
		internal InputEvent(IInputAction[] actions, string stEventName)
			: this(actions, null, stEventName)
		{
		}

		internal InputEvent(IInputAction[] actions, string stMethodName, string stEventName)
		{
			Actions = actions ?? new IInputAction[0];
			MethodName = stMethodName;
			EventName = stEventName;
		}

		public string EventName { get; }

		public IInputAction[] Actions { get; }

		/// <summary>The element's method for the event; null where the element has none.</summary>
		internal string MethodName { get; }
	}

	/// <summary>Finds the element's methods for its events (a method of its function block named as the event).</summary>
	internal sealed class InputEventHelper
	{
		private readonly string[] _methods;

		private InputEventHelper(string[] methods)
		{
			_methods = methods;
		}

		internal static InputEventHelper CreateInstance(GenericVisualElem elem)
		{
			var sign = elem.Signature;
			string[] methods = sign == null ? new string[0]
				: LanguageModelUtilities.GetSubSignatures(sign, false).Select(s => s.OrgName ?? s.Name).ToArray();
			return new InputEventHelper(methods);
		}

		/// <summary>The method named as the event (case ignored); null where there is none.</summary>
		internal string MethodFromEvent(string stEvent)
		{
			return _methods.FirstOrDefault(m => string.Equals(m, stEvent, StringComparison.OrdinalIgnoreCase));
		}
	}

	/// <summary>What the input configuration's property edits: an event and the actions configured for it.</summary>
	internal sealed class InputEditorData
	{
		internal InputEditorData(string stEvent, IInputAction[] actions)
		{
			configurationEvent = stEvent;
			selectedActions = actions ?? new IInputAction[0];
		}

		/// <summary>The event's name (e.g. OnMouseDown).</summary>
		internal readonly string configurationEvent;

		internal IInputAction[] selectedActions;

		/// <summary>Copies of the actions, kept by the element apart from the editor's.</summary>
		internal IInputAction[] SelectedActionsCloned => selectedActions.Select(a => (IInputAction)a.Clone()).ToArray();

		public override string ToString() => string.Join(", ", selectedActions.Select(a => GenericInputActionTreeTableViewEditor.GetActionName(a)));
	}
}
