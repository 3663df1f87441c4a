// Stand-in for the host platform: an image pool: the images of a project by their IDs (file names only, no image
// data). Below an application it serves that application's objects; at the top of a project it is a global pool.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ImagePool;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{3A9C0E51-7B24-4F86-9D13-58E2C6B7A041}")]
    public class ImagePoolObject : PlainObject, IGlobalImagePoolObject
    {
        public List<ImagePoolItem> Items { get; private set; } = new List<ImagePoolItem>();

        public void AddImage(string stID, string stFileName) => Items.Add(new ImagePoolItem(stID, stFileName, Items.Count + 1));

        public IImagePoolItem GetImagePoolItemFromID(string stID) =>
            Items.FirstOrDefault(i => string.Equals(i.ID, stID, StringComparison.OrdinalIgnoreCase));

        public override object Clone()
        {
            var clone = (ImagePoolObject)base.Clone();
            clone.Items = new List<ImagePoolItem>(Items);
            clone.MetaObject = null;
            return clone;
        }

        public int Count => Items.Count;

        public IImagePoolItem this[int nIndex] => Items[nIndex];

        public class ImagePoolItem : IImagePoolItem3
        {
            public ImagePoolItem(string stID, string stFileName, int nItemId)
            {
                ID = stID;
                FileName = stFileName;
                ItemId = nItemId;
            }

            public string ID { get; }

            public string FileName { get; }

            public string FileID => ID + "|" + FileName;

            public int ItemId { get; }

            /// <summary>The image read from its file when asked.</summary>
            public IImageInfo ImageInfo => new FileImageInfo(FileName);
        }

        private sealed class FileImageInfo : IImageInfo
        {
            private readonly string _stFileName;

            public FileImageInfo(string stFileName) => _stFileName = stFileName;

            /// <summary>A copy of the image in the file (the file is not kept open); null where it is missing or no image System.Drawing reads.</summary>
            public System.Drawing.Image Image
            {
                get
                {
                    if (string.IsNullOrEmpty(_stFileName) || !System.IO.File.Exists(_stFileName))
                        return null;
                    try
                    {
                        using (var stream = System.IO.File.OpenRead(_stFileName))
                        using (var image = System.Drawing.Image.FromStream(stream))
                            return new System.Drawing.Bitmap(image);
                    }
                    catch (ArgumentException)
                    {
                        return null;
                    }
                }
            }
        }

        public System.Drawing.Image GetImageFromID(string stID)
        {
            IImagePoolItem item = GetImagePoolItemFromID(stID);
            if (item == null || string.IsNullOrEmpty(item.FileName) || !System.IO.File.Exists(item.FileName))
                return null;
            using (var stream = System.IO.File.OpenRead(item.FileName))
                return new System.Drawing.Bitmap(System.Drawing.Image.FromStream(stream));
        }

        public IImagePoolItem GetImagePoolItem(int nIndex) => this[nIndex];
    }
}
