// Stand-in for the host platform: an application as the online manager sees it. No application is
// logged in under the stand-in; its download is the code that the language-model manager
// generated for it last, and the download's CRC file goes beside the file it is written to.
using System;
using System.IO;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    public class OnlineApplication : IOnlineApplication
    {
        public OnlineApplication(Guid applicationGuid, IOnlineDevice onlineDevice)
        {
            ApplicationGuid = applicationGuid;
            OnlineDevice = onlineDevice;
        }

        public Guid ApplicationGuid { get; }

        public bool IsLoggedIn => false;

        public IOnlineDevice OnlineDevice { get; }

        public void StreamDownloadCommand(BinaryWriter writer)
        {
            byte[] code = ((LanguageModelManager)SystemInstances.LanguageModelMgr).GetGeneratedCode(ApplicationGuid)
                ?? throw new InvalidOperationException("The application has no generated code: build it first.");
            writer.Write(code);
            writer.Flush();
            if (writer.BaseStream is FileStream file)
                File.WriteAllBytes(Path.ChangeExtension(file.Name, ".crc"), BitConverter.GetBytes(Crc32(code)));
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
