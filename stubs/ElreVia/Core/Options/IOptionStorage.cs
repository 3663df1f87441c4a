// Stand-in for the host platform: one version of the OptionStorage interface.
using System.IO;

namespace _3S.ElreVia.Core.Options
{
    public interface IOptionStorage
    {
        IOptionKey GetRootKey(OptionRoot root);
        /// <summary>Writes the options under the root to the stream.</summary>
        void Save(OptionRoot root, Stream stream);

        event OptionEventHandler OptionChanged;

        event OptionEventHandler OptionDeleted;

        event OptionEventHandler OptionCreated;
    }
}
