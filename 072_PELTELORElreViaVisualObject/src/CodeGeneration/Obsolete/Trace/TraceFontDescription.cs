/*
 * Extends the alarm font description (name, size, style) with one extra integer, stored once by
 * the constructor and exposed only through the read-only WhichAdditionalYAxis property.
 */
#region using
using System;
using PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition;
#endregion

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete.Trace
{
   internal sealed class TraceFontDescription : AlarmFontDescription
   {
      private int _iWhichAdditionalYAxis;

      internal TraceFontDescription(string stFontName, float fFontSize, int iFontStyle, int iWhichAdditionalYAxis):
         base(stFontName,fFontSize,iFontStyle)
      {
         _iWhichAdditionalYAxis = iWhichAdditionalYAxis;
      }

      internal int WhichAdditionalYAxis   
      {
         get { return _iWhichAdditionalYAxis; }
      }
   }
}
