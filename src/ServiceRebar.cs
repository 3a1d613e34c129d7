/*
 * Exposes static operations on Revit rebar that take loosely typed arguments and resolve them
 * before acting. Elements are looked up with TryGetRevitElement, enums through the matching
 * Service* GetValue plus a cast, and points or vectors through TryGetOrSetDbXYZ. All of these
 * lookups finish before any transaction opens. Reads then query the Rebar directly. Every write,
 * including each creation, runs inside Transact.Using, and a created element comes back out
 * through a local captured by the delegate.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.RevitWrappers;

namespace ServiceReinforcement
{
    // ReSharper disable once InconsistentNaming
    
    internal class ServiceRebar
    {
        /// <summary>
        /// Only reads the rebar, so no transaction is opened; the result is the boolean from the
        /// API, returned as object.
        /// </summary>
        public static object CanApplyPresentationMode(Document doc, object Rebar, object View)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            var view = View.TryGetRevitElement<View>(doc).Element;

            return rebar.CanApplyPresentationMode(view);
        }

        /// <summary>
        /// Changes the bar's presentation in one view, which modifies the document, so the call
        /// runs inside Transact.Using.
        /// </summary>
        public static void ClearPresentationMode(Document doc, object Rebar, object View)
        {
            var rebarDb = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            var dbView = View.TryGetRevitElement<View>(doc).Element;

            Transact.Using(doc, () =>
            {
                rebarDb.ClearPresentationMode(dbView);
            });
        }

        /// <summary>
        /// Each CurveLoopWrapper is unwrapped with GetLoop before the transaction, and the list
        /// order is kept in the loops passed to Revit.
        /// </summary>
        public static Rebar CreateFreeForm(Document doc, object RebarBarType, object HostElement, IList<CurveLoopWrapper> curves)
        {
            var dbRebarBarType = RebarBarType.TryGetRevitElement<RebarBarType>(doc).Element;
            var dbHostElement = HostElement.TryGetRevitElement<Element>(doc).Element;
            var curveLoops = curves.Select(x => x.GetLoop()).ToList();

            // Assigned inside the delegate, because the action given to Transact.Using cannot
            // return a value itself.
            Rebar returnVal = null;

            Transact.Using(doc, () =>
            {
                RebarFreeFormValidationResult validationResult;
                returnVal = Rebar.CreateFreeForm(doc, dbRebarBarType, dbHostElement, curveLoops, out validationResult);
                // Any result other than Success is thrown with the enum member name as the
                // message, so a failed validation surfaces as an exception instead of a returned
                // rebar.
                if (validationResult != RebarFreeFormValidationResult.Success) throw new System.Exception(validationResult.ToString());
            });

            return returnVal;
        }

        public static Rebar CreateFromCurves(
            Document doc, object rebarStyle, object rebarBarType, object startRebarHookType, object endRebarHookType, object host,
            object norm, IList<object> curves, object startHookOrient, object endHookOrient)
        {
            // RebarStyle is an enum, so it is resolved through ServiceRebarStyle rather than
            // looked up as an element.
            var dbRebarStyle = (RebarStyle)ServiceRebarStyle.GetValue(rebarStyle);
            var dbBarType = rebarBarType.TryGetRevitElement<RebarBarType>(doc).Element;
            // A null hook type argument stays null and is passed to Revit as is, which leaves that
            // end of the bar without a hook; the same applies to the end hook.
            var dbstartHookType = startRebarHookType == null ? null : startRebarHookType.TryGetRevitElement<RebarHookType>(doc).Element;
            var dbEndHookType = endRebarHookType == null ? null : endRebarHookType.TryGetRevitElement<RebarHookType>(doc).Element;
            var dbHost = host.TryGetRevitElement<Element>(doc).Element;

            var normXYZ = norm.TryGetOrSetDbXYZ().XYZ;

            // Unlike CreateFromCurvesAndShape, the curves arrive as a plain list and are resolved
            // against doc in one call.
            var dbCurves = curves.TryGetOrSetDBCurves(doc);

            var dbStartHookOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(startHookOrient);
            var dbEndHookOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(endHookOrient);

            Rebar dbRebar = null;

            Transact.Using(doc, () =>
            {
                // The two trailing true values fill useExistingShapeIfPossible and createNewShape,
                // so Revit first tries to match an existing shape and otherwise makes a new one.
                dbRebar = Rebar.CreateFromCurves(doc, dbRebarStyle, dbBarType, dbstartHookType, dbEndHookType, dbHost, normXYZ, dbCurves,
                    dbStartHookOrientation, dbEndHookOrientation, true, true);
            });
            return dbRebar;
        }

        public static Rebar CreateFromCurvesAndShape(
            Document doc, object rebarShape, object rebarBarType, object startRebarHookType, object endRebarHookType, object host,
            object norm, CurveLoopWrapper curves, object startHookOrient, object endHookOrient)
        {
            var dbRebarShape = rebarShape.TryGetRevitElement<RebarShape>(doc).Element;
            var dbBarType = rebarBarType.TryGetRevitElement<RebarBarType>(doc).Element;
            var dbstartHookType = startRebarHookType == null ? null : startRebarHookType.TryGetRevitElement<RebarHookType>(doc).Element;
            var dbEndHookType = endRebarHookType == null ? null : endRebarHookType.TryGetRevitElement<RebarHookType>(doc).Element;
            var dbHost = host.TryGetRevitElement<Element>(doc).Element;

            var normXYZ = norm.TryGetOrSetDbXYZ().XYZ;

            // The curves of the single loop are copied in loop order, because the API takes an
            // IList<Curve> rather than a CurveLoop.
            IList<Curve> dbCurves = new List<Curve>();
            foreach (var curve in curves.GetLoop())
            {
                dbCurves.Add((Curve)curve);
            }

            var dbStartHookOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(startHookOrient);
            var dbEndHookOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(endHookOrient);

            Rebar dbRebar = null;

            Transact.Using(doc, () =>
            {
                dbRebar = Rebar.CreateFromCurvesAndShape(doc, dbRebarShape, dbBarType, dbstartHookType, dbEndHookType, dbHost, normXYZ, dbCurves,
                    dbStartHookOrientation, dbEndHookOrientation);
            });
            return dbRebar;
        }

        /// <summary>
        /// The value named norm is passed in the API's origin position, and xVector and yVector set
        /// the directions of the shape's x and y axes.
        /// </summary>
        public static Rebar CreateFromRebarShape(Document doc, object rebarShape, object rebarBarType, object host, object norm, object xVector, object yVector)
        {
            var dbRebarShape = rebarShape.TryGetRevitElement<RebarShape>(doc).Element;
            var dbBarType = rebarBarType.TryGetRevitElement<RebarBarType>(doc).Element;
            var dbHost = host.TryGetRevitElement<Element>(doc).Element;

            var normXYZ = norm.TryGetOrSetDbXYZ().XYZ;
            var xVectorXYZ = xVector.TryGetOrSetDbXYZ().XYZ;
            var yVectorXYZ = yVector.TryGetOrSetDbXYZ().XYZ;

            Rebar dbRebar = null;

            Transact.Using(doc, () =>
            {
                dbRebar = Rebar.CreateFromRebarShape(doc, dbRebarShape, dbBarType, dbHost, normXYZ, xVectorXYZ, yVectorXYZ);
            });

            return dbRebar;
        }

        /// <summary>
        /// Read only: BarIndex picks one bar of the set, the three flags shape the returned
        /// geometry, and the Revit curves are converted to DesignScript curves before returning.
        /// </summary>
        public static IList<Autodesk.DesignScript.Geometry.Curve> CenterlineCurves(Document doc, object Rebar, bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius, object MultiplanarOption, int BarIndex)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            var multiplanarOption = (MultiplanarOption)ServiceMultiplanarOption.GetValue(MultiplanarOption);

            var curvesRevit = rebar.GetCenterlineCurves(adjustForSelfIntersection, suppressHooks, suppressBendRadius, multiplanarOption, BarIndex);
            var curvesDS = curvesRevit.ConvertToDsCurves();

            return curvesDS;
        }

        /// <summary>
        /// The bend data object from Revit is returned unchanged.
        /// </summary>
        public static object GetBendData(Document doc, object Rebar)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;

            return rebar.GetBendData();
        }

        /// <summary>
        /// The API takes the view before the bar index, so the arguments are reordered in the call
        /// below.
        /// </summary>
        public static void SetBarHiddenStatus(Document doc, object Rebar, int BarIndex, object View, bool hide)
        {
            var dbRebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            var dbView = View.TryGetRevitElement<View>(doc).Element;

            Transact.Using(doc, () =>
            {
                dbRebar.SetBarHiddenStatus(dbView, BarIndex, hide);
            });
        }

        public static void SetPresentationMode(Document doc, object Rebar, object View, object RebarPresentationMode)
        {
            var dbRebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            var dbView = View.TryGetRevitElement<View>(doc).Element;
            var mode = (RebarPresentationMode)ServiceRebarPresentationMode.GetValue(RebarPresentationMode);

            Transact.Using(doc, () =>
            {
                dbRebar.SetPresentationMode(dbView, mode);
            });
        }

        /// <summary>
        /// The view is resolved as View3D, since this setting only takes a 3D view.
        /// </summary>
        public static void SetSolidInView(Document doc, object Rebar, object View3d, bool Solid)
        {
            var dbRebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            var dbView = View3d.TryGetRevitElement<View3D>(doc).Element;

            Transact.Using(doc, () =>
            {
                dbRebar.SetSolidInView(dbView, Solid);
            });
        }

        /// <summary>
        /// No transaction is opened here, so any change made through the returned accessor needs
        /// one that is already open.
        /// </summary>
        public static RebarShapeDrivenAccessor GetShapeDrivenAccessor(Document doc, object Rebar)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            var accessor = rebar.GetShapeDrivenAccessor();

            return accessor;
        }

        public static void SetUnobscuredInView(Document doc, object Rebar, object View, bool Unobscured)
        {
            var dbRebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            var dbView = View.TryGetRevitElement<View>(doc).Element;

            Transact.Using(doc, () =>
            {
                dbRebar.SetUnobscuredInView(dbView, Unobscured);
            });
        }

        /// <summary>
        /// Returns the distribution type enum value boxed as object; the setter below takes the
        /// same kind of value back through ServiceDistributionType.
        /// </summary>
        public static object GetDistributionType(Document doc, object Rebar)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            return rebar.DistributionType;
        }

        /// <summary>
        /// This setter, like the other setters below, writes inside a transaction, the caller's
        /// when one is open on doc.
        /// </summary>
        public static void SetDistributionType(Document doc, object Rebar, object DistributionType)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            var dbDistributionType = (DistributionType)ServiceDistributionType.GetValue(DistributionType);

            Transact.Using(doc, () =>
            {
                rebar.DistributionType = dbDistributionType;
            });
        }

        /// <summary>
        /// Reads whether the first bar of the set is included; SetIncludeFirstBar writes the same
        /// property inside a transaction.
        /// </summary>
        public static bool GetIncludeFirstBar(Document doc, object Rebar)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            return rebar.IncludeFirstBar;
        }

        public static void SetIncludeFirstBar(Document doc, object Rebar, bool Include)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            Transact.Using(doc, () =>
            {
                rebar.IncludeFirstBar = Include;
            });
        }

        /// <summary>
        /// Reads whether the last bar of the set is included; SetIncludeLastBar writes the same
        /// property inside a transaction.
        /// </summary>
        public static bool GetIncludeLastBar(Document doc, object Rebar)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            return rebar.IncludeLastBar;
        }

        public static void SetIncludeLastBar(Document doc, object Rebar, bool Include)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            Transact.Using(doc, () =>
            {
                rebar.IncludeLastBar = Include;
            });
        }

        /// <summary>
        /// Revit returns InvalidElementId when the rebar is not in a group.
        /// </summary>
        public static ElementId GroupId(Document doc, object Rebar)
        {
            var rebarElement = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            return rebarElement.GroupId;
        }

        /// <summary>
        /// The getter and setter use the paired conversions ConvertFromInternalInMM and
        /// ConvertToInternalInMM, so a value read here can be written back through SetMaxSpacing
        /// unchanged.
        /// </summary>
        public static double GetMaxSpacing(Document doc, object Rebar)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;

            return rebar.MaxSpacing.ConvertFromInternalInMM();
        }

        public static void SetMaxSpacing(Document doc, object Rebar, double MaxSpacing)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            Transact.Using(doc, () =>
            {
                rebar.MaxSpacing = MaxSpacing.ConvertToInternalInMM();
            });
        }
        
        /// <summary>
        /// Read directly from the rebar; SetScheduleMark writes the same property inside a
        /// transaction.
        /// </summary>
        public static string GetScheduleMark(Document doc, object Rebar)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            return rebar.ScheduleMark;
        }

        public static void SetScheduleMark(Document doc, object Rebar, string ScheduleMark)
        {
            var rebar = Rebar.TryGetRevitElement<Rebar>(doc).Element;
            Transact.Using(doc, () =>
            {
                rebar.ScheduleMark = ScheduleMark;
            });
        }
    }

}
