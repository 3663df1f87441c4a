/*
 * Checks the memory areas of the application given by a Guid and returns a bool.
 */
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public interface INgaMemoryAreaChecker
    {
        bool CheckMemoryAreas(Guid applicationId);
    }
}
