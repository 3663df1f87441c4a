// Stand-in for the host platform: hands on the main window (see InjectFrameFormAttribute).
namespace _3S.ElreVia.Core.ComponentModel
{
    public interface IWinFormWrapperProxy
    {
        IWinFormWrapper FrameForm { get; }
    }
}
