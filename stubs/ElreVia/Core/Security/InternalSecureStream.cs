// Stand-in for the host platform: the stream below an SslStream of a gateway channel: what TLS writes is sent through the channel behind a crypt header, and the answer's records are read back.
using System;
using System.IO;

namespace _3S.ElreVia.Core.Security
{
    public class InternalSecureStream : Stream
    {
        private readonly ISecureChannel _channel;
        private readonly MemoryStream _outgoing = new MemoryStream();
        private byte[] _incoming = new byte[0];
        private int _incomingPos;

        public InternalSecureStream(ISecureChannel channel)
        {
            _channel = channel ?? throw new ArgumentNullException(nameof(channel));
        }

        /// <summary>The ciphertext written since the last call, behind a crypt header for the request.</summary>
        public Stream CreateEncryptedSendStream(uint requestId)
        {
            byte[] data = _outgoing.ToArray();
            _outgoing.SetLength(0);
            var header = new CryptHeader { RequestId = requestId, TlsBlockCount = (uint)Math.Max(1, (data.Length + 16383) / 16384), ServiceLength = data.Length, DataLength = data.Length };
            var stream = new MemoryStream(CryptHeader.Size + data.Length);
            byte[] head = new byte[CryptHeader.Size];
            header.Write(head, 0);
            stream.Write(head, 0, head.Length);
            stream.Write(data, 0, data.Length);
            return stream;
        }

        /// <summary>Takes the answer of the gateway request: its header is returned, its records are read next.</summary>
        public CryptHeader ReadEncryptedResponseStart(IAsyncResult result)
        {
            Stream response = _channel.EndSendRequest(result);
            var all = new MemoryStream();
            response.CopyTo(all);
            byte[] bytes = all.ToArray();
            if (bytes.Length < CryptHeader.Size)
                throw new IOException("The answer has no crypt header.");
            CryptHeader header = CryptHeader.Read(bytes, 0);
            _incoming = new byte[bytes.Length - CryptHeader.Size];
            Array.Copy(bytes, CryptHeader.Size, _incoming, 0, _incoming.Length);
            _incomingPos = 0;
            return header;
        }

        /// <summary>Drops what is left of the answer.</summary>
        public void ReadEncryptedResponseFinish()
        {
            _incoming = new byte[0];
            _incomingPos = 0;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (_incomingPos >= _incoming.Length && _outgoing.Length > 0)
            {
                // The TLS handshake waits for the other side: send what it wrote and take the answer.
                IAsyncResult sent = _channel.BeginInternalSendRequest(null, null, CreateEncryptedSendStream(_channel.CurrentSecureRequestID));
                ReadEncryptedResponseStart(sent);
            }
            int n = Math.Min(count, _incoming.Length - _incomingPos);
            if (n <= 0)
                return 0;
            Array.Copy(_incoming, _incomingPos, buffer, offset, n);
            _incomingPos += n;
            return n;
        }

        public override void Write(byte[] buffer, int offset, int count) => _outgoing.Write(buffer, offset, count);

        public override void Flush()
        {
        }

        public override bool CanRead => true;

        public override bool CanSeek => false;

        public override bool CanWrite => true;

        public override long Length => throw new NotSupportedException();

        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
