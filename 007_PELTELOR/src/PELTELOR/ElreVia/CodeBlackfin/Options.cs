/*
 * Supplies IRiscOptions for this code generator; MotorolaByteOrder always reports false, since its
 * private field is never assigned.
 */
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeBlackfin
{
  public class Options : IRiscOptions
  {
    private bool m_bMotorolaByteOrder = false;

    public bool MotorolaByteOrder
    {
      get => m_bMotorolaByteOrder;
    }
  }
}
