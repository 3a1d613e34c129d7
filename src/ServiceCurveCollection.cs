/*
 * Moves curves between DesignScript geometry and a CurveCollection of Revit curves. Each incoming
 * curve is converted with TryGetOrSetDbCurve before it is appended, and reading converts the
 * stored Revit curves back with TryGetOrSetDsCurves. No method opens a transaction; the document
 * is only used for the conversions.
 */
using System.Collections.Generic;
using Autodesk.DesignScript.Geometry;
using BLSystemReinforcement.RevitWrappers;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.BLSystem.ConvToEntity;
using Autodesk.Revit.DB;
using Curve = Autodesk.DesignScript.Geometry.Curve;

namespace ServiceReinforcement
{
    internal class ServiceCurveCollection
    {
        /// <summary>
        /// Create Curve Collection 
        /// </summary>
        public static CurveCollection Create() => new CurveCollection();

        /// <summary>
        /// Append Curve
        /// <param name="doc"></param>
        /// <param name="curveCollection"></param>
        /// <param name="curve"></param>
        /// </summary>
        public static void Append(Document doc, CurveCollection curveCollection, object curve)
        {
            // The curve object is converted to a Revit curve first, and the collection passed in
            // is changed in place.
            Autodesk.Revit.DB.Curve revitCurve = ConvertingDataFactory.TryGetOrSetDbCurve(curve, doc).DbCurve;
            curveCollection.Append(revitCurve);
        }

        /// <summary>
        /// Get Curves from CurveCollection
        /// <param name="doc"></param>
        /// <param name="curveCollection"></param>
        /// </summary>
        public static IList<Curve> GetCurves(Document doc, CurveCollection curveCollection)
        {
            // The stored Revit curves are converted back to DesignScript curves.
            IList<Curve> curves = ConvertingDataFactory.TryGetOrSetDsCurves(curveCollection.GetCurves(), doc);
            return curves;
        }

        /// <summary>
        /// Create CurveCollection From List Of Curves
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="curves"></param>
        public static CurveCollection FromListOfCurves(Document doc, IList<Curve> curves)
        {
            CurveCollection CurveCollection = new CurveCollection();
            // Curves are appended in list order. An empty list gives an empty collection, and a
            // null list throws in the foreach.
            foreach(Curve curve in curves)
            {
                Autodesk.Revit.DB.Curve revitCurve = ConvertingDataFactory.TryGetOrSetDbCurve(curve, doc).DbCurve;
                CurveCollection.Append(revitCurve);
            }
            return CurveCollection;
        }
    }
}
