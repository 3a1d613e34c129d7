// Plain stand-in for Revit's API (Autodesk.Revit.DB): points, curves and curve loops in
// internal feet, written from this project's callers. It is not Revit and rebuilds none of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Immutable 3D vectors, bounded lines, circular arcs and chains of them, all built from plain
    /// arithmetic. Lines and arcs keep their defining points, and moving or reversing one builds a
    /// new instance. CurveLoop checks that each appended curve starts where the previous one ends.
    /// </summary>
    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator *(XYZ a, double s) => new XYZ(a.X * s, a.Y * s, a.Z * s);

        public double DotProduct(XYZ other) => X * other.X + Y * other.Y + Z * other.Z;

        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);

        public double GetLength() => Math.Sqrt(DotProduct(this));

        public XYZ Normalize() => this * (1 / GetLength());

        public double DistanceTo(XYZ other) => (this - other).GetLength();

        public bool IsAlmostEqualTo(XYZ other) => DistanceTo(other) < 1e-9;

        public override string ToString() => "(" + X + ", " + Y + ", " + Z + ")";
    }

    /// <summary>
    /// A bounded curve from end point 0 to end point 1.
    /// </summary>
    public abstract class Curve
    {
        public abstract XYZ GetEndPoint(int index);

        public abstract double Length { get; }

        /// <summary>
        /// The point at a parameter; normalized parameters run from 0 at the start to 1 at the end.
        /// </summary>
        public abstract XYZ Evaluate(double parameter, bool normalized);

        internal abstract Curve Moved(XYZ offset);

        internal abstract Curve Reversed();
    }

    public class Line : Curve
    {
        private readonly XYZ start;
        private readonly XYZ end;

        private Line(XYZ start, XYZ end)
        {
            this.start = start;
            this.end = end;
        }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            // Only end points within 1e-9 of each other are rejected here, whereas Revit also
            // rejects lines shorter than its short-curve tolerance.
            if (endpoint1.IsAlmostEqualTo(endpoint2)) throw new ArgumentException("The end points of a line must differ.");
            return new Line(endpoint1, endpoint2);
        }

        public XYZ Direction => (end - start).Normalize();

        /// <summary>
        /// Any index other than 0 gives the end point here, and Arc does the same, whereas Revit
        /// throws for an index other than 0 or 1.
        /// </summary>
        public override XYZ GetEndPoint(int index) => index == 0 ? start : end;

        public override double Length => start.DistanceTo(end);

        public override XYZ Evaluate(double parameter, bool normalized) =>
            start + (end - start) * (normalized ? parameter : parameter / Length);

        internal override Curve Moved(XYZ offset) => new Line(start + offset, end + offset);

        internal override Curve Reversed() => new Line(end, start);
    }

    /// <summary>
    /// A circular arc through three points, held as centre, radius, plane axes and sweep.
    /// </summary>
    public class Arc : Curve
    {
        private readonly XYZ center;
        private readonly double radius;
        private readonly XYZ xAxis;
        private readonly XYZ yAxis;
        private readonly double sweep;

        private Arc(XYZ center, double radius, XYZ xAxis, XYZ yAxis, double sweep)
        {
            this.center = center;
            this.radius = radius;
            this.xAxis = xAxis;
            this.yAxis = yAxis;
            this.sweep = sweep;
        }

        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            XYZ a = end0 - end1;
            XYZ b = pointOnArc - end1;
            XYZ axb = a.CrossProduct(b);
            if (axb.GetLength() < 1e-12) throw new ArgumentException("The three points of an arc must not lie on one line.");
            XYZ center = end1 + (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(axb) * (1 / (2 * axb.DotProduct(axb)));
            double radius = end0.DistanceTo(center);
            XYZ normal = (pointOnArc - end0).CrossProduct(end1 - end0).Normalize();
            XYZ xAxis = (end0 - center).Normalize();
            XYZ yAxis = normal.CrossProduct(xAxis);
            XYZ r = end1 - center;
            double sweep = Math.Atan2(r.DotProduct(yAxis), r.DotProduct(xAxis));
            if (sweep <= 0) sweep += 2 * Math.PI;
            return new Arc(center, radius, xAxis, yAxis, sweep);
        }

        public double Radius => radius;

        public override XYZ GetEndPoint(int index) => Evaluate(index == 0 ? 0 : 1, true);

        public override double Length => radius * sweep;

        public override XYZ Evaluate(double parameter, bool normalized)
        {
            // A raw parameter is read as arc length here, whereas Revit's arc takes raw parameters
            // as angles in radians.
            double angle = normalized ? parameter * sweep : parameter / radius;
            return center + xAxis * (radius * Math.Cos(angle)) + yAxis * (radius * Math.Sin(angle));
        }

        internal override Curve Moved(XYZ offset) => new Arc(center + offset, radius, xAxis, yAxis, sweep);

        internal override Curve Reversed() => Create(GetEndPoint(1), GetEndPoint(0), Evaluate(0.5, true));
    }

    /// <summary>
    /// An ordered chain of curves.
    /// </summary>
    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> curves = new List<Curve>();

        public void Append(Curve curve)
        {
            if (curves.Count > 0 && !curves[curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(curve.GetEndPoint(0)))
                throw new ArgumentException("The curve does not start where the loop ends.");
            curves.Add(curve);
        }

        /// <summary>
        /// Reverses the loop: the curves run in the other order, each reversed.
        /// </summary>
        public void Flip()
        {
            var reversed = curves.Select(c => c.Reversed()).Reverse().ToList();
            curves.Clear();
            curves.AddRange(reversed);
        }

        public double GetExactLength() => curves.Sum(c => c.Length);

        /// <summary>
        /// A closed loop around a line, offset by half the thickness to each side, in the plane
        /// whose normal is given.
        /// </summary>
        public static CurveLoop CreateViaThicken(Curve pCurve, double thickness, XYZ normal)
        {
            if (!(pCurve is Line line)) throw new ArgumentException("Only a line can be thickened.");
            if (thickness <= 0) throw new ArgumentException("The thickness must be positive.");
            XYZ side = normal.CrossProduct(line.Direction);
            if (side.GetLength() < 1e-9) throw new ArgumentException("The normal must not be parallel to the curve.");
            side = side.Normalize() * (thickness / 2);
            Curve first = line.Moved(side * -1);
            Curve second = line.Moved(side).Reversed();
            var loop = new CurveLoop();
            loop.Append(first);
            loop.Append(Line.CreateBound(first.GetEndPoint(1), second.GetEndPoint(0)));
            loop.Append(second);
            loop.Append(Line.CreateBound(second.GetEndPoint(1), first.GetEndPoint(0)));
            return loop;
        }

        public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
