// Stand-in for the host platform: how a target display is operated.
namespace _3S.ElreVia.VisualObject
{
    public enum eDefaultInputSetting
    {
        InputWithKeyboard
    }
}
