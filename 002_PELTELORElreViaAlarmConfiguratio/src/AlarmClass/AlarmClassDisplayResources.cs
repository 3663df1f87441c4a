/*
 * Describes the fonts and the image pool images that alarm class display options refer to, in a
 * form that can be compared and collected. A font is equal to another, and hashes alike, when
 * name, size and style agree. ReferencedImagePool gathers the images of one pool, each tagged with
 * the alarm class using it. AddItemsIfNotExisting merges another pool's images into this one and
 * keeps the first description seen for each image ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass
{
    /// <summary>A font of the display options; fonts are equal when name, size and style are.</summary>
    internal sealed class AlarmFontDescription : IAlarmFontDescription
    {
        internal AlarmFontDescription(string stName, float fSize, int iStyle)
        {
            Name = stName;
            Size = fSize;
            Style = iStyle;
        }

        public string Name { get; }

        public float Size { get; }

        public int Style { get; }

        /// <summary>
        /// Size is compared with ==, so 10f and 10.0001f make different fonts, and names compare
        /// ordinally and case-sensitively.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is AlarmFontDescription other && Name == other.Name && Size == other.Size && Style == other.Style;

        /// <summary>
        /// XORs the three parts, and a null name hashes like an empty one, so fonts that Equals
        /// calls equal always get equal hashes.
        /// </summary>
        public override int GetHashCode() => (Name ?? string.Empty).GetHashCode() ^ Size.GetHashCode() ^ Style;
    }

    /// <summary>An image of an image pool that display options use.</summary>
    internal sealed class ImagePoolItemDescription
    {
        internal ImagePoolItemDescription(string stImageID, string stFileName, IAlarmClassObject alarmClass)
        {
            ImageID = stImageID;
            FileName = stFileName;
            AlarmClass = alarmClass;
        }

        public string ImageID { get; }

        public string FileName { get; }

        public IAlarmClassObject AlarmClass { get; }
    }

    /// <summary>The images of one image pool that display options use, each once.</summary>
    internal sealed class ReferencedImagePool : IReferencedImagePool
    {
        private readonly List<ImagePoolItemDescription> _items = new List<ImagePoolItemDescription>();

        internal ReferencedImagePool(IImagePoolObject imagePool)
        {
            // Only the pool's name is kept, not the pool object.
            ImagePoolName = imagePool.MetaObject.Name;
        }

        public string ImagePoolName { get; }

        public IEnumerable<ImagePoolItemDescription> ImagePoolItems => _items;

        /// <summary>
        /// Linear, case-sensitive scan of the collected items.
        /// </summary>
        internal bool ContainsImage(string stImageID) => _items.Any(i => i.ImageID == stImageID);

        /// <summary>
        /// Adds without checking ContainsImage, so keeping each image once relies on calling
        /// ContainsImage first.
        /// </summary>
        internal void Add(IImagePoolItem item, IAlarmClassObject alarmClass) => _items.Add(new ImagePoolItemDescription(item.ID, item.FileName, alarmClass));

        public void AddItemsIfNotExisting(IReferencedImagePool other)
        {
            // Casts other, so an IReferencedImagePool of another class throws
            // InvalidCastException. Pool names are not compared, and a merged item keeps the alarm
            // class it was first recorded with.
            foreach (ImagePoolItemDescription item in ((ReferencedImagePool)other)._items)
                if (!ContainsImage(item.ImageID))
                    _items.Add(item);
        }
    }
}
