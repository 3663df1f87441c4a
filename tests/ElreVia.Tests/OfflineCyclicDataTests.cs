/*
 * Checks two shared helpers through the host fixture. Option values round-trip through
 * OptionManager's setters and getters, and a section that was never written reads as null or as
 * Guid.Empty. Parameter identifiers print in the form of their addressing scheme: a hexadecimal
 * index and subindex, or a dotted triple.
 */
using System;
using FenveZa.CommsServer;
using FenveZa.OfflineCyclicData.Options;
using FenveZa.OfflineCyclicData.StartupParameters;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>049: the offline cyclic data's shared helpers, as the other parts reach them.</summary>
    [Collection("Host")]
    public class OfflineCyclicDataTests
    {
        [Fact]
        public void RtEthernetOptionsAreKeptInTheHostsOptionStorageAndASectionNeverSetGivesTheDefault()
        {
            // Both values are set in turn, so the getter is seen to follow the setter rather than
            // return a stored default.
            OptionManager.SetCreateNetworkOnNewProject(true);
            Assert.True(OptionManager.GetCreateNetworkOnNewProject());
            OptionManager.SetCreateNetworkOnNewProject(false);
            Assert.False(OptionManager.GetCreateNetworkOnNewProject());

            // A fresh Guid names a section no other test can have written, so the tab read back
            // comes from this call alone.
            Guid section = Guid.NewGuid();
            OptionManager.SetSelectedTab(section, "Mappings");
            Assert.Equal("Mappings", OptionManager.GetSelectedTab(section));
            Assert.Null(OptionManager.GetSelectedTab(Guid.NewGuid()));
            Assert.Equal(Guid.Empty, OptionManager.GetLastSelectedLinkGuid(section));
        }

        [Fact]
        public void ParameterIdsReadInTheFormOfTheirAddressingScheme()
        {
            Assert.Equal("0x1A00.0x01", ParameterID.CANDictionaryObject(0x1A00, 1).GetParameterIdString());
            Assert.Equal("S1.M3.P7", new ParameterID(1, 3, 7).GetParameterIdString());
        }
    }
}
