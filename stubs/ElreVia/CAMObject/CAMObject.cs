// Stand-in for the host platform: the cam object itself. It holds its content (CAMDataContent)
// and works on it: points stay ordered by master position, inserting a point splits the segment
// there, deleting an inner point joins its two segments; the curve is evaluated segment by segment.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.CAMObject
{
    [TypeGuid("{fb8cb023-fd21-491a-b56e-6a4c431d7b06}")]
    public class CAMObject : ICAMObject3
    {
        private CAMDataContent _data = new CAMDataContent();

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace => Guid.Empty;

        public bool CheckName(string stName) => !string.IsNullOrEmpty(stName);

        public bool CanRename => true;

        public string GetPositionText(long nPosition) => Name;

        public IEmbeddedObject[] EmbeddedObjects => null;

        public IUniqueIdGenerator UniqueIdGenerator => null;

        public bool AcceptsParentObject(IObject parentObject) => true;

        public bool AcceptsChildObject(Type childObjectType) => false;

        public void HandleRenamed()
        {
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => null;

        public int CheckRelationships(IObject parentObject, IObject[] childObjects) => 0;

        /// <summary>A cam with a copy of this one's content.</summary>
        public object Clone()
        {
            var clone = (CAMObject)MemberwiseClone();
            clone._data = _data.Copy();
            return clone;
        }

        public string Name => MetaObject?.Name;

        public ICAMArea Dimension => _data.Area;

        public bool Periodic { get => _data.Periodic; set => _data.Periodic = value; }

        public double Period { get => _data.Period; set => _data.Period = value; }

        public ICAMProperties Properties => _data.Properties;

        public ICAMSegmentManager CAMSegmentManager { get; } = new CAMSegmentManager();

        public int NumberOfPoints => _data.Points.Count;

        public int NumberOfSegments => _data.Points.Count - 1;

        public ICAMPoint GetPoint(int nIndex) => nIndex >= 0 && nIndex < _data.Points.Count ? _data.Points[nIndex] : null;

        public int GetIndexOfPoint(ICAMPoint point) => _data.Points.IndexOf(point as CAMPoint);

        public ICAMPoint GetClosestPoint(double dX) => _data.Points.OrderBy(p => Math.Abs(p.X - dX)).First();

        public void InsertPoint(double dX, double dY, double dV, double dA, double dJ)
        {
            var points = _data.Points;
            int k = points.Count(p => p.X <= dX);
            points.Insert(k, new CAMPoint(dX, dY, dV, dA, dJ));
            _data.SegmentTypes.Insert(Math.Min(k, _data.SegmentTypes.Count), _data.SegmentTypes[Math.Max(0, Math.Min(k - 1, _data.SegmentTypes.Count - 1))]);
        }

        public void ModifyPoint(int nIndex, ICAMPoint point)
        {
            _data.Points[nIndex] = CAMPoint.From(point);
            _data.Points = _data.Points.OrderBy(p => p.X).ToList();
        }

        public void ModifyPoint(ICAMPoint oldPoint, ICAMPoint newPoint) => ModifyPoint(GetIndexOfPoint(oldPoint), newPoint);

        public void DeleteObject(object o)
        {
            switch (o)
            {
                case ICAMPoint point:
                    int i = GetIndexOfPoint(point);
                    if (i > 0 && i < _data.Points.Count - 1)
                    {
                        _data.Points.RemoveAt(i);
                        _data.SegmentTypes.RemoveAt(i);
                    }
                    break;
                case ICAMTappetTrack track:
                    _data.Tracks.Remove(track as CAMTappetTrack);
                    break;
                case ICAMTappet tappet:
                    _data.Tracks.Any(t => t.Remove(tappet));
                    break;
            }
        }

        public ICAMSegment GetSegment(int nIndex)
        {
            return nIndex >= 0 && nIndex < NumberOfSegments ? new CAMSegment(_data.SegmentTypes[nIndex], _data.Points[nIndex], _data.Points[nIndex + 1]) : null;
        }

        public int GetIndexOfSegment(ICAMSegment segment)
        {
            for (int i = 0; i < NumberOfSegments; i++)
                if (GetSegment(i).Equals(segment))
                    return i;
            return -1;
        }

        public ICAMSegment GetSegmentWithPoint(double dX) => Enumerable.Range(0, NumberOfSegments).Select(GetSegment).FirstOrDefault(s => s.IsInside(dX));

        public void ModifySegment(int nIndex, ICAMSegment segment)
        {
            _data.SegmentTypes[nIndex] = segment.Type;
            _data.Points[nIndex] = CAMPoint.From(segment.StartPoint);
            _data.Points[nIndex + 1] = CAMPoint.From(segment.EndPoint);
            _data.Points = _data.Points.OrderBy(p => p.X).ToList();
        }

        public ICAMDataContent GetCAMDataContent() => _data.Copy();

        public void SetCAMDataContent(ICAMDataContent content) => _data = ((CAMDataContent)content).Copy();

        public int NumberOfTappetTracks => _data.Tracks.Count;

        public ICAMTappetTrack GetTappetTrack(int nIndex) => nIndex >= 0 && nIndex < _data.Tracks.Count ? _data.Tracks[nIndex] : null;

        public ICAMTappetTrack GetTappetTrackByID(int nID) => _data.Tracks.FirstOrDefault(t => t.ID == nID);

        public bool AppendTappetTrack(int nID)
        {
            if (GetTappetTrackByID(nID) != null)
                return false;
            _data.Tracks.Add(new CAMTappetTrack(nID));
            return true;
        }

        public void DeleteTappetTrack(int nID) => _data.Tracks.RemoveAll(t => t.ID == nID);

        public bool GetContinuityRequirement(int nIndex) => _data.Continuity[nIndex];

        public void SetContinuityRequirement(int nIndex, bool bRequired) => _data.Continuity[nIndex] = bRequired;

        /// <summary>The segment at a master position; outside the points, the first or last one.</summary>
        private ICAMSegment SegmentAt(double dX) => GetSegmentWithPoint(dX) ?? GetSegment(dX < _data.Points[0].X ? 0 : NumberOfSegments - 1);

        public double CalcSlaveValue(double dX) => SegmentAt(dX).GetY(dX);

        public double CalcVelValue(double dX) => SegmentAt(dX).GetV(dX);

        public double CalcAccValue(double dX) => SegmentAt(dX).GetA(dX);

        public double CalcJerkValue(double dX) => SegmentAt(dX).GetJ(dX);

        /// <summary>Each segment sampled at 21 positions.</summary>
        private IEnumerable<double> Samples(Func<ICAMSegment, double, double> f)
        {
            for (int i = 0; i < NumberOfSegments; i++)
            {
                ICAMSegment s = GetSegment(i);
                for (int k = 0; k <= 20; k++)
                    yield return f(s, s.StartPoint.X + (s.EndPoint.X - s.StartPoint.X) * k / 20);
            }
        }

        public double MinVelocity => Samples((s, x) => s.GetV(x)).Min();

        public double MaxVelocity => Samples((s, x) => s.GetV(x)).Max();

        public double MinAcceleration => Samples((s, x) => s.GetA(x)).Min();

        public double MaxAcceleration => Samples((s, x) => s.GetA(x)).Max();

        public double MinJerk => Samples((s, x) => s.GetJ(x)).Min();

        public double MaxJerk => Samples((s, x) => s.GetJ(x)).Max();
    }
}
