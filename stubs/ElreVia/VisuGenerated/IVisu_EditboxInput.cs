// Stand-in for the host platform: the text a client's edit box (a keypad, a numpad) holds.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisu_EditboxInput
    {
        short WriteInputString(string stVariable, IVisuClientData clientData, object globalContext);

        void ResetInput(object globalContext);

        /// <summary>Whether the input is made in a dialog (else in the element's own edit box); false where the client takes no input now.</summary>
        bool SetDialog(bool bDialog, object globalContext);

        short __getInputFlags(object globalContext);

        void __setInputFlags(short nFlags, object globalContext);

        void SetVariables(_3S.ElreVia.ConvertedIECCode.IVisualElementIEC element, string stVariable, string stMin, string stMax, object globalContext);

        void SetCallingElement(_3S.ElreVia.ConvertedIECCode.IVisualElementIEC element, object globalContext);
    }
}
