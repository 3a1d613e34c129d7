using System.Collections.Generic;
using Autodesk.Revit.DB;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.RevitWrappers;
using BLSystemReinforcement.BLSystem.ConvToEntity;
using Autodesk.DesignScript.Geometry;
using BLSystemReinforcement;
using Curve = Autodesk.DesignScript.Geometry.Curve;

namespace ServiceReinforcement
{
    /// <summary>
    /// Wraps Revit curve loops so they can be built curve by curve from design-script input.
    /// </summary>
    internal class ServiceCurveLoopWrapper
    {
        /// <summary>
        /// Create CurveLoopWrapper
        /// </summary>
        public static CurveLoopWrapper Create() => new CurveLoopWrapper();

        /// <summary>
        /// Append Curve
        /// <param name="doc"></param>
        /// <param name="curveLoop"></param>
        /// <param name="curve"></param>
        /// </summary>
        public static void Append(Document doc, CurveLoopWrapper curveLoop, object curve)
        {
            Autodesk.Revit.DB.Curve revitCurve = ConvertingDataFactory.TryGetOrSetDbCurve(curve, doc).DbCurve;
            // Each appended curve must start where the previous one ends, or Revit rejects it as a
            // discontinuous loop.
            curveLoop.Append(revitCurve);
        }

        /// <summary>
        /// Create CurveLoop Via Thicken
        /// <param name="doc"></param>
        /// <param name="curve"></param>
        /// <param name="thickness"></param>
        /// <param name="normal"></param>
        /// </summary>
        public static CurveLoopWrapper CreateViaThicken(Document doc, object curve, double thickness, object normal)
        {
            Autodesk.Revit.DB.Curve revitCurve = ConvertingDataFactory.TryGetOrSetDbCurve(curve, doc).DbCurve;
            XYZ Normal = ConvertingDataFactory.TryGetOrSetDbXYZ(normal).XYZ;

            // The curve is offset by thickness along the normal direction and closed into one
            // loop, so a thickness of zero or a normal parallel to the curve cannot give a valid
            // loop.
            Autodesk.Revit.DB.CurveLoop curveLoop = Autodesk.Revit.DB.CurveLoop.CreateViaThicken(revitCurve, thickness, Normal);
            return new CurveLoopWrapper(curveLoop);
        }

        /// <summary>
        /// Flip CurveLoop
        /// <param name="curveLoop"></param>
        /// </summary>
        public static void Flip(CurveLoopWrapper curveLoop)
        {
            // Reverses the loop direction in place, which switches it between clockwise and
            // counter-clockwise for any code that relies on orientation.
            curveLoop.Flip();
        }

        /// <summary>
        /// Get CurveLoop Length
        /// <param name="curveLoop"></param>
        /// </summary>
        public static double GetExactLength(CurveLoopWrapper curveLoop)
        {
            // The sum of all curve lengths in Revit internal feet; no conversion to millimetres is
            // made here.
            return curveLoop.GetExactLength();
        }

        /// <summary>
        /// Get Curves from CurveLoop
        /// <param name="doc"></param>
        /// <param name="curveLoop"></param>
        /// </summary>
        public static IList<Curve> GetCurves(Document doc, CurveLoopWrapper curveLoop)
        {
            IList<Curve> curves = ConvertingDataFactory.TryGetOrSetDsCurves(curveLoop.GetLoop(), doc);
            return curves;
        }
        
        /// <summary>
        /// Get CurveLoop From List Of Curves
        /// <param name="doc"></param>
        /// <param name="curves"></param>
        /// </summary>
        public static CurveLoopWrapper FromListOfCurves(Document doc, IList<Curve> curves)
        {
            CurveLoopWrapper curveloop = new CurveLoopWrapper();
            foreach(Curve curve in curves)
            {
                // Curves are appended in list order, so the list must already be ordered head to
                // tail.
                Autodesk.Revit.DB.Curve revitCurve = ConvertingDataFactory.TryGetOrSetDbCurve(curve, doc).DbCurve;
                curveloop.Append(revitCurve);
            }
            return curveloop;
        }
    }
}
