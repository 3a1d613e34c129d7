// Plain stand-in for Revit's API (Autodesk.Revit.DB.Structure): fabric sheet types, fabric
// sheets, fabric areas and span symbols, written from this project's callers. It is not Revit
// and rebuilds none of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// A fabric sheet type: the wire layout in each direction and the wire diameter (6 mm).
    /// Major wires run along the sheet's length and are distributed across OverallWidth from
    /// MinorStartOverhang; minor wires run across the width and are distributed along
    /// OverallLength from MajorStartOverhang. Lengths in internal feet.
    /// </summary>
    public class FabricSheetType : Element
    {
        private WireLayout major;
        private WireLayout minor;
        private double majorLapSpliceLength;
        private double minorLapSpliceLength;

        private FabricSheetType(Document document) : base(document) { }

        internal double WireDiameter { get; } = 6 / 304.8;

        /// <summary>
        /// Adds a type 2.4 m wide and 6 m long: 16 major wires at 150 mm from a 75 mm overhang,
        /// 30 minor wires at 200 mm from a 100 mm overhang, lap splices 300 mm; returns its id.
        /// </summary>
        public static ElementId CreateDefaultFabricSheetType(Document doc)
        {
            var type = new FabricSheetType(Check.NotNull(doc, nameof(doc)));
            type.major = WireLayout.NumberWithSpacing(2400 / 304.8, 75 / 304.8, 16, 150 / 304.8);
            type.minor = WireLayout.NumberWithSpacing(6000 / 304.8, 100 / 304.8, 30, 200 / 304.8);
            type.majorLapSpliceLength = type.minorLapSpliceLength = 300 / 304.8;
            return type.Id;
        }

        /// <summary>
        /// True when either direction's layout pattern is QuantitativeSpacing.
        /// </summary>
        public bool IsCustom() =>
            major.Pattern == FabricSheetLayoutPattern.QuantitativeSpacing || minor.Pattern == FabricSheetLayoutPattern.QuantitativeSpacing;

        /// <summary>
        /// As many major wires at the spacing as fit from the start overhang.
        /// </summary>
        public void SetMajorLayoutAsActualSpacing(double overallWidth, double minorStartOverhang, double spacing) =>
            major = InTransaction(WireLayout.ActualSpacing(overallWidth, minorStartOverhang, spacing));

        /// <summary>
        /// The number of major wires spread evenly between the two overhangs.
        /// </summary>
        public void SetMajorLayoutAsFixedNumber(double overallWidth, double minorStartOverhang, double minorEndOverhang, int numberOfWires) =>
            major = InTransaction(WireLayout.FixedNumber(overallWidth, minorStartOverhang, minorEndOverhang, numberOfWires));

        /// <summary>
        /// The fewest major wires between the two overhangs whose even spacing is at most spacing.
        /// </summary>
        public void SetMajorLayoutAsMaximumSpacing(double overallWidth, double minorStartOverhang, double minorEndOverhang, double spacing) =>
            major = InTransaction(WireLayout.MaximumSpacing(overallWidth, minorStartOverhang, minorEndOverhang, spacing));

        /// <summary>
        /// The number of major wires at the spacing from the start overhang.
        /// </summary>
        public void SetMajorLayoutAsNumberWithSpacing(double overallWidth, double minorStartOverhang, int numberOfWires, double spacing) =>
            major = InTransaction(WireLayout.NumberWithSpacing(overallWidth, minorStartOverhang, numberOfWires, spacing));

        public void SetMinorLayoutAsActualSpacing(double overallLength, double majorStartOverhang, double spacing) =>
            minor = InTransaction(WireLayout.ActualSpacing(overallLength, majorStartOverhang, spacing));

        public void SetMinorLayoutAsFixedNumber(double overallLength, double majorStartOverhang, double majorEndOverhang, int numberOfWires) =>
            minor = InTransaction(WireLayout.FixedNumber(overallLength, majorStartOverhang, majorEndOverhang, numberOfWires));

        public void SetMinorLayoutAsMaximumSpacing(double overallLength, double majorStartOverhang, double majorEndOverhang, double spacing) =>
            minor = InTransaction(WireLayout.MaximumSpacing(overallLength, majorStartOverhang, majorEndOverhang, spacing));

        public void SetMinorLayoutAsNumberWithSpacing(double overallLength, double majorStartOverhang, int numberOfWires, double spacing) =>
            minor = InTransaction(WireLayout.NumberWithSpacing(overallLength, majorStartOverhang, numberOfWires, spacing));

        public double OverallWidth => major.Size;

        public double OverallLength => minor.Size;

        public int MajorNumberOfWires => major.Count;

        public int MinorNumberOfWires => minor.Count;

        public double MajorSpacing => major.Spacing;

        public double MinorSpacing => minor.Spacing;

        public double MinorStartOverhang => major.Start;

        public double MinorEndOverhang => major.End;

        public double MajorStartOverhang => minor.Start;

        public double MajorEndOverhang => minor.End;

        /// <summary>
        /// Number of major wires x the wire's cross-section area.
        /// </summary>
        public double MajorReinforcementArea => major.Count * WireArea;

        /// <summary>
        /// Number of minor wires x the wire's cross-section area.
        /// </summary>
        public double MinorReinforcementArea => minor.Count * WireArea;

        private double WireArea => Math.PI * WireDiameter * WireDiameter / 4;

        public double MajorLapSpliceLength
        {
            get => majorLapSpliceLength;
            set => majorLapSpliceLength = InTransaction(value);
        }

        public double MinorLapSpliceLength
        {
            get => minorLapSpliceLength;
            set => minorLapSpliceLength = InTransaction(value);
        }

        /// <summary>
        /// The wire at the index in the direction, with its distance from the sheet's edge.
        /// </summary>
        public FabricWireItem GetWireItem(int wireIndex, WireDistributionDirection direction)
        {
            WireLayout layout = Layout(direction);
            if (wireIndex < 0 || wireIndex >= layout.Count)
                throw new ArgumentOutOfRangeException(nameof(wireIndex), "There are " + layout.Count + " wires in that direction.");
            return new FabricWireItem(layout.Position(wireIndex));
        }

        /// <summary>
        /// The wires of a direction as lines in the XY plane: the sheet's length along X, its
        /// width along Y.
        /// </summary>
        internal IList<Curve> WireLines(WireDistributionDirection direction)
        {
            WireLayout layout = Layout(direction);
            var lines = new List<Curve>();
            for (int i = 0; i < layout.Count; i++)
            {
                double at = layout.Position(i);
                lines.Add(direction == WireDistributionDirection.Major
                    ? Line.CreateBound(new XYZ(0, at, 0), new XYZ(OverallLength, at, 0))
                    : Line.CreateBound(new XYZ(at, 0, 0), new XYZ(at, OverallWidth, 0)));
            }
            return lines;
        }

        private WireLayout Layout(WireDistributionDirection direction) => direction == WireDistributionDirection.Major ? major : minor;

        /// <summary>
        /// Wires across a size: count wires, spacing apart, from the start overhang; what is left is
        /// the end overhang.
        /// </summary>
        private class WireLayout
        {
            internal FabricSheetLayoutPattern Pattern;
            internal double Size;
            internal double Start;
            internal double End;
            internal double Spacing;
            internal int Count;

            internal double Position(int index) => Start + index * Spacing;

            internal static WireLayout ActualSpacing(double size, double start, double spacing)
            {
                CheckSizeStart(size, start);
                Check.Positive(spacing, nameof(spacing));
                int spaces = (int)Math.Floor((size - start) / spacing + Check.Tolerance);
                return Make(FabricSheetLayoutPattern.ActualSpacing, size, start, spaces + 1, spacing);
            }

            internal static WireLayout FixedNumber(double size, double start, double end, int count)
            {
                double available = Available(size, start, end);
                CheckCount(count);
                if (count == 1 && available > Check.Tolerance)
                    throw new ArgumentException("One wire cannot lie at both overhangs; the overhangs must add up to the size.", nameof(count));
                return Make(FabricSheetLayoutPattern.FixedNumber, size, start, count, count == 1 ? 0 : available / (count - 1));
            }

            internal static WireLayout MaximumSpacing(double size, double start, double end, double spacing)
            {
                double available = Available(size, start, end);
                Check.Positive(spacing, nameof(spacing));
                int spaces = Math.Max(0, (int)Math.Ceiling(available / spacing - Check.Tolerance));
                return Make(FabricSheetLayoutPattern.MaximumSpacing, size, start, spaces + 1, spaces == 0 ? 0 : available / spaces);
            }

            internal static WireLayout NumberWithSpacing(double size, double start, int count, double spacing)
            {
                CheckSizeStart(size, start);
                CheckCount(count);
                Check.Positive(spacing, nameof(spacing));
                return Make(FabricSheetLayoutPattern.NumberWithSpacing, size, start, count, spacing);
            }

            private static WireLayout Make(FabricSheetLayoutPattern pattern, double size, double start, int count, double spacing)
            {
                double end = size - start - (count - 1) * spacing;
                if (end < -Check.Tolerance) throw new ArgumentException("The wires do not fit in the size.", nameof(count));
                return new WireLayout { Pattern = pattern, Size = size, Start = start, End = Math.Max(0, end), Spacing = spacing, Count = count };
            }

            private static double Available(double size, double start, double end)
            {
                CheckSizeStart(size, start);
                Check.NotNegative(end, nameof(end));
                double available = size - start - end;
                if (available < -Check.Tolerance) throw new ArgumentException("The overhangs are longer than the size.", nameof(end));
                return Math.Max(0, available);
            }

            private static void CheckSizeStart(double size, double start)
            {
                Check.Positive(size, nameof(size));
                Check.NotNegative(start, nameof(start));
                if (start > size) throw new ArgumentException("The start overhang is longer than the size.", nameof(start));
            }

            private static void CheckCount(int count)
            {
                if (count < 1) throw new ArgumentException("There must be at least one wire.", nameof(count));
            }
        }
    }

    /// <summary>
    /// One wire of a fabric sheet type.
    /// </summary>
    public class FabricWireItem
    {
        internal FabricWireItem(double distance)
        {
            Distance = distance;
        }

        /// <summary>
        /// The distance from the sheet's edge across which the wires are distributed.
        /// </summary>
        public double Distance { get; }
    }

    /// <summary>
    /// A fabric sheet of a FabricSheetType in a host: flat, or bent along a bend profile. Its
    /// wires lie in its XY plane as its type lays them out.
    /// </summary>
    public class FabricSheet : Element
    {
        private List<Curve> bendProfile;
        private double? cutLength;
        private double coverOffset;

        private FabricSheet(Document document, Element host, ElementId typeId, List<Curve> bendProfile) : base(document)
        {
            Host = host;
            TypeId = typeId;
            this.bendProfile = bendProfile;
        }

        internal Element Host { get; }

        /// <summary>
        /// A flat sheet of a sheet type in the host.
        /// </summary>
        public static FabricSheet Create(Document document, Element concreteHostElement, ElementId fabricSheetTypeId)
        {
            Check.NotNull(document, nameof(document));
            Check.NotNull(concreteHostElement, nameof(concreteHostElement));
            Check.SameDocument(document, concreteHostElement, nameof(concreteHostElement));
            Check.ElementOf<FabricSheetType>(document, fabricSheetTypeId, nameof(fabricSheetTypeId));
            return new FabricSheet(document, concreteHostElement, fabricSheetTypeId, null);
        }

        /// <summary>
        /// A sheet of a sheet type in the host with this id, bent along the profile.
        /// </summary>
        public static FabricSheet Create(Document document, ElementId concreteHostElementId, ElementId fabricSheetTypeId, CurveLoop bendProfile)
        {
            Check.NotNull(document, nameof(document));
            Element host = Check.ElementOf<Element>(document, concreteHostElementId, nameof(concreteHostElementId));
            Check.ElementOf<FabricSheetType>(document, fabricSheetTypeId, nameof(fabricSheetTypeId));
            return new FabricSheet(document, host, fabricSheetTypeId, ProfileCurves(bendProfile));
        }

        private static List<Curve> ProfileCurves(CurveLoop bendProfile)
        {
            Check.NotNull(bendProfile, nameof(bendProfile));
            List<Curve> curves = bendProfile.ToList();
            if (curves.Count == 0) throw new ArgumentException("A bend profile needs at least one curve.", nameof(bendProfile));
            return curves;
        }

        public ElementId FabricSheetTypeId => TypeId;

        private FabricSheetType SheetType =>
            Document.GetElement(TypeId) as FabricSheetType ?? throw new InvalidOperationException("The sheet's type is no longer in the document.");

        private List<Curve> Profile => bendProfile ?? throw new InvalidOperationException("A flat fabric sheet has no bend profile.");

        /// <summary>
        /// The loop the sheet was created or set with; InvalidOperationException for a flat sheet.
        /// </summary>
        public CurveLoop GetBendProfile() => ToLoop(Profile);

        /// <summary>
        /// Bends the sheet along the loop.
        /// </summary>
        public void SetBendProfile(CurveLoop bendProfile)
        {
            this.bendProfile = InTransaction(ProfileCurves(bendProfile));
        }

        /// <summary>
        /// The bend profile with each bend between two consecutive lines rounded by an arc of
        /// radius twice the wire diameter, the lines trimmed to the arcs; InvalidOperationException
        /// for a flat sheet or a line too short for its arcs.
        /// </summary>
        public CurveLoop GetBendProfileWithFillets()
        {
            List<Curve> curves = Profile;
            double radius = 2 * SheetType.WireDiameter;
            var trimStart = new double[curves.Count];
            var trimEnd = new double[curves.Count];
            var arcs = new Arc[curves.Count];
            for (int i = 0; i + 1 < curves.Count; i++)
            {
                if (!(curves[i] is Line a) || !(curves[i + 1] is Line b)) continue;
                XYZ corner = a.GetEndPoint(1);
                XYZ u = a.Direction * -1;
                XYZ v = b.Direction;
                double angle = Math.Acos(Math.Max(-1, Math.Min(1, u.DotProduct(v))));
                if (angle < 1e-6 || angle > Math.PI - 1e-6) continue;
                double trim = radius / Math.Tan(angle / 2);
                XYZ bisector = (u + v).Normalize();
                XYZ onArc = corner + bisector * (radius / Math.Sin(angle / 2) - radius);
                trimEnd[i] = trim;
                trimStart[i + 1] = trim;
                arcs[i] = Arc.Create(corner + u * trim, corner + v * trim, onArc);
            }
            var loop = new CurveLoop();
            for (int i = 0; i < curves.Count; i++)
            {
                Curve curve = curves[i];
                if (curve is Line line && (trimStart[i] > 0 || trimEnd[i] > 0))
                {
                    if (trimStart[i] + trimEnd[i] >= line.Length - Check.Tolerance)
                        throw new InvalidOperationException("Line " + i + " of the bend profile is too short for its fillets.");
                    curve = Line.CreateBound(line.GetEndPoint(0) + line.Direction * trimStart[i], line.GetEndPoint(1) - line.Direction * trimEnd[i]);
                }
                loop.Append(curve);
                if (arcs[i] != null) loop.Append(arcs[i]);
            }
            return loop;
        }

        /// <summary>
        /// The major wires, then the minor wires, as the sheet's type lays them out.
        /// </summary>
        public IList<Curve> GetWireCenterlines() =>
            SheetType.WireLines(WireDistributionDirection.Major).Concat(SheetType.WireLines(WireDistributionDirection.Minor)).ToList();

        public IList<Curve> GetWireCenterlines(WireDistributionDirection direction) => SheetType.WireLines(direction);

        /// <summary>
        /// The cut length of a bent sheet: the bend profile's length until set;
        /// InvalidOperationException for a flat sheet.
        /// </summary>
        public double BentFabricLongitudinalCutLength
        {
            get => cutLength ?? ToLoop(Profile).GetExactLength();
            set
            {
                _ = Profile;
                cutLength = InTransaction(Check.Positive(value, nameof(value)));
            }
        }

        public double CoverOffset
        {
            get => coverOffset;
            set => coverOffset = InTransaction(value);
        }

        private static CurveLoop ToLoop(IEnumerable<Curve> curves)
        {
            var loop = new CurveLoop();
            foreach (Curve curve in curves) loop.Append(curve);
            return loop;
        }
    }

    /// <summary>
    /// Fabric over an area: its boundary as model curves and flat fabric sheets of its sheet type
    /// (one per boundary loop, or one over the whole host).
    /// </summary>
    public class FabricArea : Element
    {
        private readonly List<ElementId> boundaryCurveIds = new List<ElementId>();
        private readonly List<ElementId> sheetIds = new List<ElementId>();
        private ElementId fabricSheetTypeId;
        private double coverOffset;
        private double majorLapSpliceLength;
        private double minorLapSpliceLength;
        private FabricSheetAlignment majorSheetAlignment = FabricSheetAlignment.NullAlignment;
        private FabricSheetAlignment minorSheetAlignment = FabricSheetAlignment.NullAlignment;

        private FabricArea(Document document, ElementId areaTypeId, FabricSheetType sheetType, XYZ direction, XYZ directionOrigin) : base(document)
        {
            TypeId = areaTypeId;
            fabricSheetTypeId = sheetType.Id;
            Direction = direction;
            DirectionOrigin = directionOrigin;
            majorLapSpliceLength = sheetType.MajorLapSpliceLength;
            minorLapSpliceLength = sheetType.MinorLapSpliceLength;
        }

        /// <summary>
        /// A fabric area over the whole host: no boundary curves, one sheet, origin XYZ.Zero.
        /// </summary>
        public static FabricArea Create(Document document, Element hostElement, XYZ majorDirection, ElementId fabricAreaTypeId, ElementId fabricSheetTypeId)
        {
            FabricSheetType sheetType = CheckTypes(document, hostElement, fabricAreaTypeId, fabricSheetTypeId);
            XYZ direction = Check.Direction(majorDirection, nameof(majorDirection));
            var area = new FabricArea(document, fabricAreaTypeId, sheetType, direction, XYZ.Zero);
            area.sheetIds.Add(FabricSheet.Create(document, hostElement, fabricSheetTypeId).Id);
            return area;
        }

        /// <summary>
        /// A fabric area inside the loops, whose curves become model curves; one sheet per loop.
        /// </summary>
        public static FabricArea Create(Document document, Element hostElement, IList<CurveLoop> curveLoops, XYZ majorDirection,
            XYZ majorDirectionOrigin, ElementId fabricAreaTypeId, ElementId fabricSheetTypeId)
        {
            FabricSheetType sheetType = CheckTypes(document, hostElement, fabricAreaTypeId, fabricSheetTypeId);
            XYZ direction = Check.Direction(majorDirection, nameof(majorDirection));
            Check.NotNull(majorDirectionOrigin, nameof(majorDirectionOrigin));
            Check.NotNull(curveLoops, nameof(curveLoops));
            List<List<Curve>> loops = curveLoops.Select(loop => loop?.ToList()).ToList();
            if (loops.Count == 0 || loops.Any(loop => loop == null || loop.Count == 0))
                throw new ArgumentException("A fabric area needs at least one loop and no empty loop.", nameof(curveLoops));

            var area = new FabricArea(document, fabricAreaTypeId, sheetType, direction, majorDirectionOrigin);
            foreach (List<Curve> loop in loops)
            {
                foreach (Curve curve in loop) area.boundaryCurveIds.Add(new ModelCurve(document, curve).Id);
                area.sheetIds.Add(FabricSheet.Create(document, hostElement, fabricSheetTypeId).Id);
            }
            return area;
        }

        private static FabricSheetType CheckTypes(Document document, Element hostElement, ElementId fabricAreaTypeId, ElementId fabricSheetTypeId)
        {
            Check.NotNull(document, nameof(document));
            Check.NotNull(hostElement, nameof(hostElement));
            Check.SameDocument(document, hostElement, nameof(hostElement));
            Check.ElementOf<FabricAreaType>(document, fabricAreaTypeId, nameof(fabricAreaTypeId));
            return Check.ElementOf<FabricSheetType>(document, fabricSheetTypeId, nameof(fabricSheetTypeId));
        }

        /// <summary>
        /// The ids of the boundary's model curves, loop by loop in order.
        /// </summary>
        public IList<ElementId> GetBoundaryCurveIds() => boundaryCurveIds.ToList();

        /// <summary>
        /// The ids of the area's sheets still in the document.
        /// </summary>
        public IList<ElementId> GetFabricSheetElementIds() => sheetIds.Where(id => Document.GetElement(id) is FabricSheet).ToList();

        /// <summary>
        /// Deletes the fabric area and its boundary curves; its sheets stay as single sheets, and
        /// their ids are returned.
        /// </summary>
        public static IList<ElementId> RemoveFabricReinforcementSystem(Document doc, FabricArea system)
        {
            Check.NotNull(doc, nameof(doc));
            Check.NotNull(system, nameof(system));
            if (doc.GetElement(system.Id) != system) throw new ArgumentException("The fabric area is not in the document.", nameof(system));
            IList<ElementId> sheets = system.GetFabricSheetElementIds();
            foreach (ElementId id in system.boundaryCurveIds) doc.Remove(id);
            doc.Remove(system.Id);
            return sheets;
        }

        public double CoverOffset
        {
            get => coverOffset;
            set => coverOffset = InTransaction(value);
        }

        /// <summary>
        /// The major direction, as a unit vector.
        /// </summary>
        public XYZ Direction { get; }

        public XYZ DirectionOrigin { get; }

        /// <summary>
        /// The area's type element.
        /// </summary>
        public FabricAreaType FabricAreaType => Document.GetElement(TypeId) as FabricAreaType;

        /// <summary>
        /// The sheet type; setting it (a FabricSheetType of the document) changes the type of the
        /// area's sheets too.
        /// </summary>
        public ElementId FabricSheetTypeId
        {
            get => fabricSheetTypeId;
            set
            {
                Check.ElementOf<FabricSheetType>(Document, value, nameof(value));
                fabricSheetTypeId = InTransaction(value);
                foreach (ElementId id in GetFabricSheetElementIds()) Document.GetElement(id).TypeId = value;
            }
        }

        /// <summary>
        /// The sheet type's major lap splice length until set.
        /// </summary>
        public double MajorLapSpliceLength
        {
            get => majorLapSpliceLength;
            set => majorLapSpliceLength = InTransaction(value);
        }

        /// <summary>
        /// The sheet type's minor lap splice length until set.
        /// </summary>
        public double MinorLapSpliceLength
        {
            get => minorLapSpliceLength;
            set => minorLapSpliceLength = InTransaction(value);
        }

        public FabricSheetAlignment MajorSheetAlignment
        {
            get => majorSheetAlignment;
            set => majorSheetAlignment = InTransaction(value);
        }

        public FabricSheetAlignment MinorSheetAlignment
        {
            get => minorSheetAlignment;
            set => minorSheetAlignment = InTransaction(value);
        }
    }

    /// <summary>
    /// A span symbol tagging a fabric sheet in a view; its type id is the symbol's id.
    /// </summary>
    public class FabricReinSpanSymbol : Element
    {
        private FabricReinSpanSymbol(Document document, ElementId viewId, ElementId taggedId, XYZ point, ElementId symbolId) : base(document)
        {
            OwnerViewId = viewId;
            TaggedElementId = taggedId;
            TagHeadPosition = point;
            TypeId = symbolId;
        }

        /// <summary>
        /// ArgumentException unless the view id is a View, the host id a FabricSheet and the symbol
        /// id an element of the document.
        /// </summary>
        public static FabricReinSpanSymbol Create(Document document, ElementId viewId, LinkElementId hostId, XYZ point, ElementId symbolId)
        {
            Check.NotNull(document, nameof(document));
            Check.ElementOf<View>(document, viewId, nameof(viewId));
            Check.NotNull(hostId, nameof(hostId));
            Check.ElementOf<FabricSheet>(document, hostId.HostElementId, nameof(hostId));
            Check.NotNull(point, nameof(point));
            Check.ElementOf<Element>(document, symbolId, nameof(symbolId));
            return new FabricReinSpanSymbol(document, viewId, hostId.HostElementId, point, symbolId);
        }

        public XYZ TagHeadPosition { get; }

        public ElementId OwnerViewId { get; }

        /// <summary>
        /// The id of the tagged fabric sheet.
        /// </summary>
        public ElementId TaggedElementId { get; }
    }
}
