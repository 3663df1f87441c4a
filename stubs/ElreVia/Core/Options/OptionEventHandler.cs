// Stand-in for the host platform: a handler of a change of the options.
namespace _3S.ElreVia.Core.Options
{
    public delegate void OptionEventHandler(object sender, OptionEventArgs e);
}
