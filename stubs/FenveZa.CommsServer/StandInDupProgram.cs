// Stand-in for a drive's user program as the DUP messages tunnelled to the drive reach it. The program's
// information strings and its code and data ids are those of the drive's entry in the network file:
//   <Device Address="127.0.0.9" Kind="Drive" CodeId="{guid}" DataId="{guid}">
//     <ProgramInfo Number="3">Anna</ProgramInfo>   (3: author, 2: version, 6: project name, …)
//   </Device>
// Values written to the program's heap are kept. A frame is the command byte (0 read executable header, 2 write
// heap: offset low byte first, length, value; 1 read heap: offset low byte first, length; 3 read information string:
// its number), then its data; the answer repeats the command byte, with the top bit set for an error (1: not found or
// beyond the heap, 0: command not supported); a drive whose entry names no ids answers the header request with an
// empty frame.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;

namespace FenveZa.CommsServer
{
    public static class StandInDupProgram
    {
        private static readonly ConditionalWeakTable<StandInDrive, byte[]> _heaps = new ConditionalWeakTable<StandInDrive, byte[]>();

        /// <summary>The heap of the drive's program (64 KiB), with the values written to it.</summary>
        public static byte[] Heap(StandInDrive drive) => _heaps.GetValue(drive, d => new byte[0x10000]);

        /// <summary>The program's answer to a DUP frame.</summary>
        public static byte[] Answer(StandInDrive drive, XElement entry, byte[] frame)
        {
            if (frame == null || frame.Length == 0)
                return new byte[0];
            byte command = frame[0];
            switch (command)
            {
                case 0:
                    if (entry.Attribute("CodeId") == null || entry.Attribute("DataId") == null)
                        return new byte[0];
                    return new[] { command }.Concat(Guid.Parse((string)entry.Attribute("CodeId")).ToByteArray())
                        .Concat(Guid.Parse((string)entry.Attribute("DataId")).ToByteArray()).ToArray();
                case 1:
                    if (frame.Length < 4 || (frame[1] | frame[2] << 8) + frame[3] > 0x10000)
                        return Error(command, 1);
                    lock (drive)
                        return new[] { command }.Concat(Heap(drive).Skip(frame[1] | frame[2] << 8).Take(frame[3])).ToArray();
                case 2:
                    int offset = frame[1] | frame[2] << 8, length = frame[3];
                    if (offset + length > 0x10000 || frame.Length < 4 + length)
                        return Error(command, 1);
                    lock (drive)
                        Array.Copy(frame, 4, Heap(drive), offset, length);
                    return new[] { command, (byte)length };
                case 3:
                    string text = entry.Elements("ProgramInfo").Where(e => (int)e.Attribute("Number") == frame[1]).Select(e => e.Value).FirstOrDefault();
                    if (text == null)
                        return Error(command, 1);
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    return bytes.Length > 255 ? Error(command, 2) : new[] { command, (byte)bytes.Length }.Concat(bytes).ToArray();
                default:
                    return Error(command, 0);
            }
        }

        private static byte[] Error(byte command, byte code) => new[] { (byte)(command | 0x80), code };
    }
}
