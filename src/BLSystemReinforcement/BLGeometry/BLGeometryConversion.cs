using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BLSystemReinforcement.BLSystem;
using DS = Autodesk.DesignScript.Geometry;

namespace BLSystemReinforcement.BLGeometry
{
    /// <summary>
    /// Converts lines and arcs between DesignScript geometry, in millimetres, and Revit geometry,
    /// in internal feet. Any other curve kind is rejected with an exception that names it.
    /// </summary>
    public static class BLGeometryConversion
    {
        /// <summary>
        /// With performHostUnitConversion, millimetres become internal feet; without it, the
        /// coordinates are taken as they are.
        /// </summary>
        public static Curve BL_ToRevitType(this DS.Curve curve, bool performHostUnitConversion = true)
        {
            Func<DS.Point, XYZ> toXYZ = point => performHostUnitConversion
                ? new XYZ(point.X.ConvertToInternalInMM(), point.Y.ConvertToInternalInMM(), point.Z.ConvertToInternalInMM())
                : new XYZ(point.X, point.Y, point.Z);
            switch (curve)
            {
                case DS.Line line:
                    return Line.CreateBound(toXYZ(line.StartPoint), toXYZ(line.EndPoint));
                case DS.Arc arc:
                    return Arc.Create(toXYZ(arc.StartPoint), toXYZ(arc.EndPoint), toXYZ(arc.PointAtParameter(0.5)));
                case null:
                    throw new ArgumentNullException(nameof(curve));
                default:
                    throw new ArgumentException("A " + curve.GetType().Name + " cannot be converted to a Revit curve; only lines and arcs can.");
            }
        }

        /// <summary>
        /// A line or an arc converts to one DesignScript curve, so nestIfNeeded finds nothing to
        /// nest here.
        /// </summary>
        public static DS.Curve BL_ToProtoType(this Curve curve, bool nestIfNeeded = true)
        {
            Func<XYZ, DS.Point> toPoint = xyz => DS.Point.ByCoordinates(xyz.X.ConvertFromInternalInMM(), xyz.Y.ConvertFromInternalInMM(), xyz.Z.ConvertFromInternalInMM());
            switch (curve)
            {
                case Line line:
                    return DS.Line.ByStartPointEndPoint(toPoint(line.GetEndPoint(0)), toPoint(line.GetEndPoint(1)));
                case Arc arc:
                    return DS.Arc.ByThreePoints(toPoint(arc.GetEndPoint(0)), toPoint(arc.Evaluate(0.5, true)), toPoint(arc.GetEndPoint(1)));
                case null:
                    throw new ArgumentNullException(nameof(curve));
                default:
                    throw new ArgumentException("A " + curve.GetType().Name + " cannot be converted to a DesignScript curve; only lines and arcs can.");
            }
        }

        /// <summary>
        /// Converts each curve of the sequence, keeping its order.
        /// </summary>
        public static IList<DS.Curve> BL_ToProtoType(this IEnumerable<Curve> curves, bool nestIfNeeded = true)
        {
            return curves.Select(curve => curve.BL_ToProtoType(nestIfNeeded)).ToList();
        }
    }
}
