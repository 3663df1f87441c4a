/*
 * Wraps the base text list input assistant around a given text box, which the constructor stores
 * and marks as set from outside. The TextBoxWorking setter swaps the box but ignores null, so a
 * box is always kept.
 */
using System.Windows.Forms;
using _3S.ElreVia.InputAssistant;
using System;
using _3S.ElreVia.TextDocument;
using _3S.ElreVia.VisuGenerated;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// A text list input assistant working on a given text box.
    /// </summary>
    public class InputAssistantTextListEditor : InputAssistantTextList
	{

		public InputAssistantTextListEditor(System.Windows.Forms.TextBox textBox, int projectHandle, Guid objGuid): base(projectHandle, objGuid)
		{
			this._textBox = textBox;
			_xTextBoxSetFromOutside = true;
		}

		public System.Windows.Forms.TextBox TextBoxWorking
		{
			get
			{
				return _textBox;
			}
			set
			{
				if (value != null)
				{
					_textBox = value;
				}
			}
		}

	}
}
