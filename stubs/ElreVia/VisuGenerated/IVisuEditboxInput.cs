// Stand-in for the host platform: the text a client's edit box (a keypad, a numpad) holds.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisuEditboxInput
    {
        short WriteInputString(string stVariable, IVisuClientData clientData, object globalContext);

        void ResetInput(object globalContext);
    }
}
