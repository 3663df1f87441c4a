using Xunit;

namespace ElreVia.Tests
{
    public class HostFixture
    {
        public HostFixture()
        {
            HostRunner.Program.Start();
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture> {}
}
