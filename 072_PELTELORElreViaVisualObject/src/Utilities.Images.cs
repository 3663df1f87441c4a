using System;
using System.IO;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualObject
{
	internal static partial class Utilities
	{
		/// <summary>
		/// The file of an image of the image pool (the project's handle, the pool's guid): the path after '|' in its
		/// file ID (its file name where the ID has none); null where it names no file.
		/// </summary>
		internal static IFileReference GetFileReferenceByItem(IImagePoolItem item, int nProjectHandle, Guid gdImagePool)
		{
			string stPath = null;
			string[] fileId = (item.FileID ?? string.Empty).Split('|');
			if (fileId.Length > 1)
				stPath = fileId[1];
			if (string.IsNullOrEmpty(stPath))
				stPath = item.FileName;
			return string.IsNullOrEmpty(stPath) ? null : new ImageFileReference(stPath);
		}

		/// <summary>An image's file on disk: referenced under its name ('\' between folders), its content read from it.</summary>
		private sealed class ImageFileReference : IFileReference
		{
			private readonly string _stPath;

			internal ImageFileReference(string stPath)
			{
				_stPath = stPath;
			}

			public string GetAbsolutePath(bool bResolvePlaceholders) =>
				bResolvePlaceholders ? Path.GetFullPath(Environment.ExpandEnvironmentVariables(_stPath)) : _stPath;

			public string RelativePath => Path.IsPathRooted(_stPath) ? Path.GetFileName(_stPath) : _stPath.Replace('/', '\\');

			public byte[] GetPhysicalData()
			{
				string stPath = GetAbsolutePath(true);
				return File.Exists(stPath) ? File.ReadAllBytes(stPath) : null;
			}

			public bool Embedded => false;
		}
	}
}
