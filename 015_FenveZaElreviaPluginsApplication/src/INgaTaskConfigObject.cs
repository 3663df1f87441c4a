/*
 * An object exposing a list of tasks typed as INgaTaskObject.
 */
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public interface INgaTaskConfigObject : IObject
    {
        IList<INgaTaskObject> Tasks { get; }
    }
}
