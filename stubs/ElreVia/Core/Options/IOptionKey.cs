// Stand-in for the host platform: a key of the option tree: values by name and sub keys.
namespace _3S.ElreVia.Core.Options
{
    public interface IOptionKey
    {
        object this[string name] { get; set; }

        IOptionKey CreateSubKey(string name);
    }
}
