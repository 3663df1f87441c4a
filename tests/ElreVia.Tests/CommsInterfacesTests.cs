/*
 * Checks helpers around the comms contracts: a message category made from its guid, trip captions
 * looked up by device type, trip number, sub-trip and option code, an IPAddress comparison
 * extension, the messages of DuplicateAddressException, and the names of task ids. The tests are
 * independent of each other and read only installed data and static helpers.
 */
using System;
using System.Net;
using FenveZa.ElreVia.Comms;
using FenveZa.ElreVia.Comms.Address;
using FenveZa.ElreVia.Comms.Exceptions;
using FenveZa.ElreVia.Comms.Trips;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 023: the comms contracts and their helpers.</summary>
    [Collection("Host")]
    public class CommsInterfacesTests
    {
        [Fact]
        public void GatewayScanMessagesHaveTheirCategory()
        {
            var category = CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Mcs.GatewayMessageCategory);
            Assert.Equal("FenveZa.ElreVia.Comms.Messages.GatewayMessageCategory", category.GetType().FullName);
            Assert.Equal("Gateway Scan", category.Text);
        }

        /// <summary>The installed trip data (bin/AdditionalDeviceData): a file for 1060 0001, the default one, and 1060 0040 whose file is missing.</summary>
        [Fact]
        public void TripCaptionsComeFromTheDevicesTripDataOrTheDefault()
        {
            // Trip 2 reads the device's own file for 1060 0001 and the default data for an unknown
            // type or one without its file. An unknown trip number gives an empty string, not
            // null.
            Assert.Equal("DC bus over voltage", TripDataManager.GetTripCaption("1060 0001", 2));
            Assert.Equal("Over voltage", TripDataManager.GetTripCaption("1060 0099", 2));
            Assert.Equal("Over voltage", TripDataManager.GetTripCaption("1060 0040", 2));
            Assert.Equal(string.Empty, TripDataManager.GetTripCaption("1060 0001", 77));
            // Sub-trips: of the drive (option code 0), of the option module trips (202) by option code.
            Assert.Equal("Output phase U", TripDataManager.GetTripCaption("1060 0099", 3, 1, 0));
            Assert.Equal("Ethernet link lost", TripDataManager.GetTripCaption("1060 0099", 202, 1, 433));
            // An unknown option code gives null, unlike the empty string returned for an unknown
            // trip, so callers must handle both results.
            Assert.Null(TripDataManager.GetTripCaption("1060 0099", 202, 1, 432));
            // 1060 0001 has its own file, so the default data's sub-trip caption is not used for
            // it.
            Assert.Equal(string.Empty, TripDataManager.GetTripCaption("1060 0001", 3, 1, 0));
        }

        [Fact]
        public void AddressAndTaskHelpersFollowTheirRules()
        {
            // The comparison goes octet by octet. In the first case 192 > 10 decides it; in the
            // second the last octets decide it because 2 < 10, the opposite of text order, where
            // "2" sorts after "1".
            Assert.True(IPAddress.Parse("192.168.1.2").Compare(IPAddress.Parse("10.0.0.1")) > 0);
            Assert.True(IPAddress.Parse("192.168.1.2").Compare(IPAddress.Parse("192.168.1.10")) < 0);
            Assert.Throws<ArgumentNullException>(() => IPAddress.Loopback.Compare(null));

            Assert.StartsWith("Duplicate addresses found for different device types", new DuplicateAddressException(true).Message);
            Assert.Equal("Drive 3 twice", new DuplicateAddressException(true, "Drive 3 twice").Message);
            Assert.DoesNotContain("different device types", new DuplicateAddressException().Message);

            Assert.Equal("Clock 0", TaskIdHelper.LookupTaskName(TaskIds.Clock0));
            Assert.Equal("User Freewheeling", TaskIdHelper.LookupTaskName(TaskIds.UserFreewheeling));
            // A value outside the enum's names throws rather than returning a fallback name.
            Assert.Throws<ArgumentOutOfRangeException>(() => TaskIdHelper.LookupTaskName((TaskIds)42));
        }
    }
}
