/*
 * Converts CAM objects to and from two file formats and gives other code the CAM object of the
 * active editor. The binary format is a run of 20-byte ASCII fields, each an IEC-formatted number
 * padded with zero bytes. A header holds version, curve count, point count, master range and
 * tappet count, followed by four fields per point and six per tappet record, so WriteCamFile and
 * ReadCamFile must keep the same field order. The text format holds one "x; y" pair per line;
 * ReadASCIIFile rebuilds the curve from it, estimating velocity and acceleration by finite
 * differences and thinning to a point count chosen in a dialog. Both imports first cut the object
 * down to its two end points and clear its tappet tracks.
 */
using System;
using System.Collections;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using System.Windows.Forms;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.CAMObject;
using System.IO;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CAMEditor
{
    public class ASCIICAMhelper
    {

        public ASCIICAMhelper()
        {
        }
        /// <summary>
        /// Returns false when the object lacks ICAMObject3, the header is rejected, a tappet track
        /// can't be added, or anything inside the try throws; the finally block closes the reader
        /// and stream on every path through the try.
        /// </summary>
        public bool ReadCamFile(ICAMObject co, String str)
        {
            ICAMObject3 iCAM3 = co as ICAMObject3;
            if (iCAM3 == null)
            {
                return false;
            }
            FileStream fs = new FileStream(str, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);

            if (br == null)
            {
                return false;
            }
            try
            {
                // Header order: version, curve count, an extra field read only when version is 2
                // or more (WriteCamFile writes it as 0) and ignored, point count, master start,
                // master end, tappet count.
                ulong ulVersion = this.ReadUnsignedLong(ref br);
                ulong ulCurves = this.ReadUnsignedLong(ref br);
                if (ulVersion > 1)
                    ReadUnsignedLong(ref br);
                ulong ulPointsNew = this.ReadUnsignedLong(ref br);
                co.Dimension.dMasterStart = this.ReadDouble(ref br);
                co.Dimension.dMasterEnd = this.ReadDouble(ref br);
                ulong ulTappets = ReadUnsignedLong(ref br);

                // Periodic is switched off while points are rebuilt and switched back on at the
                // end only if it was set.
                bool isPeriodic = co.Periodic;
                co.Periodic = false;

                if (ulPointsNew < 1)
                {
                    return false;
                }
                // Only files declaring exactly three curves are accepted.
                if (ulCurves != 3)
                {
                    return false;
                }
                // Deleting index 1 repeatedly removes every interior point, leaving the first and
                // last as anchors that the point loop overwrites.
                while (co.NumberOfPoints > 2)
                {
                    co.DeleteObject(co.GetPoint(1));
                }
                while (iCAM3.NumberOfTappetTracks > 0)
                {
                    iCAM3.DeleteObject(iCAM3.GetTappetTrack(0));
                }

                ICAMPoint cp = (ICAMPoint)(co.GetPoint(0).Clone());

                cp.X = co.Dimension.dMasterStart;
                co.ModifyPoint(co.GetPoint(0), cp);
                cp = (ICAMPoint)(co.GetPoint(co.NumberOfPoints - 1).Clone());
                cp.X = co.Dimension.dMasterEnd;
                co.ModifyPoint(co.GetPoint(co.NumberOfPoints - 1), cp);
                co.Period = Math.Abs(co.GetPoint( co.NumberOfPoints-1 ).Y-co.GetPoint( 0 ).Y);
                // Each point has four fields X, Y, V, A; jerk is reset to 0. The slave range is
                // only widened by the Y values read, never narrowed.
                for (int i = 0; i < (int)ulPointsNew; i++)
                {
                    cp = (ICAMPoint)(co.GetPoint(0).Clone());
                    cp.X = this.ReadDouble(ref br);
                    cp.Y = this.ReadDouble(ref br);
                    cp.V = this.ReadDouble(ref br);
                    cp.A = this.ReadDouble(ref br);
                    cp.J = 0;
                    // The two anchors are overwritten in place and the rest inserted. With n
                    // points in the file, n-2 inserts have happened when i reaches n-1, so the
                    // object then holds n points and GetPoint(i) is the last one.
                    if ((i == 0) ||
                        (i == ((int)ulPointsNew - 1)))
                    {
                        co.Dimension.dSlaveStart = Math.Min(co.Dimension.dSlaveStart, cp.Y);
                        co.Dimension.dSlaveEnd = Math.Max(co.Dimension.dSlaveEnd, cp.Y);
                        co.ModifyPoint(co.GetPoint(i), cp);
                    }
                    else
                    {
                        co.Dimension.dSlaveStart = Math.Min(co.Dimension.dSlaveStart, cp.Y);
                        co.Dimension.dSlaveEnd = Math.Max(co.Dimension.dSlaveEnd, cp.Y);
                        co.InsertPoint(cp.X, cp.Y, cp.V, cp.A, 0);
                    }
                }
                if (isPeriodic == true)
                {
                    double dPeriode = Math.Abs(co.GetPoint( 0 ).Y-co.GetPoint( co.NumberOfPoints-1 ).Y);
                    // Fallbacks for a zero period: first the slave range height, then 360.
                    if (dPeriode == 0) dPeriode = co.Dimension.dSlaveEnd-co.Dimension.dSlaveStart;
                    if (dPeriode == 0) dPeriode = 360;
                    co.Period = dPeriode;
                    co.Periodic = true;
                }
                // Each tappet record: event, two reserved fields, track ID, X, action type. Event
                // 0 sets the positive pass, 2 the negative pass, 1 both; the file stores the enum
                // value minus one, so iType + 1 restores it.
                for (int i = 0; i < (int)ulTappets; i++)
                {
                    int iEvent = ReadSignedInteger(ref br);
                    ulong ulReserved1 = ReadUnsignedLong(ref br);
                    ulong ulReserved2 = ReadUnsignedLong(ref br);
                    int iTrack = ReadSignedInteger(ref br);
                    double dX = ReadDouble(ref br);
                    int iType = ReadSignedInteger(ref br);

                    if (iCAM3.GetTappetTrackByID(iTrack) == null)
                    {
                        if (!iCAM3.AppendTappetTrack(iTrack))
                        {
                            return false;
                        }
                    }
                    ICAMTappetTrack ct = iCAM3.GetTappetTrackByID(iTrack);
                    // Tappets are matched by exact X equality, so separate records for the two
                    // passes of one tappet (events 0 and 2 at the same X) merge into a single
                    // tappet.
                    int index = -1;
                    for (int k = 0; k < ct.NumberOfTappets; k++)
                    {
                        if (ct.GetTappet(k).X == dX)
                        {
                            index = k;
                            break;
                        }
                    }
                    bool bNew = index == -1;
                    if (bNew)
                        index = ct.InsertTappet(dX);
                    ICAMTappet cp1 = ct.GetTappet(index);
                    if (iEvent == 0 || iEvent == 1)
                    {
                        cp1.PositivePass.ActionType = (CAMTappetActionType)(iType + 1);
                    }
                    else if (bNew)
                    {
                        // A pass the record doesn't name is set to NONE only on a new tappet; an
                        // existing tappet keeps what an earlier record set.
                        cp1.PositivePass.ActionType = CAMTappetActionType.NONE;
                    }
                    if (iEvent == 1 || iEvent == 2)
                    {
                        cp1.NegativePass.ActionType = (CAMTappetActionType)(iType + 1);
                    }
                    else if (bNew)
                    {
                        cp1.NegativePass.ActionType = CAMTappetActionType.NONE;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                br.Close();
                fs.Close();
            }
        }
        /// <summary>
        /// Writes version 2, three curves and a zero extra field, the header layout ReadCamFile
        /// expects.
        /// </summary>
        public bool WriteCamFile(ICAMObject co, String str)
        {
            ICAMObject3 iCAM3 = co as ICAMObject3;
            if (iCAM3 == null)
            {
                return false;
            }
            BinaryWriter bw = new BinaryWriter(new AuthFileStream(str, FileMode.Create));
            if (bw == null)
            {
                return false;
            }
            WriteUnsignedLong(2, ref bw);
            WriteUnsignedLong(3, ref bw);
            WriteUnsignedLong(0, ref bw);
            WriteUnsignedLong((uint)co.NumberOfPoints, ref bw);
            WriteDouble(co.Dimension.dMasterStart, ref bw);
            WriteDouble(co.Dimension.dMasterEnd, ref bw);

            // Records are counted in a first pass because the count sits in the header before the
            // point data. A tappet whose passes share one non-NONE action yields one record;
            // otherwise each non-NONE pass yields its own, e.g. a positive action with negative
            // NONE gives one record, two different non-NONE actions give two.
            int iNumberOfTappets = 0;
            for (int i = 0; i < iCAM3.NumberOfTappetTracks; i++)
            {
                ICAMTappetTrack ct = iCAM3.GetTappetTrack(i);

                for (int j = 0; j < ct.NumberOfTappets; j++)
                {
                    ICAMTappet cp1 = ct.GetTappet(j);
                    if (cp1.NegativePass.ActionType == cp1.PositivePass.ActionType && cp1.NegativePass.ActionType != CAMTappetActionType.NONE)
                    {
                        iNumberOfTappets++;
                    }
                    else
                    {
                        if (cp1.NegativePass.ActionType != CAMTappetActionType.NONE)
                        {
                            iNumberOfTappets++;
                        }
                        if (cp1.PositivePass.ActionType != CAMTappetActionType.NONE)
                        {
                            iNumberOfTappets++;
                        }
                    }
                }
            }

            WriteUnsignedLong((uint)iNumberOfTappets, ref bw);

            for (int i = 0; i < co.NumberOfPoints; i++)
            {
                ICAMPoint cp = co.GetPoint(i);
                WriteDouble((double)cp.X, ref bw);
                WriteDouble((double)cp.Y, ref bw);
                WriteDouble((double)cp.V, ref bw);
                WriteDouble((double)cp.A, ref bw);
            }

            for (int i = 0; i < iCAM3.NumberOfTappetTracks; i++)
            {
                ICAMTappetTrack ct = iCAM3.GetTappetTrack(i);

                for (int j = 0; j < ct.NumberOfTappets; j++)
                {
                    ICAMTappet cp1 = ct.GetTappet(j);
                    // Event 1 marks both passes, 2 the negative pass alone and 0 the positive pass
                    // alone; the action is written as its enum value minus one, the reverse of
                    // ReadCamFile.
                    if (cp1.NegativePass.ActionType == cp1.PositivePass.ActionType && cp1.NegativePass.ActionType != CAMTappetActionType.NONE)
                    {
                        WriteSignedInteger(1, ref bw);
                        WriteUnsignedLong(0, ref bw);
                        WriteUnsignedLong(0, ref bw);
                        WriteSignedInteger(ct.ID, ref bw);
                        WriteDouble(cp1.X, ref bw);
                        WriteSignedInteger((int)cp1.NegativePass.ActionType - 1, ref bw);
                    }
                    else
                    {
                        if (cp1.NegativePass.ActionType != CAMTappetActionType.NONE)
                        {
                            WriteSignedInteger(2, ref bw);
                            WriteUnsignedLong(0, ref bw);
                            WriteUnsignedLong(0, ref bw);
                            WriteSignedInteger(ct.ID, ref bw);
                            WriteDouble(cp1.X, ref bw);
                            WriteSignedInteger((int)cp1.NegativePass.ActionType - 1, ref bw);
                        }
                        if (cp1.PositivePass.ActionType != CAMTappetActionType.NONE)
                        {
                            WriteSignedInteger(0, ref bw);
                            WriteUnsignedLong(0, ref bw);
                            WriteUnsignedLong(0, ref bw);
                            WriteSignedInteger(ct.ID, ref bw);
                            WriteDouble(cp1.X, ref bw);
                            WriteSignedInteger((int)cp1.PositivePass.ActionType - 1, ref bw);
                        }
                    }
                }
            }
            bw.Close();
            return true;
        }

        /// <summary>
        /// Returns false for an unreadable file, a decreasing X value or two or fewer usable lines;
        /// returns true without touching the object if the point-count dialog is cancelled.
        /// </summary>
        public bool ReadASCIIFile(ICAMObject co, String str)
        {
            ICAMObject3 iCAM3 = co as ICAMObject3;
            if (iCAM3 == null)
            {
                return false;
            }

            IConverterFromIEC langIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            ArrayList xValues = new ArrayList();
            ArrayList yValues = new ArrayList();
            double dStartX = 1e10;
            double dEndX = -1e10;
            double dStartY = 1e10;
            double dEndY = -1e10;
            try
            {
                using (AuthFileStream fsSource = AuthFile.OpenRead(str))
                using (StreamReader sr = new StreamReader(fsSource))
                {
                    while (!sr.EndOfStream)
                    {
                        string sLine = sr.ReadLine();
                        int iPos = -1;
                        // The first ';' splits the line, else the first tab, else the first comma;
                        // lines with no separator, or with it as first or last character, are
                        // skipped.
                        iPos = sLine.IndexOf(';');
                        if (iPos == -1) iPos = sLine.IndexOf('\t');
                        if (iPos == -1) iPos = sLine.IndexOf(',');
                        if (iPos > 0 && iPos < sLine.Length - 1)
                        {
                            string sStart = sLine.Substring(0, iPos);
                            string sEnd = sLine.Substring(iPos + 1);
                            double xx = 0;
                            double yy = 0;
                            try
                            {
                                object t;
                                TypeClass tc;
                                // A value without '.' is parsed as an integer. If parsing throws,
                                // the line is skipped.
                                if (sStart.IndexOf('.') == -1)
                                {
                                    xx = Int64.Parse(sStart);
                                }
                                else
                                {
                                    langIec.GetReal(sStart, out t, out tc);
                                    xx = (double)t;
                                }
                                if (sEnd.IndexOf('.') == -1)
                                {
                                    yy = Int64.Parse(sEnd);
                                }
                                else
                                {
                                    langIec.GetReal(sEnd, out t, out tc);
                                    yy = (double)t;
                                }
                            }
                            catch
                            {
                                continue;
                            }
                            // Equal consecutive X values pass this check, but any decrease aborts
                            // the whole import.
                            if (xValues.Count > 0
                                && (double)(xValues[xValues.Count - 1]) > xx)
                            {
                                return false;
                            }
                            xValues.Add(xx);
                            yValues.Add(yy);
                            dStartX = Math.Min(dStartX, xx);
                            dEndX = Math.Max(dEndX, xx);
                            dStartY = Math.Min(dStartY, yy);
                            dEndY = Math.Max(dEndY, yy);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            if (xValues.Count <= 2)
            {
                return false;
            }
            int iLSPoints = 0;
            // Liftstepdialog
            NumberPointsDialog numberPointsDlg = new NumberPointsDialog();
            // The user picks how many points to keep, from 2 up to the number read; that count
            // drives the thinning at the end.
            numberPointsDlg.Min = 2;
            numberPointsDlg.Max = xValues.Count;
            numberPointsDlg.Value = xValues.Count;
            if (numberPointsDlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                iLSPoints = numberPointsDlg.Value;
            }
            else
            {
                return true;
            }

            bool isPeriodic = co.Periodic;
            co.Periodic = false;

            // The master range becomes the file's X range, while the slave range is only widened
            // to include its Y range.
            co.Dimension.dMasterStart = dStartX;
            co.Dimension.dMasterEnd = dEndX;
            co.Dimension.dSlaveStart = Math.Min(co.Dimension.dSlaveStart, dStartY);
            co.Dimension.dSlaveEnd = Math.Max(co.Dimension.dSlaveEnd, dEndY);

            while (co.NumberOfPoints > 2)
            {
                co.DeleteObject(co.GetPoint(1));
            }

            while (iCAM3.NumberOfTappetTracks > 0)
            {
                iCAM3.DeleteObject(iCAM3.GetTappetTrack(0));
            }

            ICAMPoint cp = (ICAMPoint)(co.GetPoint(0).Clone());

            // The two remaining anchors move to the X extremes; their final Y and V are set in the
            // loop below.
            cp.X = dStartX;
            cp.Y = dStartY;
            co.ModifyPoint(0, cp);
            cp = (ICAMPoint)(co.GetPoint(1).Clone());
            cp.X = dEndX;
            cp.Y = dStartY;
            co.ModifyPoint(1, cp);
            // Besonderheiten bei 0 und letztem Punkt !!
            for (int i = 0; i < xValues.Count; i++)
            {
                // Interior points get the central-difference slope as velocity; end points get the
                // one-sided slope, or keep point 0's V when the X gap is 1e-8 or less. Example: x
                // 0, 10, 20 and y 0, 5, 20 give V 0.5, 1 and 1.5.
                if (i > 0 && i < xValues.Count - 1)
                {
                    co.InsertPoint((double)(xValues[i]), (double)(yValues[i]), ((((double)(yValues[i + 1])) - ((double)(yValues[i - 1]))) / (((double)(xValues[i + 1])) - ((double)(xValues[i - 1])))), 0.0, 0.0);
                }
                else
                {
                    cp = (ICAMPoint)(co.GetPoint(0).Clone());
                    cp.X = (double)(xValues[i]);
                    cp.Y = (double)(yValues[i]);
                    if (i == 0)
                    {
                        if ((Math.Abs((double)(xValues[1]) - (double)(xValues[0])) > 1e-8))
                        {
                            cp.V = ((((double)(yValues[1])) - ((double)(yValues[0]))) / (((double)(xValues[1])) - ((double)(xValues[0]))));
                        }
                    }
                    else if (i == xValues.Count - 1)
                    {
                        if ((Math.Abs((double)(xValues[i]) - (double)(xValues[i - 1])) > 1e-8))
                        {
                            cp.V = ((((double)(yValues[i])) - ((double)(yValues[i - 1]))) / (((double)(xValues[i])) - ((double)(xValues[i - 1]))));
                        }
                    }
                    // At the final i the object holds xValues.Count points, so index i is the end
                    // anchor.
                    co.ModifyPoint(i, cp);
                }
            }
            if (isPeriodic == true)
            {
                double dPeriode = Math.Abs(co.GetPoint(0).Y - co.GetPoint(co.NumberOfPoints - 1).Y);
                if (dPeriode == 0) dPeriode = co.Dimension.dSlaveEnd - co.Dimension.dSlaveStart;
                if (dPeriode == 0) dPeriode = 360;
                co.Period = dPeriode;
                co.Periodic = true;
            }
            // Acceleration is the finite difference of the velocities just set: forward at the
            // start, backward at the end, central elsewhere; gaps of 1e-8 or less leave A as
            // cloned. For the example above, A comes out 0.05 at all three points.
            for (int i = 0; i < xValues.Count; i++)
            {
                cp = (ICAMPoint)(co.GetPoint(i).Clone());
                ICAMPoint cp1 = co.GetPoint(i - 1);
                ICAMPoint cp2 = co.GetPoint(i);
                ICAMPoint cp3 = co.GetPoint(i + 1);
                if (i == 0)
                {
                    if ((Math.Abs(cp3.X - cp2.X) > 1e-8))
                    {
                        cp.A = ((cp3.V - cp2.V) / (cp3.X - cp2.X));
                    }
                }
                else if (i == xValues.Count - 1)
                {
                    if ((Math.Abs(cp2.X - cp1.X) > 1e-8))
                    {
                        cp.A = ((cp2.V - cp1.V) / (cp2.X - cp1.X));
                    }
                }
                else
                {
                    if ((Math.Abs(cp3.X - cp1.X) > 1e-8))
                    {
                        cp.A = ((cp3.V - cp1.V) / (cp3.X - cp1.X));
                    }
                }
                co.ModifyPoint(i, cp);
            }

            // Thinning removes iToDel interior points spread evenly, walking from the last
            // interior index down so lower indices stay valid; the end points are never visited.
            // With k = iMax - i + 1 points walked, deletion n+1 happens once (2n+1)·iMax ≤
            // 2·iToDel·k. Example: 10 points, keep 6: iMax 8, iToDel 4, deletes indices 8, 6, 4
            // and 2.
            int iMax = co.NumberOfPoints - 2;
            int iToDel = co.NumberOfPoints - iLSPoints;
            if (iToDel > 0)
            {
                int n = 0;
                for (int i = iMax; i > 0; i--)
                {
                    if ((2 * n + 1) * iMax <= 2 * iToDel * (iMax - i + 1))
                    {
                        co.DeleteObject(co.GetPoint(i));
                        n++;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Samples the curve at iNumberOfPoints evenly spaced master positions, both ends included,
        /// writing "x; y" lines that ReadASCIIFile's ';' split accepts; returns false if writing
        /// throws. Example: master 0 to 360 with 5 points gives x = 0, 90, 180, 270, 360.
        /// </summary>
        public bool WriteASCIIFile(ICAMObject co, String str, int iNumberOfPoints)
        {
            ICAMObject3 iCAM3 = co as ICAMObject3;
            if (iCAM3 == null)
            {
                return false;
            }
            IConverterToIEC cIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, false, DisplayMode.Decimal);
            try
            {
                using (AuthFileStream fsTarget = new AuthFileStream(str, FileMode.Create))
                using (StreamWriter sw = new StreamWriter(fsTarget))
                {
                    for (int i = 0; i < iNumberOfPoints; i++)
                    {
                        double x = iCAM3.Dimension.dMasterStart + ((iCAM3.Dimension.dMasterEnd - iCAM3.Dimension.dMasterStart) * i) / (iNumberOfPoints - 1);
                        sw.Write(cIEC.GetReal(x, TypeClass.LREAL));
                        sw.Write("; ");
                        sw.WriteLine(cIEC.GetReal(iCAM3.CalcSlaveValue(x), TypeClass.LREAL));
                        sw.Flush();
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns null unless the active view is a CAMEditor. With bToModify true, the current
        /// unmodified object is saved for undo before the modifiable one is returned, so callers
        /// that change the object must pass true.
        /// </summary>
        static public ICAMObject GetCAMObject(bool bToModify)
        {
            IView view = APEnvironment.Engine.Frame.ActiveView;
            if (view is CAMEditor)
            {
                CAMEditor ce = view as CAMEditor;
                if (bToModify)
                {
                    ce.SaveCAMForUndo(ce.GetCAMObject(false));
                }
                return ce.GetCAMObject(bToModify);
            }
            return null;
        }

        private void WriteSignedInteger(int i, ref BinaryWriter bw)
        {
            IConverterToIEC cIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(false, false, DisplayMode.Decimal);
            this.WriteString(cIEC.GetInteger(i, TypeClass.DINT), ref bw);
        }
        private void WriteUnsignedLong(ulong ul, ref BinaryWriter bw)
        {
            IConverterToIEC cIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(false, false, DisplayMode.Decimal);
            this.WriteString(cIEC.GetInteger(ul, TypeClass.ULINT), ref bw);
        }
        private void WriteDouble(double d, ref BinaryWriter bw)
        {
            IConverterToIEC cIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, false, DisplayMode.Decimal);
            this.WriteString(cIEC.GetReal(d, TypeClass.LREAL), ref bw);
        }
        /// <summary>
        /// Every field is exactly 20 bytes: the ASCII text cut at 20 bytes and padded with zero
        /// bytes, e.g. "360" becomes 3 text bytes and 17 zeros.
        /// </summary>
        private void WriteString(string s, ref BinaryWriter bw)
        {
            ASCIIEncoding asen = new ASCIIEncoding();
            byte[] result;
            result = asen.GetBytes(s);
            bw.Write(result, 0, Math.Min(result.Length, 20));
            byte[] bt = new byte[20 - Math.Min(result.Length, 20)];
            for (int i = 0; i < bt.Length; i++)
            {
                bt[i] = 0;
            }
            bw.Write(bt, 0, bt.Length);
        }
        /// <summary>
        /// Reads one 20-byte field and decodes it with the padding zero characters left in the
        /// string; at the end of the stream fewer bytes may come back.
        /// </summary>
        private string ReadString(ref BinaryReader br)
        {
            ASCIIEncoding asen = new ASCIIEncoding();
            byte[] s = br.ReadBytes(20);
            return asen.GetString(s);
        }
        /// <summary>
        /// Unboxing with (int) needs the converter to have returned a boxed int; any other boxed
        /// type throws InvalidCastException, which ReadCamFile's catch turns into false.
        /// </summary>
        private int ReadSignedInteger(ref BinaryReader br)
        {
            object o;
            TypeClass tc;
            IConverterFromIEC cIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            cIEC.GetInteger(ReadString(ref br), out o, out tc);
            return (int)o;
        }
        /// <summary>
        /// Same unboxing rule as above, here for a boxed UInt64.
        /// </summary>
        private ulong ReadUnsignedLong(ref BinaryReader br)
        {
            object o;
            TypeClass tc;
            IConverterFromIEC cIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            cIEC.GetInteger(ReadString(ref br), out o, out tc);
            return (UInt64)o;
        }
        /// <summary>
        /// Text without '.' is parsed as a whole number by Int64.Parse, e.g. "360" gives 360.0;
        /// text with '.' goes through the IEC real converter.
        /// </summary>
        private double ReadDouble(ref BinaryReader br)
        {
            IConverterFromIEC langIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            object o;
            TypeClass tc;
            string sTemp = ReadString(ref br);
            if (sTemp.IndexOf('.') == -1)
            {
                return (double)Int64.Parse(sTemp);
            }
            langIec.GetReal(sTemp, out o, out tc);
            return (double)o;
        }
    }
}
