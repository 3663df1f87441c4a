using System;
using System.IO;
using System.Threading.Tasks;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// A file of the web visualization's online mode that is an image embedded in an image pool (the item of its file
	/// id), read from the pool when its content is asked for (an empty stream where the pool no longer has it).
	/// </summary>
	internal class EmbeddedImageBasedWebvisuFile : IWebvisuFile
	{
		private readonly string _stFileId;
		private readonly int _nProjectHandle;
		private readonly Guid _gdImagePool;

		internal EmbeddedImageBasedWebvisuFile(string stFileName, string stFileId, int nProjectHandle, Guid gdImagePool)
		{
			FileName = stFileName;
			_stFileId = stFileId;
			_nProjectHandle = nProjectHandle;
			_gdImagePool = gdImagePool;
		}

		public string FileName { get; }

		public object GetContent()
		{
			byte[] data = null;
			if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _gdImagePool)
				&& APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _gdImagePool).Object is IImagePoolObject imagePool)
			{
				for (int i = 0; i < imagePool.Count && data == null; i++)
				{
					IImagePoolItem item = imagePool[i];
					if (item.FileID == _stFileId)
						data = Utilities.GetFileReferenceByItem(item, _nProjectHandle, _gdImagePool)?.GetPhysicalData();
				}
			}
			return Task.FromResult<Stream>(new MemoryStream(data ?? new byte[0], false));
		}
	}
}
