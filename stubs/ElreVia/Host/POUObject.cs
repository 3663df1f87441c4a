// Stand-in for the host platform: a POU of an application (only its place in the project here).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.POUObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6F9DAC99-8DE1-4EFC-8465-68AC443B7D08}")]
    public class POUObject : PlainObject, IPOUObject
    {
    }
}
