using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// A dialog category for one image pool, named by its namespace-qualified name, which lists the pool's images;
	/// an image is chosen as "Pool.ID".
	/// </summary>
	public class AvailableImagePoolsInputAssistantCategory : IInputAssistantCategory
	{
		private readonly int _nProjectHandle;
		private readonly Guid _gdObject;

		public AvailableImagePoolsInputAssistantCategory(int nProjectHandle, Guid objectGuid, string stName)
		{
			_nProjectHandle = nProjectHandle;
			_gdObject = objectGuid;
			Name = stName;
		}

		public string Name { get; }

		public bool EnableStructuredView => false;

		/// <summary>The images of the pool given to the constructor; the arguments are not used.</summary>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			var items = new List<IInputAssistantItem>();
			IImagePoolObject pool = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _gdObject).Object as IImagePoolObject;
			for (int i = 0; pool != null && i < pool.Count; i++)
				if (!string.IsNullOrEmpty(pool[i].ID))
					items.Add(new ImageItem(pool[i].ID, Name + "." + pool[i].ID));
			return items.ToArray();
		}

		/// <summary>An image of a pool: shown by its ID, chosen by the pool's name and its ID.</summary>
		internal sealed class ImageItem : SingleNameInputAssistentItem, IInputAssistantItem
		{
			public ImageItem(string stName, string stQualifiedName) : base(stName, null)
			{
				QualifiedName = stQualifiedName;
			}

			public new string QualifiedName { get; }
		}
	}

	/// <summary>The dialog category "Default": the image the element's style gives, chosen as "&lt;default&gt;".</summary>
	public class DefaultImagePoolInputAssistantCategory : IInputAssistantCategory
	{
		private readonly IImagePoolItem3 _item;

		public DefaultImagePoolInputAssistantCategory(int nProjectHandle, Guid objectGuid, string stName, System.Drawing.Image defaultImage, IImagePoolItem3 item)
		{
			Name = stName;
			_item = item;
		}

		public string Name { get; }

		public bool EnableStructuredView => false;

		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) =>
			new IInputAssistantItem[] { new AvailableImagePoolsInputAssistantCategory.ImageItem(_item.ID, "<default>") };
	}
}
