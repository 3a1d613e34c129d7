using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BLSystemReinforcement.BLGeometry;
using BLSystemReinforcement.BLSystem.ConvToCurveDb;
using BLSystemReinforcement.BLSystem.ConvToEntity;
using DS = Autodesk.DesignScript.Geometry;

namespace BLSystemReinforcement.BLSystem
{
    /// <summary>
    /// Turns the loosely typed inputs of the nodes (elements, ids, numbers, DesignScript
    /// geometry) into Revit objects of a document, and Revit results back into DesignScript
    /// geometry. DesignScript lengths are millimetres, Revit's are internal feet.
    /// </summary>
    public static class ConvertingDataFactory
    {
        private const double MillimetresPerFoot = 304.8;
        private const double SquareMillimetresPerSquareFoot = 92903.04;

        /// <summary>
        /// Accepts a T itself, an ElementId or an integer id looked up in the document. Null, an
        /// id with no element, an element of another type or of another document, and any other
        /// value are rejected with an exception that names the input and the expected type.
        /// </summary>
        public static oRevitElement<T> TryGetRevitElement<T>(this object input, Document doc)
        {
            string expected = typeof(T).Name;
            object found = input;
            if (input == null)
                throw new ArgumentNullException(nameof(input), "No input given where a " + expected + " is expected.");
            if (!(input is T))
            {
                ElementId id = input as ElementId ?? (IsInteger(input) ? new ElementId(Convert.ToInt64(input)) : null);
                if (id == null)
                    throw new ArgumentException("The input " + input + " (" + input.GetType().Name + ") is not a " + expected + " or its id.");
                found = doc.GetElement(id);
                if (found == null)
                    throw new ArgumentException("No element with id " + id + " in the document; a " + expected + " is expected.");
                if (!(found is T))
                    throw new ArgumentException("The element with id " + id + " is a " + found.GetType().Name + ", not a " + expected + ".");
            }
            if (found is Element element && element.Document != doc)
                throw new ArgumentException("The element " + element.Id + " (" + expected + ") belongs to another document.");
            return new oRevitElement<T>((T)found);
        }

        /// <summary>
        /// An ElementId from an ElementId, an element or an integer. With allowNull, a null input
        /// gives a null result; without it, null is rejected.
        /// </summary>
        public static oRevitElement<ElementId> TryGetElementId(object input, bool allowNull = false)
        {
            switch (input)
            {
                case null when allowNull:
                    return null;
                case null:
                    throw new ArgumentNullException(nameof(input), "No input given where an element id is expected.");
                case ElementId id:
                    return new oRevitElement<ElementId>(id);
                case Element element:
                    return new oRevitElement<ElementId>(element.Id);
                default:
                    if (IsInteger(input)) return new oRevitElement<ElementId>(new ElementId(Convert.ToInt64(input)));
                    throw new ArgumentException("The input " + input + " (" + input.GetType().Name + ") is not an element id.");
            }
        }

        /// <summary>
        /// An XYZ as it is; a DesignScript Point from millimetres to internal feet; a DesignScript
        /// Vector as it is, since a direction is not scaled. Null gives a null XYZ.
        /// </summary>
        public static IXYZGetter TryGetOrSetDbXYZ(this object input)
        {
            switch (input)
            {
                case null:
                case XYZ _:
                    return new oEntity { XYZ = (XYZ)input };
                case DS.Point point:
                    return new oEntity { XYZ = new XYZ(point.X.ConvertToInternalInMM(), point.Y.ConvertToInternalInMM(), point.Z.ConvertToInternalInMM()) };
                case DS.Vector vector:
                    return new oEntity { XYZ = new XYZ(vector.X, vector.Y, vector.Z) };
                default:
                    throw new ArgumentException("The input " + input + " (" + input.GetType().Name + ") is not a point or a vector.");
            }
        }

        /// <summary>
        /// A Revit curve as it is, a DesignScript curve converted, or a curve element (ModelCurve)
        /// or its id resolved to its geometry curve.
        /// </summary>
        public static IDbCurveGetter TryGetOrSetDbCurve(object input, Document doc)
        {
            switch (input)
            {
                case Curve curve:
                    return new oEntity { DbCurve = curve };
                case DS.Curve dsCurve:
                    return new oEntity { DbCurve = dsCurve.BL_ToRevitType(true) };
                default:
                    return new oEntity { DbCurve = TryGetRevitElement<ModelCurve>(input, doc).Element.GeometryCurve };
            }
        }

        public static IList<Curve> TryGetOrSetDBCurves(this IList<object> inputs, Document doc)
        {
            return inputs.Select(input => TryGetOrSetDbCurve(input, doc).DbCurve).ToList();
        }

        /// <summary>
        /// Each item (an id, a curve element or a Revit curve) to a DesignScript curve.
        /// </summary>
        public static IList<DS.Curve> TryGetOrSetDsCurves(IEnumerable inputs, Document doc)
        {
            return inputs.Cast<object>().Select(input => TryGetOrSetDbCurve(input, doc).DbCurve.BL_ToProtoType()).ToList();
        }

        public static IList<DS.Curve> ConvertToDsCurves(this IList<Curve> curves)
        {
            return curves.BL_ToProtoType();
        }

        public static IVectorGetter TryGetOrSetDsVector(XYZ xyz)
        {
            return new oEntity { Vector = DS.Vector.ByCoordinates(xyz.X, xyz.Y, xyz.Z) };
        }

        public static IPointGetter TryGetOrSetDsPoint(XYZ xyz)
        {
            return new oEntity { Point = DS.Point.ByCoordinates(xyz.X.ConvertFromInternalInMM(), xyz.Y.ConvertFromInternalInMM(), xyz.Z.ConvertFromInternalInMM()) };
        }

        public static double ConvertToInternalInMM(this double millimetres) => millimetres / MillimetresPerFoot;

        public static double ConvertFromInternalInMM(this double feet) => feet * MillimetresPerFoot;

        public static double ConvertFromInternalInMMSQ(double squareFeet) => squareFeet * SquareMillimetresPerSquareFoot;

        private static bool IsInteger(object input) => input is int || input is long;
    }
}
