/*
 * Lets callers that pass loosely typed objects drive Revit PathReinforcement. Each method resolves
 * its arguments into elements, ids or curves through ConvertingDataFactory, then either reads from
 * the element directly or makes the change inside Transact.Using. Offsets cross the boundary in
 * millimetres and are converted to and from internal units. Results that Revit gives as ids, such
 * as the ids returned when the system is removed or the rebar in it, are turned back into Elements
 * before returning, and path curves come back as DesignScript curves. No state is kept between
 * calls.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.BLSystem.ConvToCurveDb;
using BLSystemReinforcement.BLSystem.ConvToElementId;
using Rebar = Autodesk.Revit.DB.Structure.Rebar;
using View3D = Autodesk.Revit.DB.View3D;

namespace ServiceReinforcement
{
    internal class ServicePathReinforcement
    {
        /// <summary>
        /// Builds a path reinforcement from loosely typed inputs. The host resolves as any Element,
        /// each outline object becomes a Revit curve through TryGetOrSetDbCurve in the order given,
        /// and the four type arguments become ElementIds. Revit's PathReinforcement.Create then
        /// runs in the transaction with the flip flag passed unchanged.
        /// </summary>
        public static PathReinforcement Create(
            Document doc, object HostElement, IList<object> Outline, bool flip, object PathReinforcementTypeId,
            object RebarBarTypeId, object StartRebarHookTypeId, object EndRebarHookTypeId)
        {
            var revitElementGetter = ConvertingDataFactory.TryGetRevitElement<Element>(HostElement, doc);
            var hostElement = revitElementGetter.Element;

            IList<Curve> outLineCurves = new List<Curve>();
            IDbCurveGetter dbCurveGetter;
            foreach (var o in Outline)
            {
                dbCurveGetter = ConvertingDataFactory.TryGetOrSetDbCurve(o, doc);
                outLineCurves.Add(dbCurveGetter.DbCurve);
            }

            var pathReinforcementTypeIdGetter =
                ConvertingDataFactory.TryGetElementId(PathReinforcementTypeId, false);
            var rebarBarTypeIdGetter = ConvertingDataFactory.TryGetElementId(RebarBarTypeId, false);
            // The hook ids are fetched with true as the second argument and are the only getters
            // checked for null below; the path type and bar type getters are dereferenced
            // directly.
            var startRebarHookTypeIdGetter = ConvertingDataFactory.TryGetElementId(StartRebarHookTypeId, true);
            var endRebarHookTypeIdGetter = ConvertingDataFactory.TryGetElementId(EndRebarHookTypeId, true);

            var pathReinforcementTypeId = pathReinforcementTypeIdGetter.Id;
            var rebarBarTypeId = rebarBarTypeIdGetter.Id;
            // A null hook getter becomes ElementId.InvalidElementId, which
            // PathReinforcement.Create takes as no hook at that end.
            var startRebarHookTypeId = startRebarHookTypeIdGetter == null
                ? ElementId.InvalidElementId
                : startRebarHookTypeIdGetter.Id;
            var endRebarHookTypeId = endRebarHookTypeIdGetter == null
                ? ElementId.InvalidElementId
                : endRebarHookTypeIdGetter.Id;

            // Set inside the lambda and returned afterwards, since the created element is only
            // reachable from that closure.
            PathReinforcement returnItem = null;
            
            Transact.Using(doc, () =>
            {
                returnItem = PathReinforcement.Create(doc, hostElement, outLineCurves, flip,
                    pathReinforcementTypeId, rebarBarTypeId, startRebarHookTypeId, endRebarHookTypeId);
            });
            return returnItem;
        }

        /// <summary>
        /// Collects the curve elements that define the path. Each id from GetCurveElementIds is
        /// fetched and cast straight to ModelCurve, so an element of another kind would raise
        /// InvalidCastException. The Revit curves are then converted in one batch to DesignScript
        /// curves.
        /// </summary>
        public static IList<Autodesk.DesignScript.Geometry.Curve> GetCurves(
            Document doc, object PathReinforcement)
        {
            var pathReinforcementGetter = ConvertingDataFactory.TryGetRevitElement<PathReinforcement>(
                PathReinforcement, doc);

            var pathReinforcement = pathReinforcementGetter.Element;
            var curveIds = pathReinforcement.GetCurveElementIds();
            IList<Autodesk.Revit.DB.Curve> revitCurves = new List<Autodesk.Revit.DB.Curve>();
            foreach (var elementId in curveIds)
            {
                var modelCurve = (ModelCurve) doc.GetElement(elementId);
                revitCurves.Add(modelCurve.GeometryCurve);
            }

            return ConvertingDataFactory.ConvertToDsCurves(revitCurves);
        }

        /// <summary>
        /// The view must resolve as a View3D, and the solid flag is applied to that view only,
        /// inside a transaction.
        /// </summary>
        public static void SetSolidInView(
            Document doc, object PathReinforcement, object View3D, bool Solid)
        {
            var pathReinforcementDb = ConvertingDataFactory
                .TryGetRevitElement<PathReinforcement>(PathReinforcement, doc).Element;
            var viewDb = ConvertingDataFactory
                .TryGetRevitElement<View3D>(View3D, doc).Element;

            Transact.Using(doc, () =>
            {
                pathReinforcementDb.SetSolidInView(viewDb, Solid);
            });
        }

        /// <summary>
        /// Works like SetSolidInView, but accepts any View here.
        /// </summary>
        public static void SetUnobscuredInView(
            Document doc, object PathReinforcement, object View, bool Unobscured)
        {
            var pathReinforcementDb = ConvertingDataFactory
                .TryGetRevitElement<PathReinforcement>(PathReinforcement, doc).Element;
            var viewDb = ConvertingDataFactory
                .TryGetRevitElement<View>(View, doc).Element;

            Transact.Using(doc, () =>
            {
                pathReinforcementDb.SetUnobscuredInView(viewDb, Unobscured);
            });
        }

        /// <summary>
        /// Runs Revit's RemovePathReinforcementSystem in a transaction and captures the returned
        /// ids. Once the transaction has returned, it turns each id into an Element through
        /// TryGetRevitElement, keeping Revit's order.
        /// </summary>
        public static IList<Element> RemovePathReinforcementSystem(Document doc, object pathReinforcement)
        {
            var pathReinforcementDb = ConvertingDataFactory
                .TryGetRevitElement<PathReinforcement>(pathReinforcement, doc).Element;
            IList<ElementId> ids = null;

            Transact.Using(doc, () =>
            {
                ids = PathReinforcement.RemovePathReinforcementSystem(doc, pathReinforcementDb);
            });

            return ids.Select((ElementId x)
                    => ConvertingDataFactory.TryGetRevitElement<Element>(x, doc).Element)
                .ToList();
        }

        /// <summary>
        /// Reads the offset directly and returns it in millimetres; the overload with offsetMM
        /// writes it.
        /// </summary>
        public static double AdditionalOffset(Document doc, object pathReinforcement)
        {
            var pathReinforcementDb = ConvertingDataFactory
                .TryGetRevitElement<PathReinforcement>(pathReinforcement, doc).Element;
            return ConvertingDataFactory.ConvertFromInternalInMM(pathReinforcementDb.AdditionalOffset);
        }

        /// <summary>
        /// The millimetre offset is converted inside the lambda, just before it is assigned to
        /// AdditionalOffset.
        /// </summary>
        public static void AdditionalOffset(Document doc, object pathReinforcement, double offsetMM)
        {
            var pathReinforcementDb = ConvertingDataFactory
                .TryGetRevitElement<PathReinforcement>(pathReinforcement, doc).Element;

            Transact.Using(doc, () =>
            {
                pathReinforcementDb.AdditionalOffset = ConvertingDataFactory.ConvertToInternalInMM(offsetMM);
            });
        }

        /// <summary>
        /// The shape getters read the stored id and resolve it to an Element, so the caller
        /// receives the element rather than the id.
        /// </summary>
        public static Element PrimaryBarShape(Document doc, object pathReinforcement)
        {
            var pathReinforcementDb = ConvertingDataFactory
                .TryGetRevitElement<PathReinforcement>(pathReinforcement, doc).Element;
            var idDb = pathReinforcementDb.PrimaryBarShapeId;
            return ConvertingDataFactory.TryGetRevitElement<Element>(idDb, doc).Element;
        }

        /// <summary>
        /// The shape argument is reduced to an ElementId with false as the second argument, outside
        /// the transaction, and only the id assignment runs inside it.
        /// </summary>
        public static void PrimaryBarShape(Document doc, object pathReinforcement, object shape)
        {
            var pathReinforcementDb = ConvertingDataFactory.TryGetRevitElement<PathReinforcement>(
                pathReinforcement, doc).Element;
            var shapedb = ConvertingDataFactory.TryGetElementId(shape, false).Id;

            Transact.Using(doc, () =>
            {
                pathReinforcementDb.PrimaryBarShapeId = shapedb;
            });
        }

        /// <summary>
        /// Reads the alternating shape, mirroring PrimaryBarShape.
        /// </summary>
        public static Element AlternatingBarShape(Document doc, object pathReinforcement)
        {
            var pathReinforcementDb = ConvertingDataFactory
                .TryGetRevitElement<PathReinforcement>(pathReinforcement, doc).Element;
            var idDb = pathReinforcementDb.AlternatingBarShapeId;
            return ConvertingDataFactory.TryGetRevitElement<Element>(idDb, doc).Element;
        }

        /// <summary>
        /// Sets the alternating shape, with the same resolution and transaction as the primary one.
        /// </summary>
        public static void AlternatingBarShape(Document doc, object pathReinforcement, object shape)
        {
            var pathReinforcementDb = ConvertingDataFactory.TryGetRevitElement<PathReinforcement>(
                pathReinforcement, doc).Element;
            var shapedb = ConvertingDataFactory.TryGetElementId(shape, false).Id;

            Transact.Using(doc, () =>
            {
                pathReinforcementDb.AlternatingBarShapeId = shapedb;
            });
        }

        /// <summary>
        /// This is only a read, so no transaction is opened: each id from GetRebarInSystemIds is
        /// resolved to an Element, in the order Revit returns them.
        /// </summary>
        public static IList<Element> GetRebarInSystem(Document doc, object pathReinforcement)
        {
            var pathReinforcementDb = ConvertingDataFactory
                .TryGetRevitElement<PathReinforcement>(pathReinforcement, doc).Element;

            var revitIds = pathReinforcementDb.GetRebarInSystemIds();
            return revitIds.Select((ElementId x) =>
                ConvertingDataFactory.TryGetRevitElement<Element>(x, doc).Element).ToList();
        }
    }
}
