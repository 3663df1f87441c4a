// Stand-in for the host platform: the context of converted code that draws for the visualization's client.
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IVisuGlobalContextProxy : IGlobalContext
    {
        /// <summary>Marks the rectangle as an element that is not available.</summary>
        void VisuFctDrawElementNotAvailable(IVisuStructClientData clientData, IVisuStructSimpleRectangle rect, IGlobalContext globalContext);
    }
}
