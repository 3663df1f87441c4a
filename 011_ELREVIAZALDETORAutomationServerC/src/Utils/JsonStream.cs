/*
 * Extension methods that move objects to and from UTF-8 JSON on streams, using a default
 * Newtonsoft serializer.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    public static class JsonStream
    {
        [return: MaybeNull]
        public static T FromJsonStream<T>(this Stream stream)
        {
            // Disposing the readers also closes the passed stream, so the caller cannot reuse it
            // afterwards.
            using (var streamReader = new StreamReader(stream, Encoding.UTF8)) // Always Read Utf8 Encoding
            using (var reader = new JsonTextReader(streamReader))
            {
                var ser = new JsonSerializer();
                return ser.Deserialize<T>(reader);
            }
        }

        public static Stream ToJsonStream<T>(this T obj)
        {
            // The caller owns the returned MemoryStream, which WriteAsJson leaves rewound to
            // position 0.
            var ms = new MemoryStream();
            ms.WriteAsJson(obj);
            return ms;
        }

        public static void WriteAsJson<T>(this Stream stream, T obj)
        {
            // leaveOpen is true, so the target stream survives disposal of the writer. 2048 is the
            // writer buffer size.
            using (var writerBuilder = new StreamWriter(stream, Encoding.UTF8, 2048, true)) // Always Write Utf8 Encoding
            using (var writer = new JsonTextWriter(writerBuilder))
            {
                var ser = new JsonSerializer();
                ser.Serialize(writerBuilder, obj);
                writer.Flush();
                writerBuilder.Flush(); //Fix stream: no flush when this ends up in bodyParam of rest client
            }
            // Rewinding lets the caller read what was just written. It requires a seekable stream;
            // setting Position on one that is not seekable throws NotSupportedException.
            stream.Position = 0;
        }
    }
}
