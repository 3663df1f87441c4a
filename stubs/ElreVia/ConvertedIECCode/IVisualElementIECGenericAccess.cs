// Stand-in for the host platform: an element of converted code whose inputs are set by their numbers.
using System.Collections;

namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IVisualElementIECGenericAccess : IVisualElementIEC
    {
        /// <summary>Sets the inputs: number (a long, e.g. of IVisualElementIECGenericAccessSpecParams) → value.</summary>
        void SetValuesGeneric(Hashtable values);
    }
}
