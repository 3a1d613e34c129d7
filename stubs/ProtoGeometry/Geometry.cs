// Plain stand-in for Dynamo's DesignScript geometry library (ProtoGeometry), written from this
// project's callers. It has no geometry kernel: plain numbers, which the library takes as
// millimetres. It is not Dynamo and rebuilds none of it.
using System;

namespace Autodesk.DesignScript.Geometry
{
    public class Point
    {
        private Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Point ByCoordinates(double x, double y, double z) => new Point(x, y, z);

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        internal Vector AsVector() => Vector.ByCoordinates(X, Y, Z);

        public override string ToString() => "Point(X = " + X + ", Y = " + Y + ", Z = " + Z + ")";
    }

    public class Vector
    {
        private Vector(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector ByCoordinates(double x, double y, double z) => new Vector(x, y, z);

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        /// <summary>
        /// Dynamo's Vector has public Add, Subtract, Scale, Dot, Cross, Length and AsPoint, and its
        /// Point has a public AsVector. This stub makes them internal, so code outside this
        /// assembly cannot call them.
        /// </summary>
        internal Vector Add(Vector v) => new Vector(X + v.X, Y + v.Y, Z + v.Z);
        internal Vector Subtract(Vector v) => new Vector(X - v.X, Y - v.Y, Z - v.Z);
        internal Vector Scale(double s) => new Vector(X * s, Y * s, Z * s);
        internal double Dot(Vector v) => X * v.X + Y * v.Y + Z * v.Z;
        internal Vector Cross(Vector v) => new Vector(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        internal double Length => Math.Sqrt(Dot(this));
        internal Point AsPoint() => Point.ByCoordinates(X, Y, Z);

        public override string ToString() => "Vector(X = " + X + ", Y = " + Y + ", Z = " + Z + ")";
    }

    /// <summary>
    /// A bounded curve; parameters run from 0 at the start point to 1 at the end point.
    /// </summary>
    public abstract class Curve
    {
        public abstract Point StartPoint { get; }

        public abstract Point EndPoint { get; }

        public abstract double Length { get; }

        public abstract Point PointAtParameter(double param);
    }

    public class Line : Curve
    {
        private readonly Point start;
        private readonly Point end;

        private Line(Point start, Point end)
        {
            this.start = start;
            this.end = end;
        }

        public static Line ByStartPointEndPoint(Point startPoint, Point endPoint) => new Line(startPoint, endPoint);

        public override Point StartPoint => start;

        public override Point EndPoint => end;

        public override double Length => end.AsVector().Subtract(start.AsVector()).Length;

        public override Point PointAtParameter(double param) =>
            start.AsVector().Add(end.AsVector().Subtract(start.AsVector()).Scale(param)).AsPoint();
    }

    /// <summary>
    /// A circular arc that runs from the first point through the second to the third.
    /// </summary>
    public class Arc : Curve
    {
        private readonly Vector center;
        private readonly Vector xAxis;
        private readonly Vector yAxis;
        private readonly double radius;
        private readonly double sweep;

        private Arc(Vector center, Vector xAxis, Vector yAxis, double radius, double sweep)
        {
            this.center = center;
            this.xAxis = xAxis;
            this.yAxis = yAxis;
            this.radius = radius;
            this.sweep = sweep;
        }

        public static Arc ByThreePoints(Point firstPoint, Point secondPoint, Point thirdPoint)
        {
            Vector p0 = firstPoint.AsVector(), p1 = secondPoint.AsVector(), p2 = thirdPoint.AsVector();
            Vector u = p1.Subtract(p0), v = p2.Subtract(p0), n = u.Cross(v);
            if (n.Length < 1e-9) throw new ArgumentException("The three points of an arc must not lie on one line.");
            Vector center = p0.Add(v.Cross(n).Scale(u.Dot(u)).Add(n.Cross(u).Scale(v.Dot(v))).Scale(1 / (2 * n.Dot(n))));
            double radius = p0.Subtract(center).Length;
            Vector xAxis = p0.Subtract(center).Scale(1 / radius);
            Vector yAxis = n.Scale(1 / n.Length).Cross(xAxis);
            Vector r = p2.Subtract(center);
            double sweep = Math.Atan2(r.Dot(yAxis), r.Dot(xAxis));
            if (sweep <= 0) sweep += 2 * Math.PI;
            return new Arc(center, xAxis, yAxis, radius, sweep);
        }

        public double Radius => radius;

        public override Point StartPoint => PointAtParameter(0);

        public override Point EndPoint => PointAtParameter(1);

        public override double Length => radius * sweep;

        public override Point PointAtParameter(double param)
        {
            double angle = param * sweep;
            return center.Add(xAxis.Scale(radius * Math.Cos(angle))).Add(yAxis.Scale(radius * Math.Sin(angle))).AsPoint();
        }
    }
}
