/*
 * Pairs a view node with a column index so a cell can be found again later; the font editor keeps
 * one in its button's Tag. Both values are fixed at construction.
 */
using _3S.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
   class NodeIndexCellData
   {
      readonly ITreeTableViewNode _node;
      readonly int _nModelColumnIndex;

      public NodeIndexCellData(ITreeTableViewNode node, int nModelColumnIndex)
      {
         _node = node;
         _nModelColumnIndex = nModelColumnIndex;
      }

      public ITreeTableViewNode Node
      {
         get { return _node; }
      }

      public int ColumnIndex
      {
         get { return _nModelColumnIndex; }
      }
   }
}
