using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The blob init data of one element of one kind: the entry that the element gets in the visualization's blob
    /// init array of that kind (its init id) before it is initialized.
    /// </summary>
    internal class VisuBlobInitCodeBuilder
    {
        internal VisuBlobInitCodeBuilder(int nInitId, string stElementType, string stInitValue)
        {
            Debug.Assert(stElementType != null, "stElementType != null");
            InitId = nInitId;
            ElementType = stElementType;
            InitValue = stInitValue;
        }

        /// <summary>The kind of the data: the id the element (or the client object manager) receives it by.</summary>
        internal int InitId { get; }

        /// <summary>The type of the array's entries.</summary>
        internal string ElementType { get; }

        /// <summary>The entry's initial value (as IEC text); null: the type's default.</summary>
        internal string InitValue { get; }
    }
}
