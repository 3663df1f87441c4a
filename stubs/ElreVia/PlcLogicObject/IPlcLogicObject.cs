// Stand-in for the host platform: the logic node below a device that holds its applications.

namespace _3S.ElreVia.PlcLogicObject
{
    public interface IPlcLogicObject : _3S.ElreVia.Core.Objects.IObject
    {
        /// <summary>The name of the device the logic belongs to.</summary>
        string DeviceName { get; }
    }
}
