/*
 * Collects file paths and deletes them on Dispose, reporting progress when a callback is given.
 * Delete errors are ignored, and the set is emptied so a second Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using _3S.ElreVia.Core;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    internal sealed class TempFileCleaner : IDisposable
    {
        public TempFileCleaner(IProgressCallback progress)
            : this(false, progress)
        {
        }

        /// <summary>
        /// Paths are compared with the default case-sensitive comparer, so the same file with
        /// different casing counts as two entries.
        /// </summary>
        private readonly HashSet<string> _files = new HashSet<string>();

        readonly IProgressCallback _progress;

        public TempFileCleaner(bool allowDuplicates = false, IProgressCallback progress = null)
        {
            this._progress = progress;
            this.AllowDuplicates = allowDuplicates;
        }

        public bool AllowDuplicates { get; private set; }

        public void Add(string file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            var added = _files.Add(file);
            // A duplicate is stored only once either way; AllowDuplicates only decides whether it
            // throws.
            if (!added && !AllowDuplicates)
            {
                throw new ArgumentException(@"file " + file + @" added twice!");
            }
        }

        public void Add(FileInfo file) => Add(file.FullName);

        public void Dispose()
        {
            if (_files.Count == 0) { return; }

            _progress?.NextTask(Resources.CleaningUpTemporaryFilesProgressMessage, _files.Count, "");
            foreach (var file in _files)
            {
                _progress?.TaskProgress(Path.GetFileName(file));
                // Any exception from checking or deleting one file is swallowed so the other files
                // still get deleted.
                try
                {
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
                catch (Exception)
                {
                    // nothing
                }
            }
            _files.Clear();
        }
    }
}
