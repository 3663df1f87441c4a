using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Storage;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    #region class LoadSaveHelper
    /// <summary>
    /// Helper class to load and save IArchivables.
    /// </summary>
    public abstract class LoadSaveHelper
    {
        /// <summary>
        /// Save a custom element as embedded child.
        /// </summary>
        /// <param name="obj">Element to save.</param>
        /// <param name="stream">Stream to write to.</param>
        public static void SaveObject(IArchivable obj, Stream stream)
        {
            IArchiveWriter wr = APEnvironment.CreateBinaryArchiveWriter();
            wr.Initialize(stream, Encoding.Unicode);
            wr.Save(obj);
        }

        /// <summary>
        /// Try to load a custom element.
        /// </summary>
        /// <param name="stream">Stream to load from (must be seekable!)</param>
        /// <returns>Loaded element (if any)</returns>
        public static IArchivable LoadObject(Stream stream)
        {
            Debug.Assert(stream.CanSeek);
            long pos = stream.Position;
            // A stream the default reader cannot read is rewound to its start position and read
            // again with the newer reader. A failure there propagates to the caller.
            try
            {
                IArchiveReader rd = APEnvironment.CreateBinaryArchiveReader();
                rd.Initialize(stream);
                return rd.Load();
            }
            catch
            {
                stream.Position = pos;
                IArchiveReader rd = APEnvironment.CreateNewBinaryArchiveReader();
                rd.Initialize(stream);
                return rd.Load();
            }
        }
    }
    #endregion LoadSaveHelper
}
