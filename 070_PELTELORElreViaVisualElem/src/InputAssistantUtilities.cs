using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>The input assistant and code completion of the property view's editors of an element.</summary>
	internal static class InputAssistantUtilities
	{
		/// <summary>
		/// The categories of the unit conversions the object's application holds; null where it
		/// holds none (the unit conversion object is not in the build, so no application holds one).
		/// </summary>
		internal static IInputAssistantCategory[] FillConversionCategory(int nProjectHandle, Guid guidObject)
		{
			return null;
		}

		/// <summary>The project and the application whose variables an expression of the object names.</summary>
		internal static void GetIntellisenseContext(int nProjectHandle, Guid guidObject, out int nProjectHandleForContext, out Guid guidApplication)
		{
			nProjectHandleForContext = nProjectHandle;
			guidApplication = nProjectHandle >= 0 && guidObject != Guid.Empty ? Utilities.GetApplicationGuid(nProjectHandle, guidObject) : Guid.Empty;
		}

		/// <summary>The completion of an access path: the identifiers below it in the object's application (with keywords).</summary>
		internal static void GeneralIntellisenseCallbackHelper(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate,
			int nProjectHandle, Guid guidObject, bool bSupportIndexPlaceholder, string stCurrentContent)
		{
			GetIntellisenseContext(nProjectHandle, guidObject, out _, out Guid guidApplication);
			IIdentifierInfo[] infos = new IIdentifierInfo[0];
			if (guidApplication != Guid.Empty)
				infos = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication)?.FindSubelements(Guid.Empty, stAccessPath ?? string.Empty, FindSubelementsFlags.None, out _) ?? infos;
			texts = infos.Select(i => i.Name).ToArray();
			descriptions = infos.Select(i => i.Comment ?? string.Empty).ToArray();
			icons = new Icon[texts.Length];
			bIncludeKeywordsIfAppropriate = true;
		}

		/// <summary>The completion from the categories given: the names of their items (no keywords).</summary>
		internal static void GeneralIntellisenseCallbackHelperForSpecificCategory(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate,
			int nProjectHandle, Guid guidObject, bool bSupportIndexPlaceholder, IInputAssistantCategory[] categories)
		{
			var items = new List<IInputAssistantItem>();
			foreach (IInputAssistantCategory category in categories ?? new IInputAssistantCategory[0])
				items.AddRange(category.GetItems(false, nProjectHandle, guidObject));
			texts = items.Select(i => i.Name).ToArray();
			descriptions = items.Select(i => i.Type ?? string.Empty).ToArray();
			icons = items.Select(i => i.Icon).ToArray();
			bIncludeKeywordsIfAppropriate = false;
		}

		/// <summary>
		/// Puts a single-line IEC editor in place of the text box and its input assistant button: it takes the text box's
		/// name, text, place and the input assistant's categories (the button's job).
		/// </summary>
		internal static _3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor ReplaceControlsWithSingleLineIecTextEditor(System.Windows.Forms.TextBox textBox, System.Windows.Forms.Button button,
			IInputAssistantCategory[] categories, _3S.ElreVia.IECTextEditor.IntelliSenseItemsCallback callback, int nProjectHandle, Guid guidObject)
		{
			_3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor editor = APEnvironment.CreateSingleLineIECTextEditor();
			editor.Text = textBox.Text;
			editor.Bounds = Rectangle.Union(textBox.Bounds, button.Bounds);
			editor.InputAssistantCategories = categories;
			editor.Control.Name = textBox.Name;
			System.Windows.Forms.Control parent = textBox.Parent;
			parent.Controls.Add(editor.Control);
			parent.Controls.SetChildIndex(editor.Control, parent.Controls.GetChildIndex(textBox));
			parent.Controls.Remove(textBox);
			parent.Controls.Remove(button);
			return editor;
		}

		/// <summary>As <see cref="ReplaceControlsWithSingleLineIecTextEditor"/>, for an object outside an application (the
		/// categories name their own context).</summary>
		internal static _3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(System.Windows.Forms.TextBox textBox, System.Windows.Forms.Button button,
			IInputAssistantCategory[] categories, _3S.ElreVia.IECTextEditor.IntelliSenseItemsCallback callback, int nProjectHandle, Guid guidObject) =>
			ReplaceControlsWithSingleLineIecTextEditor(textBox, button, categories, callback, nProjectHandle, guidObject);

		internal static void EnableIecTextEditor(bool bEnable, _3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor editor)
		{
			editor.Control.Enabled = bEnable;
		}

		/// <summary>The date and time category: the codes a date and time format is written in.</summary>
		internal static IInputAssistantCategory[] FillDateTimeCategory()
		{
			string[] codes = { "yyyy", "yy", "MMMM", "MMM", "MM", "dddd", "ddd", "dd", "HH", "hh", "mm", "ss", "fff", "tt" };
			return new IInputAssistantCategory[] { new TypesInputAssistentCategory("Date and time", codes.Select(c => (IInputAssistantItem)new SingleNameInputAssistentItem(c, null)).ToArray()) };
		}
	}
}
