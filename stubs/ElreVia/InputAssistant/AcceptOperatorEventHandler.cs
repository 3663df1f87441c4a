// Stand-in for the host platform: whether an input-assistant category lists a keyword (its operator and text).
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.InputAssistant
{
    public delegate bool AcceptOperatorEventHandler(Operator op, string stOperator);
}
