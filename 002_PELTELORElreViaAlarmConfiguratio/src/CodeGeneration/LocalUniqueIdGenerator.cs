using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>Numbers the parts of one generated language model, from 1 upward.</summary>
    internal sealed class LocalUniqueIdGenerator : DefaultUniqueIdGenerator
    {
    }
}
