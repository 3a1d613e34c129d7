/*
 * Wraps Revit area reinforcement operations for callers that pass loosely typed objects: each
 * method first resolves its arguments through ConvertingDataFactory into Revit elements, ids,
 * vectors or curves, then calls the Revit API. Calls that change the document (the three creation
 * overloads, the cover offset setters, removal and the two view settings) run inside
 * Transact.Using. Reads such as boundary curves, offsets and rebar lookups do not open one. Cover
 * offsets cross this boundary in millimetres and are converted to and from Revit's internal length
 * unit. Results come back as Revit elements, or as DesignScript curves for boundaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using BLSystemReinforcement;
using BLSystemReinforcement.BLGeometry;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.BLSystem.ConvToElement;
using BLSystemReinforcement.BLSystem.ConvToElementId;
using BLSystemReinforcement.BLSystem.ConvToEntity;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Curve = Autodesk.DesignScript.Geometry.Curve;

namespace ServiceReinforcement
{
    /// <summary>
    /// Helper Class of Area Reinofrcement
    /// </summary>
    internal class ServiceAreaReinforcement
    {
        /// <summary>
        /// Creartion of AreReinforcement
        /// <param name="doc"></param>
        /// <param name="HostElement"></param>
        /// <param name="majorDirection"></param>
        /// <param name="areaReinforcementTypeId"></param>
        /// <param name="rebarBarTypeId"></param>
        /// <param name="rebarHookTypeId"></param>
        /// </summary>
        public static AreaReinforcement Create(Document doc, object HostElement, object majorDirection, object
        areaReinforcementTypeId, object rebarBarTypeId, object rebarHookTypeId)
        {
            // All conversions happen before the transaction opens, so the lambda below only
            // performs the Revit call.
            IRevitElementGetter<Element> hostElementGetter = ConvertingDataFactory.TryGetRevitElement<Element>(HostElement, doc);
            Element hostElement = hostElementGetter.Element;
            IElementIdGetter areaReinfIdGetter = ConvertingDataFactory.TryGetElementId(areaReinforcementTypeId, false);
            IElementIdGetter rebarTypeIdGetter = ConvertingDataFactory.TryGetElementId(rebarBarTypeId, false);
            IElementIdGetter rebarHookTypeIdGetter = ConvertingDataFactory.TryGetElementId(rebarHookTypeId, false);

            // The converted vector is passed to Revit as the major direction of the new area
            // reinforcement.
            XYZ _majorDirection = ConvertingDataFactory.TryGetOrSetDbXYZ(majorDirection).XYZ;
            // Only this overload rejects a null direction with its own exception; the other two
            // overloads pass whatever the conversion yields straight to Revit.
            if (_majorDirection == null) throw new Exception("Invalid direction");
            AreaReinforcement areaReinforcement = null;

            // The created element is captured through the outer variable assigned inside the
            // lambda and returned once Transact.Using finishes.
            Transact.Using(doc, () =>
            {
                // No boundary curves are passed here, so Revit lays the reinforcement out over the
                // host element itself.
                areaReinforcement = AreaReinforcement.Create(doc, hostElement, _majorDirection, areaReinfIdGetter.Id, rebarTypeIdGetter.Id,
                rebarHookTypeIdGetter.Id);
            });
            return areaReinforcement;
        }

        /// <summary>
        /// Creartion of AreReinforcement Using Default AreReinforcementTypeId
        /// <param name="doc"></param>
        /// <param name="HostElement"></param>
        /// <param name="majorDirection"></param>
        /// <param name="rebarBarTypeId"></param>
        /// <param name="rebarHookTypeId"></param>
        /// </summary>
        public static AreaReinforcement Create(Document doc, object HostElement, object majorDirection,
        object rebarBarTypeId, object rebarHookTypeId)
        {
            // These are the same conversions as the first overload, except that no type id is
            // taken from the caller.
            Element hostElementDb = ConvertingDataFactory.TryGetRevitElement<Element>(HostElement, doc).Element;
            ElementId _rebarBarTypeId = ConvertingDataFactory.TryGetElementId(rebarBarTypeId, false).Id;
            ElementId _rebarHookTypeId = ConvertingDataFactory.TryGetElementId(rebarHookTypeId, false).Id;
            XYZ _majorDirection = ConvertingDataFactory.TryGetOrSetDbXYZ(majorDirection).XYZ;

            AreaReinforcement areaReinforcement = null;
            Transact.Using(doc, () =>
            {
                // The type id argument is evaluated inside this lambda by
                // ServiceAreaReinforcementType.CreateDefaultAreaReinforcementType, which itself
                // calls Transact.Using, and Revit's CreateDefaultAreaReinforcementType adds a new
                // type, so every call of this overload creates another default type in the
                // document.
                areaReinforcement = AreaReinforcement.Create(doc, hostElementDb, _majorDirection,
                ServiceAreaReinforcementType.CreateDefaultAreaReinforcementType(doc),
                _rebarBarTypeId, _rebarHookTypeId);
            });
            return areaReinforcement;
        }

        /// <summary>
        /// Creartion of AreReinforcement
        /// <param name="doc"></param>
        /// <param name="HostElement"></param>
        /// <param name="Curves"></param>
        /// <param name="areaReinforcementTypeId"></param>
        /// <param name="majorDirection"></param>
        /// <param name="rebarBarTypeId"></param>
        /// <param name="rebarHookTypeId"></param>
        /// </summary>
        public static AreaReinforcement Create(Document doc,object HostElement,
        IList<Curve> Curves, object areaReinforcementTypeId,
        object majorDirection, object rebarBarTypeId,
        object rebarHookTypeId)
        {
            // In this overload the type id parameter comes before the direction, unlike the other
            // two overloads.
            Element hostElementDb = ConvertingDataFactory.TryGetRevitElement<Element>(HostElement, doc).Element;
            ElementId _areaReinforcementTypeId = ConvertingDataFactory.TryGetElementId(areaReinforcementTypeId, false).Id;
            ElementId _rebarBarTypeId = ConvertingDataFactory.TryGetElementId(rebarBarTypeId, false).Id;
            ElementId _rebarHookTypeId = ConvertingDataFactory.TryGetElementId(rebarHookTypeId, false).Id;
            XYZ _majorDirection = ConvertingDataFactory.TryGetOrSetDbXYZ(majorDirection).XYZ;
            AreaReinforcement areaReinforcement = null;
            // DesignScript curves are converted to Revit curves before the transaction and keep
            // the caller's order. A null list throws in the foreach, and an empty list reaches
            // Revit as an empty boundary.
            List<Autodesk.Revit.DB.Curve> dbCurves = new List<Autodesk.Revit.DB.Curve>();
            foreach(Curve curve in Curves)
            {
                dbCurves.Add(BLGeometryConversion.BL_ToRevitType(curve, true));
            }
            Transact.Using(doc, () =>
            {
                // This overload takes boundary curves instead of using the host outline, with the
                // caller's area reinforcement type.
                areaReinforcement = AreaReinforcement.Create(doc, hostElementDb, dbCurves, _majorDirection,
                _areaReinforcementTypeId, _rebarBarTypeId,
                _rebarHookTypeId);
            });
            return areaReinforcement;
        }

        /// <summary>
        /// Get Outline Curves.
        /// <param name="doc"></param>
        /// <param name="areaReinforcement"></param>
        /// </summary>
        public static IList<Curve> GetBoundaryCurves(Document doc, object areaReinforcement)
        {
            // Reading needs no transaction. GetBoundaryCurveIds gives the ids of the boundary
            // curve elements, which TryGetOrSetDsCurves resolves against doc into DesignScript
            // curves.
            AreaReinforcement areaReinforcementDb = ConvertingDataFactory.TryGetRevitElement<AreaReinforcement>(areaReinforcement, doc).Element;
            IList<Autodesk.Revit.DB.ElementId> convertedToIds = areaReinforcementDb.GetBoundaryCurveIds();
            IList<Curve> convertedToCurve = ConvertingDataFactory.TryGetOrSetDsCurves(convertedToIds, doc);
            return convertedToCurve;
        }

        /// <summary>
        /// Get Bottom Rebar of Area Reinforcement Offset.
        /// <param name="doc"></param>
        /// <param name="areaReinforcement"></param>
        /// </summary>
        public static double AdditionalBottomCoverOffset(Document doc, object areaReinforcement)
        {
            AreaReinforcement areaReinforcementDb = ConvertingDataFactory.TryGetRevitElement<AreaReinforcement>(areaReinforcement, doc).Element;
            // The getter returns the stored offset converted to millimetres, the same unit its
            // setter overload accepts.
            return ConvertingDataFactory.ConvertFromInternalInMM(areaReinforcementDb.AdditionalBottomCoverOffset);
        }

        /// <summary>
        /// Set Bottom Rebar of Area Reinforcement Offset.
        /// <param name="doc"></param>
        /// <param name="areaReinforcement"></param>
        /// <param name="offsetmm"></param>
        /// </summary>
        public static void AdditionalBottomCoverOffset(Document doc, object areaReinforcement, double offsetmm)
        {
            // This overload shares the getter's name and is selected by the extra offsetmm
            // argument. It writes inside a transaction because it changes the element.
            AreaReinforcement areaReinforcementDb = ConvertingDataFactory.TryGetRevitElement<AreaReinforcement>(areaReinforcement, doc).Element;
            Transact.Using(doc, () =>
            {
                // The millimetre value is converted to Revit's internal length unit before
                // assignment, so reading it back through the getter yields millimetres again.
                areaReinforcementDb.AdditionalBottomCoverOffset =
                    ConvertingDataFactory.ConvertToInternalInMM(offsetmm);
            });
        }

         /// <summary>
        /// Get Top Rebar of Area Reinforcement Offset.
        /// <param name="doc"></param>
        /// <param name="areaReinforcement"></param>
        /// </summary>
        public static double AdditionalTopCoverOffset(Document doc, object areaReinforcement)
        {
            AreaReinforcement areaReinforcementDb = ConvertingDataFactory.TryGetRevitElement<AreaReinforcement>(areaReinforcement, doc).Element;
            return ConvertingDataFactory.ConvertFromInternalInMM(areaReinforcementDb.AdditionalTopCoverOffset);
        }

        /// <summary>
        /// Set Top Rebar of Area Reinforcement Offset.
        /// <param name="doc"></param>
        /// <param name="areaReinforcement"></param>
        /// <param name="offsetmm"></param>
        /// </summary>
        public static void AdditionalTopCoverOffset(Document doc, object areaReinforcement, double offsetmm)
        {
            AreaReinforcement areaReinforcementDb = ConvertingDataFactory.TryGetRevitElement<AreaReinforcement>(areaReinforcement, doc).Element;
            // This mirrors the bottom setter; only the property written differs.
            Transact.Using(doc, () =>
            {
                areaReinforcementDb.AdditionalTopCoverOffset =
                    ConvertingDataFactory.ConvertToInternalInMM(offsetmm);
            });
        }

        /// <summary>
        /// Remove Area Reinforcement
        /// <param name="doc"></param>
        /// <param name="areaReinforcement"></param>
        /// </summary>
        public static IList<Element> RemoveAreaReinforcementSystem(Document doc, object areaReinforcement)
        {
            AreaReinforcement areaReinforcementDb = ConvertingDataFactory.TryGetRevitElement<AreaReinforcement>(areaReinforcement, doc).Element;
            IList<Autodesk.Revit.DB.ElementId> convertedToIds = null;
            // Revit's RemoveAreaReinforcementSystem deletes the area reinforcement, turns its
            // rebar-in-system members into standalone Rebar elements and returns their ids.
            Transact.Using(doc, () =>
            {
                convertedToIds = AreaReinforcement.RemoveAreaReinforcementSystem(doc, areaReinforcementDb);
            });
            // The ids are resolved to elements only after the transaction block returns, and the
            // list keeps the order in which Revit returned the ids.
            IList<Element> elements = convertedToIds.ToList()
                .Select(id => ConvertingDataFactory.TryGetRevitElement<Element>(id, doc).Element).ToList();
            return elements;
        }

        /// <summary>
        /// Set Area Reinforcement Is Sovlid In View
        /// <param name="doc"></param>
        /// <param name="areaReinforcement"></param>
        /// <param name="View3D"></param>
        /// <param name="boolean"></param>
        /// </summary>
        public static void SetSolidInView(Document doc, object areaReinforcement, object View3D, bool boolean)
        {
            AreaReinforcement areaReinforcementDb = ConvertingDataFactory.TryGetRevitElement<AreaReinforcement>(areaReinforcement, doc).Element;
            // The view is resolved as View3D because SetSolidInView takes a 3D view, whereas
            // SetUnobscuredInView below accepts any View.
            Autodesk.Revit.DB.View3D View3dDb = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.View3D>(View3D, doc).Element;
            Transact.Using(doc, () =>
            {
                // true turns solid display on and false turns it off, and the change applies only
                // to that one view.
                areaReinforcementDb.SetSolidInView(View3dDb, boolean);
            });
        }

        /// <summary>
        /// Set Area Reinforcement Is Unobscured In View
        /// <param name="doc"></param>
        /// <param name="areaReinforcement"></param>
        /// <param name="View"></param>
        /// <param name="boolean"></param>
        /// </summary>
        public static void SetUnobscuredInView(Document doc, object areaReinforcement, object View, bool boolean)
        {
            AreaReinforcement areaReinforcementDb = ConvertingDataFactory.TryGetRevitElement<AreaReinforcement>(areaReinforcement, doc).Element;
            Autodesk.Revit.DB.View ViewDb = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.View>(View, doc).Element;
            Transact.Using(doc, () =>
            {
                // This per-view setting is changed inside a transaction, like the solid setting.
                areaReinforcementDb.SetUnobscuredInView(ViewDb, boolean);
            });
        }

        /// <summary>
        /// Get Area Reinforcement rebars
        /// <param name="doc"></param>
        /// <param name="AreaReinforcement"></param>
        /// </summary>
        public static IList<Autodesk.Revit.DB.Structure.RebarInSystem> GetRebarInSystem(Document doc, object AreaReinforcement)
        {
            Autodesk.Revit.DB.Structure.AreaReinforcement areaReinforcementDb = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.AreaReinforcement>(AreaReinforcement, doc).Element;
            // This is read-only, so no transaction is opened. Each id is resolved to a
            // RebarInSystem in the order Revit returned them, and a system with no bars yields an
            // empty list.
            IList<Autodesk.Revit.DB.ElementId> IDS = areaReinforcementDb.GetRebarInSystemIds();
            IList<Autodesk.Revit.DB.Structure.RebarInSystem> rebarinsystem = new List<Autodesk.Revit.DB.Structure.RebarInSystem>();
            foreach(Autodesk.Revit.DB.ElementId id in IDS)
            {
                rebarinsystem.Add(ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(id, doc).Element);
            }
            return rebarinsystem;
        }
    }
}
