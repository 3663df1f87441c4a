// Stand-in for the host platform: the profile of an image pool's SVG file, read from the attributes of its root
// element (baseProfile "tiny" with version "1.2": SVG Tiny 1.2), kept per file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.LibManObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5B2E8C41-7A93-4D06-B1F5-3C8E9A2D4F17}")]
    public class SVGFileInfoCache : ISVGFileInfoCache
    {
        private readonly Dictionary<string, SVGProfileType> _profiles = new Dictionary<string, SVGProfileType>();

        public SVGProfileType DeriveSVGProfileType(IFileReference fileReference)
        {
            string stKey = fileReference.GetAbsolutePath(true) ?? fileReference.RelativePath;
            if (!_profiles.TryGetValue(stKey, out SVGProfileType profile))
                _profiles[stKey] = profile = ReadProfile(fileReference);
            return profile;
        }

        private static SVGProfileType ReadProfile(IFileReference fileReference)
        {
            try
            {
                byte[] data = fileReference.Embedded ? fileReference.GetPhysicalData() : File.ReadAllBytes(fileReference.GetAbsolutePath(true));
                var document = new XmlDocument { XmlResolver = null };
                using (var reader = XmlReader.Create(new MemoryStream(data), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                    document.Load(reader);
                XmlElement root = document.DocumentElement;
                return root != null && string.Equals(root.GetAttribute("baseProfile"), "tiny", StringComparison.OrdinalIgnoreCase) && root.GetAttribute("version") == "1.2"
                    ? SVGProfileType.Tiny12
                    : SVGProfileType.Full;
            }
            catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                return SVGProfileType.Full;
            }
        }
    }
}
