// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IVariablePreprocessor
    {
        string PreprocessVariableExpression(string stExpression);
    }
}
