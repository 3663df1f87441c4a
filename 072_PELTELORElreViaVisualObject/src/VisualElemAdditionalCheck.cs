/*
 * Runs an extra check on one visual element, set up by a semicolon-separated string: fields 1 and
 * 2 are member paths for a width value and a format string, and an optional field 3 names the
 * check type. Initialize must run before Check. With fewer than three fields the check is disabled
 * and Check returns null. The only supported check compares the width's decimal digits with the
 * format string. It returns a positioned warning on a mismatch, an information message when a path
 * finds no member, and null otherwise.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{A7CCE5CD-EEC4-4B62-A86D-052812932673}")]
    public class VisualElemAdditionalCheck : IVisualElemAdditionalCheck
    {
        private IVisualElem _elem;
        private string _path1;
        private string _path2;
        private bool _bCheckPossible;
        private string _Checktype;
        private IVisualObject _visObj;

        private const string LabelFormatCheck = "LabelFormatCheck";

        #region IVisualElemAdditionalCheck Members
        /// <summary>
        /// Initializes the additional check
        /// </summary>
        /// <param name="CheckInformation">Information for the check(Type of check,paths...)</param>
        /// <param name="elem">Visualelement</param>
        public void Initialize(string CheckInformation, IVisualElem elem, IVisualObject visObj)
        {
            _elem = elem;
            _visObj = visObj;
            // Field 0 is never read. For example "x;Width;Format" sets both paths and leaves the
            // type null, which Check treats as a label format check. The type is stored only with
            // exactly four fields, so five or more fields also leave it null.
            string[] informations = CheckInformation.Split(';');

            if (informations.Length >= 3)
            {
                _path1 = informations[1];
                _path2 = informations[2];
                if (informations.Length == 4)
                {
                    _Checktype = informations[3];
                }
                _bCheckPossible = true;
            }
            else
            {
                _bCheckPossible = false;
            }
        }

        /// <summary>
        /// Performs the check
        /// </summary>
        /// <returns>Occured error message</returns>
        public IMessage Check()
        {
            IMessage error = null;
            if (_bCheckPossible == false)
            {
                return error;
            }

            // A null or empty type runs the label format check; any other type name yields no
            // message.
            if (string.IsNullOrEmpty(_Checktype) || _Checktype.Equals(LabelFormatCheck))
            {                
                error = DoLabelFormatCheck();
            }
            
            return error;
        }

        /// <summary>
        /// Performs label format check
        /// </summary>
        /// <returns>Occured error message</returns>
        private IMessage DoLabelFormatCheck()
        {
            IMessage error = null;
            IVisualElemMember member;
            float width;
            bool isError = false;
            member = _elem.GetVisualElemMember(_path1);
            // A missing width member gives an information message with no element position, and no
            // further check is run.
            if (member == null)
            {
                error = new VisualMessage(_visObj.MetaObject.ObjectGuid, _visObj.MetaObject.ProjectHandle,
                    Strings.Warning_VisuElems_ValueFormat_Wrongdata,
                    Severity.Information);
                return error;
            }
            // The width member value is either a constant wrapper, whose Constant is cast to
            // float, or a value cast to float directly.
            IConstantWithOptionalExpression widthConst = member.Value as IConstantWithOptionalExpression;
            if (widthConst != null)
            {
                width = (float)widthConst.Constant;
            }
            else
            {
                width = (float)member.Value;
            }

            member = null;
            member = _elem.GetVisualElemMember(_path2);
            if (member == null)
            {
                error = new VisualMessage(_visObj.MetaObject.ObjectGuid, _visObj.MetaObject.ProjectHandle,
                    Strings.Warning_VisuElems_ValueFormat_Wrongdata,
                    Severity.Information);
                return error;
            }

            // The format member value is cast to string without a type check.
            string format = (string)member.Value;

            // string{width}.{decimals}f
            if (format.Contains("f") && (format.Length > 1) && (width < 1))
            {
                // Splitting the invariant text on the point counts the decimals under any culture;
                // a width without a fraction leaves the count at -1.
                string[] widthParts = width.ToString(CultureInfo.InvariantCulture).Split(new char[] { '.' });
                int nofDecimals = -1;
                if (widthParts.Length == 2)
                {
                    nofDecimals = widthParts[1].Length;
                }
                string[] formatParts = format.Split('.');
                // A format with no point, or with nothing after the point, skips the comparison
                // and leaves isError unchanged.
                if (formatParts.Length > 1 && formatParts[1].Length > 0)
                {
                    // Only the first digit after the point is read, so "%5.2f" yields 2, which is
                    // an error against width 0.25 only if fewer than 2.
                    int explicitDecimals = Convert.ToInt32(formatParts[1].Substring(0, 1));
                    if (explicitDecimals < nofDecimals)
                    {
                        isError = true;
                    }
                }
            }

            // string{width}.{decimals}d
            if (format.Equals(@"%d") || format.Equals("%i"))
            {
                if (width < 1)
                {
                    isError = true;
                }
                else if (width.ToString(CultureInfo.InvariantCulture).Split(new char[] { '.' }).Length == 2)
                {
                    isError = true;
                }
            }

            if (isError)
            {
                IVisualSourcePosition2 pos = APEnvironment.CreateVisualSourcePosition();
                Debug.Assert(pos != null, "pos != null");
                // The element number is set only for elements implementing IVisualElem6; others
                // get a position without it.
                if (_elem is IVisualElem6)
                {
                    // The element Id is narrowed to short to fit SetElementNumber.
                    pos.SetElementNumber((short)((IVisualElem6)_elem).Id);
                }
                
                // Unlike the missing-member messages above, this warning carries the element
                // position.
                error = new VisualMessage(_visObj.MetaObject.ObjectGuid, _visObj.MetaObject.ProjectHandle,
                    Strings.Warning_VisuElems_ValueFormatMismatch,
                    Severity.Warning, 0, pos.Position);
            }

            return error;
        }
        #endregion
    }
}
