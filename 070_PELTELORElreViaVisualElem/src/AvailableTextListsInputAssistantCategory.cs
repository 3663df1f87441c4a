/*
 * Presents one text list as an input assistant category. Its Name is the path it was built with,
 * and its items come from the rows of the text list object that the stored project handle and
 * object GUID point to. Both CollectItems and GetItems read the object anew on each call, so the
 * items follow its current rows.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.TextList;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	public class AvailableTextListsInputAssistantCategory : IInputAssistantCategory, IInputAssistantTextListCategory
	{
		private Guid _gdObject;
		private readonly Int32 _nProjectHandle;

		#region Construction
		public AvailableTextListsInputAssistantCategory(Int32 nProjectHandle, Guid objectGuid, string stCompletePath)
		{
			this.Name = stCompletePath;
			this._nProjectHandle = nProjectHandle;
			this._gdObject = objectGuid;
		}
		#endregion
		#region IInputAssistantTextListCategory Members

		public TextListInputAssistantItem[] CollectItems()
		{
			return this.CollectItems(this._nProjectHandle,this._gdObject);
		}

		#endregion
		#region IInputAssistantCategory Members

		public IInputAssistantItem[] GetItems(bool bStructuredView, Int32 nProjectHandle, Guid objectGuid)
		{
			// The arguments passed in are ignored; the items always come from the handle and GUID
			// given to the constructor.
			TextListInputAssistantItem[] list = this.CollectItems(this._nProjectHandle,this._gdObject);

			return list; 
		}

		public string Name 
		{
			get; set;
		}

		public bool EnableStructuredView 
		{
			get { return false; }
		}
		#endregion

		private TextListInputAssistantItem[] CollectItems(Int32 nRequestingProjHandle, Guid gdrequestingObj)
		{
			IMetaObject textLibMO = APEnvironment.ObjectMgr.GetObjectToRead(nRequestingProjHandle,gdrequestingObj);
			// Stays null when the object is not a text list, so callers then get null rather than
			// an empty array.
			TextListInputAssistantItem[] items = null;
			if (textLibMO.Object is ITextListObject)
			{
				ITextListObject textLibObj = textLibMO.Object as ITextListObject;
				List<TextListInputAssistantItem> list = new List<TextListInputAssistantItem>();

				for (int nCount = 0; nCount < textLibObj.Count; nCount++)
				{
					ITextListRow textListRow = textLibObj.GetTextListRowAt(nCount);
					// Rows without an ID are left out; each kept row becomes an item with its
					// Default text as name and its ID as origin.
					if (!string.IsNullOrEmpty(textListRow.ID))
					{
						list.Add(new TextListInputAssistantItem(textListRow.Default, textListRow.ID));
					}
				}
				items = list.ToArray();
			}
			return items;
		}
	}
}
