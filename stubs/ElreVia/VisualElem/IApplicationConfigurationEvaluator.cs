// Stand-in for the host platform: finds the application that holds the data an element shows (its alarm configuration).
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualElem
{
    public interface IApplicationConfigurationEvaluator
    {
        /// <summary>The name of the application the element names; empty for none.</summary>
        string GetDataContainingApplication(IVisualElem visuElem);

        IMetaObjectStub GetDataContainingApplication(IMetaObject moVisu, IVisualElem visuElem);
    }
}
