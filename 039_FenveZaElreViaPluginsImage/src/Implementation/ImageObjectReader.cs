/*
 * Holds one raw uploaded byte array and pulls an embedded source-code block out of it on request.
 * Load must run first, and only once. SourceCodeData runs ResolveSourceCode, which looks for a
 * 4-byte token, reads a 4-byte length that follows it, and copies that many bytes. The result is
 * cached, but a null result is not, so the search repeats on each access while no token is found.
 */
using _3S.ElreVia;
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Plugins.Image;
using FenveZa.MachineControlStudio.Common.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FenveZa.Elrevia.Plugins.Image.Implementation
{
    [TypeGuid("{C51C2674-F8CF-45CE-9BD5-116696224305}")]
    internal class ImageObjectReader : IImageObjectReader
    {

       

        byte[] _bytes = null;
        byte[] _sourcecode = null;
       

        /// <summary>
        /// Reports false for an empty array even after Load, yet a second Load is still rejected
        /// because _bytes is not null.
        /// </summary>
        public bool IsLoaded
        {
            get { return (_bytes != null && _bytes.Length > 0); }
        }

        public void Load(byte[] rawUploadedData)
        {
            if (rawUploadedData == null) { throw new ArgumentNullException("rawUploadedData"); }
            if (_bytes != null) { throw new InvalidOperationException("The reader is already been loaded with data."); }
            _bytes = rawUploadedData;
        }

        public ImageFlags ImageFlags
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Reading this runs the token search, so it needs Load to have supplied the bytes.
        /// </summary>
        public bool HasSourcecode
        {
            get { return (SourceCodeData != null); }
        }

        public IEnumerable<IMenuObject> CustomMenus
        {
            get { throw new NotImplementedException(); }
        }

        public IEnumerable<IProgramInformation> ProgramInformationStrings
        {
            get { throw new NotImplementedException(); }
        }

        public byte[] Program
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public byte[] SourceCodeData { get { return (_sourcecode ?? (_sourcecode = ResolveSourceCode())); } }

        private byte[] ResolveSourceCode()
        {
            // BitConverter writes the token in host byte order; reversing it gives
            // most-significant-byte-first order on a little-endian host, which is the order
            // searched for.
            byte[] token = SwapByteArray(BitConverter.GetBytes(0x18A5B4C5));
            // Look for the token that indicates that the sourcecode will be contained in the program
            int srcCodeLocation = IndexOf(_bytes, token) + 4; //  value + 4 because we look at the (SOURCETOKEN + SIZEOFSRCDATA + SRC)

            // IndexOf returns -1 when the token is absent, making srcCodeLocation 3, so this test
            // fails. For a token at index 10, the length is read from bytes 14 to 17 and the data
            // starts at 18.
            if (srcCodeLocation >= 4)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Get the srcCodeLength
                    byte[] srcCodeSegmentLength = new byte[4];
                    for (int i = 0; i < 4; i++)
                        srcCodeSegmentLength[i] = _bytes[srcCodeLocation + i];
                    // The length bytes are reversed back before BitConverter reads them, so they
                    // are taken as big-endian. Convert.ToInt32 throws OverflowException for a
                    // value above int.MaxValue.
                    int srcCodeLength = Convert.ToInt32(BitConverter.ToUInt32(SwapByteArray(srcCodeSegmentLength), 0));

                    // Read the srcCodeData
                    ms.Write(_bytes, srcCodeLocation + 4, srcCodeLength);
                    return ms.ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a new array in reverse order and leaves the input unchanged; {1,2,3,4} becomes
        /// {4,3,2,1}.
        /// </summary>
        private static byte[] SwapByteArray(byte[] abByte)
        {
            byte[] abRealByte = new byte[abByte.Length];
            for (int y = 0, x = abByte.Length - 1; y < abByte.Length; y++, x--)
                abRealByte[x] = abByte[y];
            return abRealByte;
        }

        /// <summary>
        /// Returns the index of the first match, found by comparing byte by byte at each start
        /// position. Returns -1 when no match is found or when the pattern is longer than the
        /// array.
        /// </summary>
        private static int IndexOf(byte[] arrayToSearchThrough, byte[] patternToFind)
        {
            if (patternToFind.Length > arrayToSearchThrough.Length)
                return -1;
            for (int i = 0; i < arrayToSearchThrough.Length - patternToFind.Length; i++)
            {
                bool found = true;
                for (int j = 0; j < patternToFind.Length; j++)
                {
                    if (arrayToSearchThrough[i + j] != patternToFind[j])
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
