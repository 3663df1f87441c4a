// Stand-in for the host platform: a frame's information whose references can be renamed.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualFrameInfo3 : IVisualFrameInfo
    {
        /// <summary>The frame references these names instead, one for each contained visualization.</summary>
        void UpdateReferenceNames(string[] names);
    }
}
