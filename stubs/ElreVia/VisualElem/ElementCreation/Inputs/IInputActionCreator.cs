// Stand-in for the host platform: a creator of preset input actions.
using System;

namespace _3S.ElreVia.VisualElem.ElementCreation.Inputs
{
    public interface IInputActionCreator
    {
    }
}
