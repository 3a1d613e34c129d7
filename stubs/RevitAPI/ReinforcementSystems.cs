// Plain stand-in for Revit's API (Autodesk.Revit.DB.Structure): area and path reinforcement,
// written from this project's callers. It is not Revit and rebuilds none of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// Reinforcement over an area: its boundary as model curves and one RebarInSystem per
    /// direction (major, then minor) of its bar type, with its hook type at both ends.
    /// </summary>
    public class AreaReinforcement : Element
    {
        private readonly List<ElementId> boundaryCurveIds = new List<ElementId>();
        private readonly List<ElementId> rebarInSystemIds = new List<ElementId>();
        private readonly PerViewFlag solid = new PerViewFlag();
        private readonly PerViewFlag unobscured = new PerViewFlag();
        private double additionalTopCoverOffset;
        private double additionalBottomCoverOffset;

        private AreaReinforcement(Document document, ElementId typeId) : base(document)
        {
            TypeId = typeId;
        }

        /// <summary>
        /// Area reinforcement over the whole host. The plain host has no outline, so there are no
        /// boundary curves; the major bars are one unit line from the origin along majorDirection,
        /// the minor bars one along Z x majorDirection (ArgumentException for a vertical direction).
        /// </summary>
        public static AreaReinforcement Create(Document document, Element hostElement, XYZ majorDirection, ElementId areaReinforcementTypeId,
            ElementId rebarBarTypeId, ElementId rebarHookTypeId)
        {
            var (barType, hook) = CheckTypes(document, hostElement, areaReinforcementTypeId, rebarBarTypeId, rebarHookTypeId);
            XYZ major = Check.Direction(majorDirection, nameof(majorDirection));
            XYZ minor = StructureGeometry.BasisZ.CrossProduct(major);
            if (minor.GetLength() < Check.Tolerance) throw new ArgumentException("The major direction must not be vertical.", nameof(majorDirection));
            minor = minor.Normalize();

            var area = new AreaReinforcement(document, areaReinforcementTypeId);
            area.AddBars(new RebarInSystem(document, barType, hostElement, new List<Curve> { Line.CreateBound(XYZ.Zero, major) }, minor, hook, hook));
            area.AddBars(new RebarInSystem(document, barType, hostElement, new List<Curve> { Line.CreateBound(XYZ.Zero, minor) }, major, hook, hook));
            return area;
        }

        /// <summary>
        /// Area reinforcement inside a boundary, whose curves become model curves. In the
        /// boundary's plane, the major bars are a line along majorDirection (projected into the
        /// plane) across the boundary's extent, laid out as 2 bars (FixedNumber) across the extent
        /// in the minor direction (plane normal x major, the normal taken upwards); the minor bars
        /// the other way round.
        /// </summary>
        public static AreaReinforcement Create(Document document, Element hostElement, IList<Curve> curveArray, XYZ majorDirection,
            ElementId areaReinforcementTypeId, ElementId rebarBarTypeId, ElementId rebarHookTypeId)
        {
            var (barType, hook) = CheckTypes(document, hostElement, areaReinforcementTypeId, rebarBarTypeId, rebarHookTypeId);
            Check.NotNull(curveArray, nameof(curveArray));
            List<Curve> boundary = curveArray.ToList();
            if (boundary.Count == 0 || boundary.Any(c => c == null)) throw new ArgumentException("The boundary needs at least one curve and no null curve.", nameof(curveArray));
            Check.Direction(majorDirection, nameof(majorDirection));

            XYZ normal = StructureGeometry.PlaneNormal(boundary);
            if (normal == null) throw new ArgumentException("The boundary must span a plane.", nameof(curveArray));
            if (normal.Z < 0) normal = normal * -1;
            XYZ major = majorDirection - normal * majorDirection.DotProduct(normal);
            if (major.GetLength() < Check.Tolerance) throw new ArgumentException("The major direction must not be perpendicular to the boundary's plane.", nameof(majorDirection));
            major = major.Normalize();
            XYZ minor = normal.CrossProduct(major).Normalize();

            XYZ origin = boundary[0].GetEndPoint(0);
            List<XYZ> points = boundary.SelectMany(StructureGeometry.Samples).Select(p => p - origin).ToList();
            double uMin = points.Min(p => p.DotProduct(major)), uMax = points.Max(p => p.DotProduct(major));
            double vMin = points.Min(p => p.DotProduct(minor)), vMax = points.Max(p => p.DotProduct(minor));
            if (uMax - uMin < Check.Tolerance || vMax - vMin < Check.Tolerance)
                throw new ArgumentException("The boundary must have an extent in both directions.", nameof(curveArray));
            XYZ corner = origin + major * uMin + minor * vMin;

            var area = new AreaReinforcement(document, areaReinforcementTypeId);
            foreach (Curve curve in boundary) area.boundaryCurveIds.Add(new ModelCurve(document, curve).Id);
            var majorBars = new RebarInSystem(document, barType, hostElement, new List<Curve> { Line.CreateBound(corner, corner + major * (uMax - uMin)) }, minor, hook, hook);
            majorBars.LayoutAsFixedNumber(2, vMax - vMin, true, true, true);
            var minorBars = new RebarInSystem(document, barType, hostElement, new List<Curve> { Line.CreateBound(corner, corner + minor * (vMax - vMin)) }, major, hook, hook);
            minorBars.LayoutAsFixedNumber(2, uMax - uMin, true, true, true);
            area.AddBars(majorBars);
            area.AddBars(minorBars);
            return area;
        }

        private static (RebarBarType, RebarHookType) CheckTypes(Document document, Element hostElement, ElementId areaReinforcementTypeId,
            ElementId rebarBarTypeId, ElementId rebarHookTypeId)
        {
            Check.NotNull(document, nameof(document));
            Check.NotNull(hostElement, nameof(hostElement));
            Check.SameDocument(document, hostElement, nameof(hostElement));
            Check.ElementOf<AreaReinforcementType>(document, areaReinforcementTypeId, nameof(areaReinforcementTypeId));
            return (Check.ElementOf<RebarBarType>(document, rebarBarTypeId, nameof(rebarBarTypeId)),
                Check.OptionalElementOf<RebarHookType>(document, rebarHookTypeId, nameof(rebarHookTypeId)));
        }

        private void AddBars(RebarInSystem bars) => rebarInSystemIds.Add(bars.Id);

        public double AdditionalTopCoverOffset
        {
            get => additionalTopCoverOffset;
            set => additionalTopCoverOffset = InTransaction(value);
        }

        public double AdditionalBottomCoverOffset
        {
            get => additionalBottomCoverOffset;
            set => additionalBottomCoverOffset = InTransaction(value);
        }

        /// <summary>
        /// The ids of the boundary's model curves, in the boundary's order.
        /// </summary>
        public IList<ElementId> GetBoundaryCurveIds() => boundaryCurveIds.ToList();

        /// <summary>
        /// The ids of the system's bar sets: major direction, then minor.
        /// </summary>
        public IList<ElementId> GetRebarInSystemIds() => rebarInSystemIds.ToList();

        public void SetSolidInView(View3D view, bool solid) => this.solid.Set(view, InTransaction(solid), nameof(view));

        public bool IsSolidInView(View3D view) => solid.Get(view, nameof(view));

        public void SetUnobscuredInView(View view, bool unobscured) => this.unobscured.Set(view, InTransaction(unobscured), nameof(view));

        public bool IsUnobscuredInView(View view) => unobscured.Get(view, nameof(view));

        /// <summary>
        /// Deletes the area reinforcement, its bar sets and its boundary curves, and makes one Rebar
        /// with the same bar-set state per bar set; returns the new Rebar ids.
        /// </summary>
        public static IList<ElementId> RemoveAreaReinforcementSystem(Document doc, AreaReinforcement system)
        {
            Check.NotNull(system, nameof(system));
            return ReinforcementSystem.Release(doc, system, system.rebarInSystemIds, system.boundaryCurveIds);
        }
    }

    /// <summary>
    /// Reinforcement along a path: the path as model curves and one RebarInSystem along it.
    /// </summary>
    public class PathReinforcement : Element
    {
        private readonly List<ElementId> curveElementIds = new List<ElementId>();
        private readonly List<ElementId> rebarInSystemIds = new List<ElementId>();
        private readonly PerViewFlag solid = new PerViewFlag();
        private readonly PerViewFlag unobscured = new PerViewFlag();
        private ElementId primaryBarShapeId;
        private ElementId alternatingBarShapeId;
        private double additionalOffset;

        private PathReinforcement(Document document, ElementId typeId) : base(document)
        {
            TypeId = typeId;
        }

        /// <summary>
        /// The path curves (a chain) become model curves; the one bar set has the path curves and,
        /// as normal, the horizontal perpendicular Z x (first curve's direction), reversed when
        /// flip. InvalidElementId as a hook id means no hook at that end. A new straight RebarShape
        /// of the document is the primary and the alternating bar shape.
        /// </summary>
        public static PathReinforcement Create(Document document, Element hostElement, IList<Curve> curveArray, bool flip,
            ElementId pathReinforcementTypeId, ElementId rebarBarTypeId, ElementId startRebarHookTypeId, ElementId endRebarHookTypeId)
        {
            Check.NotNull(document, nameof(document));
            Check.NotNull(hostElement, nameof(hostElement));
            Check.SameDocument(document, hostElement, nameof(hostElement));
            Check.ElementOf<PathReinforcementType>(document, pathReinforcementTypeId, nameof(pathReinforcementTypeId));
            RebarBarType barType = Check.ElementOf<RebarBarType>(document, rebarBarTypeId, nameof(rebarBarTypeId));
            RebarHookType startHook = Check.OptionalElementOf<RebarHookType>(document, startRebarHookTypeId, nameof(startRebarHookTypeId));
            RebarHookType endHook = Check.OptionalElementOf<RebarHookType>(document, endRebarHookTypeId, nameof(endRebarHookTypeId));
            List<Curve> path = Check.Chain(curveArray, nameof(curveArray));
            XYZ normal = StructureGeometry.BasisZ.CrossProduct(path[0].GetEndPoint(1) - path[0].GetEndPoint(0));
            if (normal.GetLength() < Check.Tolerance) throw new ArgumentException("The first path curve must not be vertical.", nameof(curveArray));
            normal = normal.Normalize() * (flip ? -1 : 1);

            var pathReinforcement = new PathReinforcement(document, pathReinforcementTypeId);
            pathReinforcement.primaryBarShapeId = pathReinforcement.alternatingBarShapeId = RebarShape.Create(document).Id;
            foreach (Curve curve in path) pathReinforcement.curveElementIds.Add(new ModelCurve(document, curve).Id);
            pathReinforcement.rebarInSystemIds.Add(new RebarInSystem(document, barType, hostElement, path, normal, startHook, endHook).Id);
            return pathReinforcement;
        }

        /// <summary>
        /// The ids of the path's model curves, in the path's order.
        /// </summary>
        public IList<ElementId> GetCurveElementIds() => curveElementIds.ToList();

        public IList<ElementId> GetRebarInSystemIds() => rebarInSystemIds.ToList();

        public double AdditionalOffset
        {
            get => additionalOffset;
            set => additionalOffset = InTransaction(value);
        }

        /// <summary>
        /// A RebarShape of the document, or InvalidElementId.
        /// </summary>
        public ElementId PrimaryBarShapeId
        {
            get => primaryBarShapeId;
            set => primaryBarShapeId = InTransaction(CheckShapeId(value));
        }

        /// <summary>
        /// A RebarShape of the document, or InvalidElementId.
        /// </summary>
        public ElementId AlternatingBarShapeId
        {
            get => alternatingBarShapeId;
            set => alternatingBarShapeId = InTransaction(CheckShapeId(value));
        }

        private ElementId CheckShapeId(ElementId id)
        {
            Check.OptionalElementOf<RebarShape>(Document, id, nameof(id));
            return id;
        }

        public void SetSolidInView(View3D view, bool solid) => this.solid.Set(view, InTransaction(solid), nameof(view));

        public bool IsSolidInView(View3D view) => solid.Get(view, nameof(view));

        public void SetUnobscuredInView(View view, bool unobscured) => this.unobscured.Set(view, InTransaction(unobscured), nameof(view));

        public bool IsUnobscuredInView(View view) => unobscured.Get(view, nameof(view));

        /// <summary>
        /// Deletes the path reinforcement, its bar set and its path curves, and makes one Rebar with
        /// the same bar-set state per bar set; returns the new Rebar ids.
        /// </summary>
        public static IList<ElementId> RemovePathReinforcementSystem(Document doc, PathReinforcement system)
        {
            Check.NotNull(system, nameof(system));
            return ReinforcementSystem.Release(doc, system, system.rebarInSystemIds, system.curveElementIds);
        }
    }

    internal static class ReinforcementSystem
    {
        /// <summary>
        /// Replaces each bar set still in the document by a Rebar of the same state and deletes
        /// the system and its curves; returns the new ids in order.
        /// </summary>
        internal static IList<ElementId> Release(Document doc, Element system, IEnumerable<ElementId> rebarInSystemIds, IEnumerable<ElementId> curveIds)
        {
            Check.NotNull(doc, nameof(doc));
            if (doc.GetElement(system.Id) != system) throw new ArgumentException("The reinforcement system is not in the document.", nameof(system));
            var rebarIds = new List<ElementId>();
            foreach (ElementId id in rebarInSystemIds)
            {
                if (!(doc.GetElement(id) is RebarInSystem bars)) continue;
                rebarIds.Add(new Rebar(doc, bars).Id);
                doc.Remove(id);
            }
            foreach (ElementId id in curveIds) doc.Remove(id);
            doc.Remove(system.Id);
            return rebarIds;
        }
    }
}
