/*
 * Produces a downloadable file from a text list. It pairs a target file name with a text list
 * object and, when asked, writes the list's dump into an in-memory stream rewound to the start.
 * The constructor only stores both values, so the list's contents are read when FileContent runs,
 * not when the object is built.
 */
using System.IO;
using System.Diagnostics;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmGroup.SyncDownload
{
    internal sealed class TextListFile
    {
        private readonly _3S.ElreVia.TextList.ITextListObject _textList;
        private readonly string _stFileName;

        // Caller has to make sure that TextList is up to date

        internal TextListFile(string stFilename, _3S.ElreVia.TextList.ITextListObject textList)
        {
            Debug.Assert(null != textList, "textList != null");
            Debug.Assert(!string.IsNullOrEmpty(stFilename), "!string.IsNullOrEmpty(stFilename)");
            _stFileName = stFilename;
            _textList = textList;
        }

        internal Stream FileContent()
        {
            Stream stream = new _3S.ElreVia.Utilities.ChunkedMemoryStream();
            // UTF-16 is used when the option asks for Unicode strings; otherwise Encoding.Default
            // is used.
            System.Text.Encoding enc = OptionsHelper.UseUnicodeStrings ? System.Text.Encoding.Unicode : System.Text.Encoding.Default;
            StreamWriter stmWriter = new StreamWriter(stream, enc);

            // Text list objects that implement the newer interface are dumped with ';' as the
            // separator; all others use the plain dump.
            _3S.ElreVia.TextList.ITextListObject4 textList4 = _textList as _3S.ElreVia.TextList.ITextListObject4;
            if (null != textList4)
                textList4.Dump(stmWriter, ';');
            else
                _textList.Dump(stmWriter);

            // The writer buffers text, so it must be flushed before rewinding or the stream could
            // come back short. It is not disposed, because disposing a StreamWriter closes the
            // stream being returned.
            stmWriter.Flush();
            stream.Flush();

            // The stream is rewound so the caller reads the dump from its first byte.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        internal string FileName
        {
            get { return _stFileName; }
        }
    }
}
