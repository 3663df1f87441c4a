using System.Xml;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// This class holds information about extended features available on the device
    /// </summary>
    public class CTDeviceExtendedFeatures
    {
        /// <summary>
        /// This property identifies if the device has extended features
        /// </summary>
        public bool HasExtendedFeatures { get; private set; }

        /// <summary>
        /// This property identifies if the device supports visualization
        /// </summary>
        public bool SupportsVisualization { get; private set; }

        /// <summary>
        /// This property identifies if the device supports trace
        /// </summary>
        public bool SupportsTrace { get; private set; }

        /// <summary>
        /// This property holds the performance cache size of the device
        /// </summary>
        public int? PerformanceCacheSize { get; private set; }

        /// <summary>
        /// This property holds the default cache usage of the device
        /// </summary>
        public int? DefaultCacheUsage { get; private set; }

        /// <summary>
        /// This property identifies if the device supports auto cache allocation
        /// </summary>
        public bool SupportsAutoCacheAllocation { get; private set; }

        /// <summary>
        /// This property identifies if the device supports manual cache allocation
        /// </summary>
        public bool SupportsManualCacheAllocation { get; private set; }

        /// <summary>
        /// This property identifies if the device has dev features
        /// </summary>
        public bool SupportsDevelopmentFeatures { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="extFeaturesElement"></param>
        public CTDeviceExtendedFeatures(XmlElement extFeaturesElement)
        {
            // Only this constructor sets HasExtendedFeatures to true; the parameterless one leaves
            // every feature false and both cache values null.
            HasExtendedFeatures = true;
            // Each flag starts false, so a missing element, a non-numeric value or any number
            // other than 1 all read as unsupported.
            SupportsVisualization = SupportsTrace = SupportsDevelopmentFeatures = false;

            // The descendant axis matches the first element of that name at any depth below
            // extFeaturesElement, not just direct children.
            var supportsVisualizationElement = (XmlElement) extFeaturesElement.SelectSingleNode("descendant::SupportsVisualization");
            if (supportsVisualizationElement != null)
            {
                short element;
                if (short.TryParse(supportsVisualizationElement.InnerText, out element))
                {
                    // Only exactly 1 enables the feature; values such as 2 or -1 still parse and
                    // give false.
                    SupportsVisualization = element == 1;
                }
            }

            var supportsTraceElement = (XmlElement) extFeaturesElement.SelectSingleNode("descendant::SupportsTrace");
            if (supportsTraceElement != null)
            {
                short element;
                if (short.TryParse(supportsTraceElement.InnerText, out element))
                {
                    SupportsTrace = element == 1;
                }
            }

            var performanceCacheElement = (XmlElement) extFeaturesElement.SelectSingleNode("descendant::PerformanceCacheSize");
            if (performanceCacheElement != null)
            {
                int element;
                if (int.TryParse(performanceCacheElement.InnerText, out element))
                {
                    // The XML value is scaled by 1000, so 64 gives 64000. This multiply is
                    // unchecked, so values above about 2147483 overflow to a wrong number without
                    // an exception.
                    PerformanceCacheSize = element*1000;
                }
            }
            // A missing or unparseable element leaves the size null, and the default of 50000 then
            // applies. This matches an XML value of 50.
            if (!PerformanceCacheSize.HasValue)
            {
                PerformanceCacheSize = 50000;
            }

            var defaultCacheUsageElement = (XmlElement) extFeaturesElement.SelectSingleNode("descendant::DefaultCacheUsage");
            if (defaultCacheUsageElement != null)
            {
                int element;
                if (int.TryParse(defaultCacheUsageElement.InnerText, out element))
                {
                    DefaultCacheUsage = element;
                }
            }
            // With no usable value, cache usage defaults to 100. Unlike the cache size, this value
            // is stored as read, with no scaling.
            if (!DefaultCacheUsage.HasValue)
            {
                DefaultCacheUsage = 100;
            }

            var supportsAutoCacheAllocation = (XmlElement) extFeaturesElement.SelectSingleNode("descendant::SupportsAutoCacheAllocation");
            if (supportsAutoCacheAllocation != null)
            {
                short element;
                if (short.TryParse(supportsAutoCacheAllocation.InnerText, out element))
                {
                    // Both allocation flags are read independently, so a device may report both,
                    // or neither, as supported.
                    SupportsAutoCacheAllocation = element == 1;
                }
            }

            var supportsManualCacheAllocation = (XmlElement) extFeaturesElement.SelectSingleNode("descendant::SupportsManualCacheAllocation");
            if (supportsManualCacheAllocation != null)
            {
                short element;
                if (short.TryParse(supportsManualCacheAllocation.InnerText, out element))
                {
                    SupportsManualCacheAllocation = element == 1;
                }
            }

            // The XML element is SupportsDevFeatures, while the property it sets is
            // SupportsDevelopmentFeatures.
            var supportsDevFeatures = (XmlElement) extFeaturesElement.SelectSingleNode("descendant::SupportsDevFeatures");
            if (supportsDevFeatures != null)
            {
                short element;
                if (short.TryParse(supportsDevFeatures.InnerText, out element))
                {
                    SupportsDevelopmentFeatures = element == 1;
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CTDeviceExtendedFeatures()
        {
            // Every other property keeps its type's default: false for the flags and null for both
            // cache values.
            HasExtendedFeatures = false;
        }
    }
}
