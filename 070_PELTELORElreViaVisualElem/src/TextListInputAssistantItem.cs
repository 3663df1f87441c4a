/*
 * Represents one text list row in the input assistant. The row's default text serves as both name
 * and qualified name, and its ID is reported as Origin. The item has no children, icon, type,
 * namespace or documentation, and it is always selectable.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	public class TextListInputAssistantItem : IInputAssistantItem6, IInputAssistantItem5, IInputAssistantItem4, IInputAssistantItem3, IInputAssistantItem2, IInputAssistantItem
	{
		#region Fields
		private readonly string _stQualifiedName;
		private readonly string _stOrigin;
		#endregion

		#region Cstr/Dstr
		public TextListInputAssistantItem(string text, string ID)
		{
			this._stQualifiedName = text;
			this._stOrigin= ID;
		}
		#endregion
		#region IInputAssistantItem3 Members

		public bool Selectable
		{
			get{return true;}
		}

		public string HtmlDocumentation
		{
			get {return null;}
		}

		public IInputAssistantItem[] GetItems()
		{
			return new IInputAssistantItem[0];
		}

		public string QualifiedName
		{
			get { return this._stQualifiedName;}
		}

		public string Name
		{
			get { return this._stQualifiedName;}
		}

		public string Type
		{
			get { return null;} 
		}

		public Icon Icon
		{
			get { return null;}
		}

		public System.Drawing.Image Image
		{
			get { return null; }
		}

		public bool GetFlag(ItemFlags itemFlag)
		{
			return false;
		}

		public string GVLPrefix
		{
			get { return string.Empty; }
		}

		public IDirectVariable Address
		{
			get { return null; }
		}

		public IPreCompileContext PreCompileContext
		{
			get { return null; }
		}

		public string Namespace
		{
			get { return null; }
		}

		public string Origin
		{
			get { return _stOrigin; }
		}

		#endregion

		#region IInputAssistantItem4 Members

		/// <summary>
		/// The setter from the older interface drops its value, so Selectable stays true.
		/// </summary>
		bool IInputAssistantItem2.Selectable
		{
			set { }
		}

		#endregion

		#region IInputAssistantItem5 Members

		public string Comment
		{
			get { return string.Empty; }
		}

		#endregion

		#region IInputAssistantItem6 Members

		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (!items.ContainsKey(this.Name))
			{
				// The item adds itself under its Name only when no item holds that name yet, so
				// the first one wins; stAccessPath is not used.
				items[this.Name] = this;
			}
		}

		#endregion
	}
}
