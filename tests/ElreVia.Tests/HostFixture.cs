using Xunit;

// The tests share one component manager, as the program does: they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElreVia.Tests
{
    /// <summary>Does the host's start once: component manager, plug-in cache, profile, system instances.</summary>
    public class HostFixture
    {
        public HostFixture()
        {
            HostRunner.Program.Start();
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
