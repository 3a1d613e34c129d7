/*
 * Exposes a rebar's shape-driven accessor: each method resolves the Rebar from its input and gets
 * its accessor, then either reads geometry and converts it to DesignScript or changes the bar
 * layout inside Transact.Using. No state is kept between calls, so each call fetches a fresh
 * accessor. The layout setters pass spacing and array length straight to the API without
 * ConvertToInternalInMM, so callers supply Revit internal length units, unlike the converted
 * lengths in ServiceFabricArea.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;
using System.Collections.Generic;

namespace ServiceReinforcement
{
    class ServiceRebarShapeDrivenAccessor
    {
        public static IList<Autodesk.DesignScript.Geometry.Curve> ComputeDrivingCurves(Document doc, object rebar)
        {
            var dbrebar = ConvertingDataFactory.TryGetRevitElement<Rebar>(rebar, doc).Element;

            var drivenAccessor = dbrebar.GetShapeDrivenAccessor();

            // Driving curves come back as Revit curves and are converted as one list, keeping
            // their order.
            var curves = drivenAccessor.ComputeDrivingCurves();

            var dscurves = ConvertingDataFactory.TryGetOrSetDsCurves(curves, doc);
            return dscurves;
        }

        public static Autodesk.DesignScript.Geometry.Line GetDistributionPath(Document doc, object rebar)
        {
            var dbrebar = ConvertingDataFactory.TryGetRevitElement<Rebar>(rebar, doc).Element;

            var drivenAccessor = dbrebar.GetShapeDrivenAccessor();

            var line = drivenAccessor.GetDistributionPath();

            // The converted geometry is cast to Line, so if BL_ToProtoType returns any other
            // geometry type the cast throws InvalidCastException.
            var dsline = (Autodesk.DesignScript.Geometry.Line)BLSystemReinforcement.BLGeometry.BLGeometryConversion.BL_ToProtoType(line);
            return dsline;
        }

        /// <summary>
        /// Places numberOfBarPositions positions across arrayLength; includeFirstBar and
        /// includeLastBar choose whether the end positions carry bars.
        /// </summary>
        public static void SetLayoutAsFixedNumber(Document doc, object rebar, int numberOfBarPositions, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            var dbrebar = ConvertingDataFactory.TryGetRevitElement<Rebar>(rebar, doc).Element;

            var drivenAccessor = dbrebar.GetShapeDrivenAccessor();

            Transact.Using(doc, () =>
            {
                drivenAccessor.SetLayoutAsFixedNumber(numberOfBarPositions, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);
            });
        }

        /// <summary>
        /// Spacing is an upper bound here, so the bar count follows from arrayLength rather than
        /// being given.
        /// </summary>
        public static void SetLayoutAsMaximumSpacing(Document doc, object rebar, double spacing, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            var dbrebar = ConvertingDataFactory.TryGetRevitElement<Rebar>(rebar, doc).Element;

            var drivenAccessor = dbrebar.GetShapeDrivenAccessor();

            Transact.Using(doc, () =>
            {
                drivenAccessor.SetLayoutAsMaximumSpacing(spacing, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);
            });
        }

        public static void SetLayoutAsMinimumClearSpacing(Document doc, object rebar, double spacing, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            var dbrebar = ConvertingDataFactory.TryGetRevitElement<Rebar>(rebar, doc).Element;

            var drivenAccessor = dbrebar.GetShapeDrivenAccessor();

            Transact.Using(doc, () =>
            {
                drivenAccessor.SetLayoutAsMinimumClearSpacing(spacing, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);
            });
        }

        /// <summary>
        /// The count and the spacing fix the array, so no length is passed; for example, 5
        /// positions at spacing s leave 4 gaps and span 4·s.
        /// </summary>
        public static void SetLayoutAsNumberWithSpacing(Document doc, object rebar, int numberOfBarPositions, double spacing, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            var dbrebar = ConvertingDataFactory.TryGetRevitElement<Rebar>(rebar, doc).Element;

            var drivenAccessor = dbrebar.GetShapeDrivenAccessor();

            Transact.Using(doc, () =>
            {
                drivenAccessor.SetLayoutAsNumberWithSpacing(numberOfBarPositions, spacing, barsOnNormalSide, includeFirstBar, includeLastBar);
            });
        }

        /// <summary>
        /// Reduces the set to a single bar, so no layout parameters are needed.
        /// </summary>
        public static void SetLayoutAsSingle(Document doc, object rebar)
        {
            var dbrebar = ConvertingDataFactory.TryGetRevitElement<Rebar>(rebar, doc).Element;

            var drivenAccessor = dbrebar.GetShapeDrivenAccessor();

            Transact.Using(doc, () =>
            {
                drivenAccessor.SetLayoutAsSingle();
            });
        }
    }
}
