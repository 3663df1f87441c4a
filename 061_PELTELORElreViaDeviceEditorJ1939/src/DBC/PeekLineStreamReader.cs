using System;
using System.IO;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC
{
    /// <summary>
    /// Reads a text file line by line and lets the parsers look at the next line before one of them
    /// takes it. Lines come without leading and trailing white space (signal lines are indented in
    /// DBC files). CurrentLine counts the lines taken, so after ReadLine it is the number of the
    /// line just read.
    /// </summary>
    public class PeekLineStreamReader : IDisposable
    {
        private readonly StreamReader _reader;
        private string _peeked;
        private bool _bPeeked;

        public PeekLineStreamReader(string stPath, bool bDetectEncodingFromByteOrderMarks)
        {
            _reader = new StreamReader(AuthFile.OpenRead(stPath), System.Text.Encoding.Default, bDetectEncodingFromByteOrderMarks);
        }

        public int CurrentLine { get; private set; }

        public bool EndOfStream
        {
            get { return !_bPeeked && _reader.EndOfStream; }
        }

        /// <summary>
        /// The next line without taking it; null at the end of the file.
        /// </summary>
        public string PeekLine()
        {
            if (!_bPeeked)
            {
                _peeked = _reader.ReadLine()?.Trim();
                _bPeeked = true;
            }
            return _peeked;
        }

        /// <summary>
        /// Takes the next line; null at the end of the file.
        /// </summary>
        public string ReadLine()
        {
            string line = PeekLine();
            _bPeeked = false;
            _peeked = null;
            if (line != null)
                CurrentLine++;
            return line;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
