/*
 * Checks that GuidAndVersion compares by value. Equal Guids with equal versions, or with both
 * versions null, count as one key, while a null version differs from a set one.
 */
using System;
using System.Collections.Generic;
using ELREVIA.InstallerIntegration;
using Xunit;

namespace ElreVia.Tests
{
    public class InstallerIntegrationTests
    {
        [Fact]
        public void GuidAndVersionIsAValueKey()
        {
            var guid = Guid.NewGuid();
            var set = new HashSet<GuidAndVersion>
            {
                new GuidAndVersion(guid, new Version(1, 2)),
                new GuidAndVersion(guid, new Version(1, 2)),
                new GuidAndVersion(guid, null),
                new GuidAndVersion(guid, null),
            };
            // The four entries collapse to two: one with version 1.2 and one with null. ToString
            // joins the Guid and the version with a bar.
            Assert.Equal(2, set.Count);
            Assert.NotEqual(new GuidAndVersion(guid, null), new GuidAndVersion(guid, new Version(1, 2)));
            Assert.Equal($"{guid}|1.2", new GuidAndVersion(guid, new Version(1, 2)).ToString());
        }
    }
}
