using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// zip and dezip buffers.
    /// </summary>
    internal class GZippper
    {
        /// <summary>
        /// Reads the whole stream from its start, whatever its current position, and returns the
        /// gzip bytes of that content. The caller's stream is closed by the reader below, so it
        /// cannot be used after this call.
        /// </summary>
        public static byte[] CompressToGZip(Stream dataToCompress)
        {
            dataToCompress.Seek(0, SeekOrigin.Begin);
            byte[] byteBuffer;

            // Disposing the reader also disposes the stream passed in.
            using (BinaryReader binaryReader = new BinaryReader(dataToCompress))
            {
                // The cast limits input to int.MaxValue bytes; a longer stream would overflow the
                // count.
                int ByteCount = (int)dataToCompress.Length;
                byteBuffer = binaryReader.ReadBytes(ByteCount);
            }

            using (MemoryStream compressedStream = new MemoryStream())
            {
                using (GZipStream compressionStream = new GZipStream(compressedStream, CompressionMode.Compress))
                {
                    compressionStream.Write(byteBuffer, 0, byteBuffer.Length);
                    // The gzip trailer is written only when the compression stream closes, so it
                    // must be closed before ToArray, or the output is truncated.
                    compressionStream.Close();
                    return compressedStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Returns the decompressed bytes of the whole stream. The input must be seekable, and it
        /// is closed when the GZipStream is disposed.
        /// </summary>
        public static byte[] DecompressFromGZip(Stream compressedstream)
        {
            // even if we got a strem it could be already read. so do it again ...
            compressedstream.Seek(0, SeekOrigin.Begin);

            // Data that is not gzip makes the read throw InvalidDataException.
            using (GZipStream decompressionStream = new GZipStream(compressedstream, CompressionMode.Decompress))
            {
                using (MemoryStream decompressedStream = new MemoryStream())
                {
                    CopyStream(decompressionStream, decompressedStream);
                    decompressionStream.Close();
                    return decompressedStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Copies until Read returns 0. A short read is not treated as the end, so only bytesRead
        /// bytes are written each pass.
        /// </summary>
        static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[16000];
            int bytesRead;

            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }
    }


    /// <summary>
    /// generic replacement for plcopen pre loading
    /// </summary>
    internal class PLCopenXMLImportReporter : _3S.ElreVia.PLCopenXML.IPLCopenXMLImportReporter
    {
        /// <summary>
        /// Never asks the import to stop.
        /// </summary>
        public bool Aborting => false;

        public void ReportAdded(int nProjectHandle, Guid objectGuid) {}

        public void ReportError(string stMessage)
        {
            _3S.ElreVia.Core.SystemInstances.Engine.MessageService.Error(stMessage);
        }

        public void ReportReplaced(int nProjectHandle, Guid objectGuid) { }

        public void ReportSkipped(string stObjectName) { }

        public void ReportWarning(string stMessage)
        {
            _3S.ElreVia.Core.SystemInstances.Engine.MessageService.Warning(stMessage);
        }

        /// <summary>
        /// Every conflict during import replaces the existing object, so the import never stops to
        /// ask.
        /// </summary>
        public _3S.ElreVia.PLCopenXML.ConflictResolve ResolveConflict(int nProjectHandle, Guid objectGuid)
        {
            return _3S.ElreVia.PLCopenXML.ConflictResolve.OverwriteObject;
        }
    }

    /// <summary>
    /// Tools for replacing the PLC Open tags / CT Custom Open tags
    /// </summary>
    internal class XmlTagReplacer
    {
        /// <summary>
        /// Built lazily on first access and not locked, so two threads starting at the same moment
        /// may each build it.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> _elementDictionary;

        public static System.Collections.Generic.Dictionary<string, string> ElementDictionary =>
            _elementDictionary ?? (_elementDictionary = GenerateReplacementDictionary());

        /// <summary>
        /// Maps each resource element's text to its element name, so lookups go from the text value
        /// to the tag name. A duplicate text value makes Add throw and fails the first access.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> GenerateReplacementDictionary()
        {
            System.Collections.Generic.Dictionary<string, string> returnDictionary = new System.Collections.Generic.Dictionary<string, string>();
            System.Xml.Linq.XDocument xMlResource = System.Xml.Linq.XDocument.Parse(Properties.Resources.PLCOpenxmlDictionary);

            if (xMlResource.Root != null)
            {
                foreach (System.Xml.Linq.XElement currentElement in xMlResource.Root.Elements())
                {
                    returnDictionary.Add(currentElement.Value, currentElement.Name.ToString());
                }
            }

            return returnDictionary;
        }

        public static System.IO.Stream ReplaceOpenPlcTags(System.IO.Stream streamToReplace)
        {
            System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(streamToReplace, System.Xml.Linq.LoadOptions.PreserveWhitespace);
            // Throws KeyNotFoundException if the resource has no element whose text is "project".
            string rootElementName = ElementDictionary["project"];

            if (doc.Root != null)
            {
                doc.Root.Attribute("xmlns")?.Remove();
                doc.Root.Name = rootElementName;
                ProcessChildElements(doc.Root);
            }

            // Save resulting XML to disk, for debugging only
            Directory.CreateDirectory(@"C:\temp");
            using (System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(@"C:\temp\file_replaced.xml", System.Text.Encoding.UTF8))
            {
                xmlWriter.Formatting = System.Xml.Formatting.None;
                doc.WriteTo(xmlWriter);
            }

            // Always returns null. The renamed document only goes to the fixed file path above.
            return null;
        }

        /// <summary>
        /// The same dictionary is used as in ReplaceOpenPlcTags, looked up in the reverse direction.
        /// </summary>
        public static System.IO.Stream ReplaceCTCustomTags(System.IO.Stream streamToReplace)
        {
            System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(streamToReplace);

            if (doc.Root != null)
            {
                if (ElementDictionary.ContainsValue(doc.Root.Name.LocalName))
                {
                    doc.Root.Name = UndoName(doc.Root.Name.LocalName);
                }

                UndoElements(doc.Root);
            }

            System.IO.MemoryStream docMemoryStream = new System.IO.MemoryStream();
            {
                doc.Save(docMemoryStream);
                // The stream stays open for the caller and is positioned at its start.
                docMemoryStream.Position = 0;
                return docMemoryStream;
            }
        }

        /// <summary>
        /// Returns the text mapped to the given tag name, or the name itself if none is mapped.
        /// </summary>
        private static string UndoName(string name)
        {
            string original = ElementDictionary.FirstOrDefault(pair => pair.Value == name).Key;
            return original ?? name;
        }

        /// <summary>
        /// Recurses depth first. Only the local name is looked up, so namespaces are dropped from
        /// the renamed elements.
        /// </summary>
        private static void ProcessChildElements(System.Xml.Linq.XElement element)
        {
            foreach (System.Xml.Linq.XElement childNode in element.Elements())
            {
                // Update the node name
                childNode.Name = ElementDictionary.ContainsKey(childNode.Name.LocalName) ? ElementDictionary[childNode.Name.LocalName] : childNode.Name.LocalName;

			    // Update the attribute names
                ProcessAttributes(childNode);

                // Update any child nodes
                if (childNode.HasElements)
                {
                    ProcessChildElements(childNode);
                }
            }
        }

        /// <summary>
        /// Attributes are rebuilt into a new list instead of renamed in place, because
        /// XAttribute.Name cannot be set. Changing the collection while it is being enumerated
        /// would also throw.
        /// </summary>
        private static void ProcessAttributes(System.Xml.Linq.XElement childElement)
        {
            if (childElement.HasAttributes == false)
            {
                return;
            }

            System.Collections.Generic.List<System.Xml.Linq.XAttribute> attributeTemp = new System.Collections.Generic.List<System.Xml.Linq.XAttribute>();

            // Step 1: Compare each attribute name with the replacement element dictionary
            // If they exist then update them, if not then add the current attribute back
            foreach (System.Xml.Linq.XAttribute attributeItem in childElement.Attributes())
            {
                if (ElementDictionary.ContainsKey(attributeItem.Name.LocalName))
                {
                    string attributeName = ElementDictionary[attributeItem.Name.LocalName];
                    // If two attributes map to the same name, ReplaceAttributes throws for the
                    // duplicate.
                    attributeTemp.Add(new System.Xml.Linq.XAttribute(attributeName, attributeItem.Value));
                }
                else
                {
                    // Unmapped attributes keep their full name, namespace included. This differs
                    // from UndoAttributes, which keeps only the local name.
                    attributeTemp.Add(new System.Xml.Linq.XAttribute(attributeItem.Name, attributeItem.Value));
                }
            }

            // Step 2: Remove all of the attributes from the child element
            childElement.RemoveAttributes();

            // Step 3: Replace the attributes with the updated version
            childElement.ReplaceAttributes(attributeTemp);
        }

        /// <summary>
        /// The root is renamed by the caller. Only its descendants are handled here.
        /// </summary>
        private static void UndoElements(System.Xml.Linq.XElement element)
        {
            foreach (System.Xml.Linq.XElement childNode in element.Elements())
            {
                // Update the node name
                childNode.Name = UndoName(childNode.Name.LocalName);

                // Update the attribute names
                if (childNode.HasAttributes)
                {
                    UndoAttributes(childNode);
                }

                // Update any child nodes
                if (childNode.HasElements)
                {
                    UndoElements(childNode);
                }
            }
        }

        /// <summary>
        /// Unmapped attributes lose their namespace, so xmlns declarations become plain attributes
        /// named "xmlns".
        /// </summary>
        private static void UndoAttributes(System.Xml.Linq.XElement childElement)
        {
            System.Collections.Generic.List<System.Xml.Linq.XAttribute> attributeTemp = new System.Collections.Generic.List<System.Xml.Linq.XAttribute>();

            // Step 1: Compare each attribute name with the replacement element dictionary
            // If they exist then update them, if not then add the current attribute back
            foreach (System.Xml.Linq.XAttribute attributeItem in childElement.Attributes())
            {
                attributeTemp.Add(ElementDictionary.ContainsValue(attributeItem.Name.LocalName)
                    ? new System.Xml.Linq.XAttribute(UndoName(attributeItem.Name.LocalName), attributeItem.Value)
                    : new System.Xml.Linq.XAttribute(attributeItem.Name.LocalName, attributeItem.Value));
            }

            // Step 2: Remove all of the attributes from the child element
            childElement.RemoveAttributes();

            // Step 3: Replace the attributes with the updated version
            childElement.ReplaceAttributes(attributeTemp);
        }
    }
}
