using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Size and POU results of one image compilation.
    /// </summary>
    public interface IDupExeCodeInfo
    {
        string FreewheelingPouName { get; }

        string CyclicPouName { get; }

        int CodeSize { get; }

        int DataSize { get; }

        int CustomMenuDataSize { get; }

        Dictionary<string, int> ImageComponentSizes { get; }

        /// <summary>
        /// Image size limit that CodeSize, DataSize and the component sizes are checked against.
        /// </summary>
        int MaximumImageSize { get; }

        /// <summary>
        /// A list of all of the pous that were compiled with hex codes
        /// This can be used to determine, for instance, if the _exe_sysvars indexes
        /// have been compiled into the app.
        /// </summary>
        List<KeyValuePair<string, int>> CompiledPous { get; }
        int RuntimeSize { get; }
        /// <summary>
        /// Reports whether the build behind these results succeeded.
        /// </summary>
        bool SuccessfulBuild { get; }
    }
}
