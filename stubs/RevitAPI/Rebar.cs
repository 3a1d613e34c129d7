// Plain stand-in for Revit's API (Autodesk.Revit.DB.Structure): bar sets (Rebar, RebarInSystem,
// and the state they share with RebarContainerItem) and the shape-driven accessor, written from
// this project's callers. It is not Revit and rebuilds none of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// The state shared by Rebar, RebarInSystem and RebarContainerItem: curves, normal, bar and
    /// hook types, layout, and the per-view settings. Its type id is the bar type's id.
    /// </summary>
    public abstract class RebarBarSet : Element
    {
        private List<Curve> curves;
        private List<List<Curve>> freeFormBars;
        private XYZ normal;
        private RebarBarType barType;
        private RebarHookType hook0;
        private RebarHookType hook1;
        private RebarHookOrientation orient0;
        private RebarHookOrientation orient1;
        private RebarStyle style;
        private double spacing;
        private bool barsOnNormalSide = true;
        private readonly Dictionary<ElementId, RebarPresentationMode> presentation = new Dictionary<ElementId, RebarPresentationMode>();
        private readonly HashSet<(ElementId, int)> hiddenBars = new HashSet<(ElementId, int)>();
        private readonly PerViewFlag solid = new PerViewFlag();
        private readonly PerViewFlag unobscured = new PerViewFlag();

        /// <summary>
        /// A bar set of checked arguments (the creators check them before construction).
        /// </summary>
        internal RebarBarSet(Document document, RebarBarType barType, Element host, IList<Curve> curves, XYZ normal, RebarStyle style,
            RebarShape shape, RebarHookType hook0, RebarHookType hook1, RebarHookOrientation orient0, RebarHookOrientation orient1)
            : base(document)
        {
            this.barType = barType;
            Host = host;
            this.curves = curves.ToList();
            this.normal = normal.Normalize();
            this.style = style;
            Shape = shape;
            this.hook0 = hook0;
            this.hook1 = hook1;
            this.orient0 = orient0;
            this.orient1 = orient1;
            TypeId = barType.Id;
        }

        /// <summary>
        /// A bar set in the document with the same state as the source.
        /// </summary>
        internal RebarBarSet(Document document, RebarBarSet source) : base(document)
        {
            barType = source.barType;
            Host = source.Host;
            curves = source.curves.ToList();
            freeFormBars = source.freeFormBars;
            normal = source.normal;
            style = source.style;
            Shape = source.Shape;
            hook0 = source.hook0;
            hook1 = source.hook1;
            orient0 = source.orient0;
            orient1 = source.orient1;
            LayoutRule = source.LayoutRule;
            NumberOfBarPositions = source.NumberOfBarPositions;
            spacing = source.spacing;
            ArrayLength = source.ArrayLength;
            barsOnNormalSide = source.barsOnNormalSide;
            IncludeFirst = source.IncludeFirst;
            IncludeLast = source.IncludeLast;
            foreach (var pair in source.presentation) presentation[pair.Key] = pair.Value;
            hiddenBars.UnionWith(source.hiddenBars);
            solid.CopyFrom(source.solid);
            unobscured.CopyFrom(source.unobscured);
            Mark = source.Mark;
            MaxBarSpacing = source.MaxBarSpacing;
            Depth = source.Depth;
            HelixPitch = source.HelixPitch;
            FinishingTurns = source.FinishingTurns;
            Distribution = source.Distribution;
            TypeId = barType.Id;
        }

        internal Element Host { get; }

        internal RebarShape Shape { get; }

        internal bool IncludeFirst { get; set; } = true;

        internal bool IncludeLast { get; set; } = true;

        internal string Mark { get; set; } = "";

        internal double MaxBarSpacing { get; set; }

        internal double Depth { get; set; }

        internal double HelixPitch { get; set; }

        internal int FinishingTurns { get; set; }

        internal DistributionType Distribution { get; set; } = DistributionType.Uniform;

        /// <summary>
        /// The layout rule last set (Single for a new bar set).
        /// </summary>
        public RebarLayoutRule LayoutRule { get; private set; } = RebarLayoutRule.Single;

        /// <summary>
        /// The number of bar positions the layout gives.
        /// </summary>
        public int NumberOfBarPositions { get; private set; } = 1;

        /// <summary>
        /// The length over which the bars are distributed (0 for a single bar).
        /// </summary>
        public double ArrayLength { get; private set; }

        public void ClearPresentationMode(View view)
        {
            CheckModifiable();
            Check.NotNull(view, nameof(view));
            presentation.Remove(view.Id);
        }

        /// <summary>
        /// Sets the mode in a view where it can apply (not a 3D view); ArgumentException otherwise.
        /// </summary>
        public void SetPresentationMode(View view, RebarPresentationMode presentationMode)
        {
            if (!CanApply(view)) throw new ArgumentException("A presentation mode cannot apply in a 3D view.", nameof(view));
            presentation[view.Id] = InTransaction(presentationMode);
        }

        /// <summary>
        /// The mode set in the view, or All where none is set.
        /// </summary>
        public RebarPresentationMode GetPresentationMode(View view)
        {
            Check.NotNull(view, nameof(view));
            return presentation.TryGetValue(view.Id, out RebarPresentationMode mode) ? mode : RebarPresentationMode.All;
        }

        public void SetBarHiddenStatus(View view, int barIndex, bool hide)
        {
            CheckModifiable();
            Check.NotNull(view, nameof(view));
            CheckBarIndex(barIndex);
            if (hide) hiddenBars.Add((view.Id, barIndex));
            else hiddenBars.Remove((view.Id, barIndex));
        }

        public bool IsBarHidden(View view, int barIndex)
        {
            Check.NotNull(view, nameof(view));
            CheckBarIndex(barIndex);
            return hiddenBars.Contains((view.Id, barIndex));
        }

        /// <summary>
        /// Bend data from the bar type, the hook types and orientations and the style.
        /// </summary>
        public RebarBendData GetBendData() => new RebarBendData(barType, hook0, hook1, style, orient0, orient1);

        /// <summary>
        /// True for a position within the layout, except the first or last one when it is excluded.
        /// </summary>
        public bool DoesBarExistAtPosition(int barPosition)
        {
            if (barPosition < 0 || barPosition >= NumberOfBarPositions) return false;
            if (barPosition == 0 && !IncludeFirst) return false;
            if (barPosition == NumberOfBarPositions - 1 && !IncludeLast) return false;
            return true;
        }

        /// <summary>
        /// The hook type at end 0 or 1, or InvalidElementId when that end has no hook.
        /// </summary>
        public ElementId GetHookTypeId(int end)
        {
            RebarHookType hook = CheckEnd(end) == 0 ? hook0 : hook1;
            return hook == null ? ElementId.InvalidElementId : hook.Id;
        }

        internal RebarHookOrientation HookOrientation(int end) => CheckEnd(end) == 0 ? orient0 : orient1;

        internal bool CanUseHook(ElementId hookId) => hookId != null && Document.GetElement(hookId) is RebarHookType;

        internal static bool CanApply(View view) => !(Check.NotNull(view, nameof(view)) is View3D);

        internal void SetSolid(View3D view, bool value) => solid.Set(view, InTransaction(value), nameof(view));

        internal bool IsSolid(View3D view) => solid.Get(view, nameof(view));

        internal void SetUnobscured(View view, bool value) => unobscured.Set(view, InTransaction(value), nameof(view));

        internal bool IsUnobscured(View view) => unobscured.Get(view, nameof(view));

        internal IList<Curve> DrivingCurves() => curves.ToList();

        /// <summary>
        /// Makes each curve list one bar of the set, so the set has one bar position per list.
        /// </summary>
        internal void SetFreeFormBars(List<List<Curve>> bars)
        {
            freeFormBars = bars;
            NumberOfBarPositions = bars.Count;
        }

        /// <summary>
        /// The curves of one bar: the set's curves (a free-form set's: that bar's curves) moved
        /// barIndex spacings towards the side the bars lie on; with all multiplanar curves and a
        /// depth, the same curves again moved by the depth along the normal.
        /// </summary>
        internal IList<Curve> Centerlines(MultiplanarOption option, int barIndex)
        {
            CheckBarIndex(barIndex);
            XYZ offset = SideNormal * (barIndex * spacing);
            List<Curve> result = (freeFormBars == null ? curves : freeFormBars[barIndex]).Select(c => c.Moved(offset)).ToList();
            if (option == MultiplanarOption.IncludeAllMultiplanarCurves && Depth > 0)
            {
                XYZ depth = normal * Depth;
                result.AddRange(result.Select(c => c.Moved(depth)).ToList());
            }
            return result;
        }

        /// <summary>
        /// A line from the first curve's start towards the side the bars lie on, as long as the
        /// array; InvalidOperationException when the array length is 0.
        /// </summary>
        internal Line DistributionPath()
        {
            if (ArrayLength <= 0) throw new InvalidOperationException("A bar set with array length 0 has no distribution path.");
            XYZ start = curves[0].GetEndPoint(0);
            return Line.CreateBound(start, start + SideNormal * ArrayLength);
        }

        internal void LayoutAsSingle()
        {
            SetLayout(RebarLayoutRule.Single, 1, 0, 0, barsOnNormalSide, true, true);
        }

        internal void LayoutAsFixedNumber(int numberOfBarPositions, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            CheckCount(numberOfBarPositions);
            Check.NotNegative(arrayLength, nameof(arrayLength));
            double step = numberOfBarPositions == 1 ? 0 : arrayLength / (numberOfBarPositions - 1);
            SetLayout(RebarLayoutRule.FixedNumber, numberOfBarPositions, step, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);
        }

        internal void LayoutAsMaximumSpacing(double spacing, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            Check.Positive(spacing, nameof(spacing));
            Check.NotNegative(arrayLength, nameof(arrayLength));
            int spaces = Math.Max(0, (int)Math.Ceiling(arrayLength / spacing - Check.Tolerance));
            SetLayout(RebarLayoutRule.MaximumSpacing, spaces + 1, spaces == 0 ? 0 : arrayLength / spaces, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);
            MaxBarSpacing = spacing;
        }

        internal void LayoutAsNumberWithSpacing(int numberOfBarPositions, double spacing, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            CheckCount(numberOfBarPositions);
            Check.Positive(spacing, nameof(spacing));
            SetLayout(RebarLayoutRule.NumberWithSpacing, numberOfBarPositions, spacing, (numberOfBarPositions - 1) * spacing, barsOnNormalSide, includeFirstBar, includeLastBar);
        }

        /// <summary>
        /// The clear spacing plus the bar diameter is the least centre spacing.
        /// </summary>
        internal void LayoutAsMinimumClearSpacing(double spacing, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            Check.Positive(spacing, nameof(spacing));
            Check.NotNegative(arrayLength, nameof(arrayLength));
            int spaces = Math.Max(0, (int)Math.Floor(arrayLength / (spacing + barType.BarDiameter) + Check.Tolerance));
            SetLayout(RebarLayoutRule.MinimumClearSpacing, spaces + 1, spaces == 0 ? 0 : arrayLength / spaces, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);
        }

        private void SetLayout(RebarLayoutRule rule, int positions, double step, double arrayLength, bool normalSide, bool first, bool last)
        {
            CheckModifiable();
            LayoutRule = rule;
            NumberOfBarPositions = positions;
            spacing = step;
            ArrayLength = arrayLength;
            barsOnNormalSide = normalSide;
            IncludeFirst = first;
            IncludeLast = last;
        }

        private XYZ SideNormal => barsOnNormalSide ? normal : normal * -1;

        private void CheckBarIndex(int barIndex)
        {
            if (barIndex < 0 || barIndex >= NumberOfBarPositions)
                throw new ArgumentOutOfRangeException(nameof(barIndex), "The bar index must lie between 0 and " + (NumberOfBarPositions - 1) + ".");
        }

        private static int CheckEnd(int end)
        {
            if (end != 0 && end != 1) throw new ArgumentOutOfRangeException(nameof(end), "The bar end must be 0 or 1.");
            return end;
        }

        private static void CheckCount(int numberOfBarPositions)
        {
            if (numberOfBarPositions < 1) throw new ArgumentException("The number of bar positions must be at least 1.", nameof(numberOfBarPositions));
        }

        /// <summary>
        /// Checks the arguments of a bar set made from curves and returns the curves as a list.
        /// </summary>
        internal static List<Curve> CheckArguments(Document document, RebarBarType barType, Element host, XYZ normal, IList<Curve> curves,
            RebarShape shape, RebarHookType hook0, RebarHookType hook1)
        {
            Check.NotNull(document, nameof(document));
            Check.NotNull(barType, nameof(barType));
            Check.NotNull(host, nameof(host));
            Check.Direction(normal, nameof(normal));
            foreach (var (element, name) in new (Element, string)[] { (barType, "barType"), (host, "host"), (shape, "shape"), (hook0, "startHook"), (hook1, "endHook") })
                Check.SameDocument(document, element, name);
            return Check.Chain(curves, nameof(curves));
        }

        /// <summary>
        /// The one line and the normal a shape placed by an origin and two vectors gives.
        /// </summary>
        internal static (List<Curve>, XYZ) ShapePlacement(XYZ origin, XYZ xVec, XYZ yVec)
        {
            Check.NotNull(origin, nameof(origin));
            Check.Direction(xVec, nameof(xVec));
            Check.Direction(yVec, nameof(yVec));
            XYZ normal = xVec.CrossProduct(yVec);
            if (normal.GetLength() < Check.Tolerance) throw new ArgumentException("xVec and yVec must not be parallel.", nameof(yVec));
            return (new List<Curve> { Line.CreateBound(origin, origin + xVec) }, normal.Normalize());
        }
    }

    /// <summary>
    /// A bar set placed on its own in a host.
    /// </summary>
    public class Rebar : RebarBarSet
    {
        private readonly bool freeForm;

        private Rebar(Document document, RebarBarType barType, Element host, IList<Curve> curves, XYZ normal, RebarStyle style, RebarShape shape,
            RebarHookType hook0, RebarHookType hook1, RebarHookOrientation orient0, RebarHookOrientation orient1, bool freeForm)
            : base(document, barType, host, curves, normal, style, shape, hook0, hook1, orient0, orient1)
        {
            this.freeForm = freeForm;
        }

        /// <summary>
        /// A rebar with the same state as a bar set (used when a reinforcement system is removed).
        /// </summary>
        internal Rebar(Document document, RebarBarSet source) : base(document, source) { }

        /// <summary>
        /// A free-form rebar from curve loops, one bar per loop with that loop's curves, or null
        /// with the reason in validationResult: a loop without curves (or no loop) gives
        /// EmptyCurveLoop, a curve not starting where the one before ends gives DiscontinuousCurveLoop.
        /// </summary>
        public static Rebar CreateFreeForm(Document doc, RebarBarType barType, Element host, IList<CurveLoop> curves, out RebarFreeFormValidationResult validationResult)
        {
            Check.NotNull(doc, nameof(doc));
            Check.NotNull(barType, nameof(barType));
            Check.NotNull(host, nameof(host));
            Check.NotNull(curves, nameof(curves));
            Check.SameDocument(doc, barType, nameof(barType));
            Check.SameDocument(doc, host, nameof(host));
            var bars = new List<List<Curve>>();
            validationResult = curves.Count == 0 ? RebarFreeFormValidationResult.EmptyCurveLoop : RebarFreeFormValidationResult.Success;
            if (validationResult != RebarFreeFormValidationResult.Success) return null;
            foreach (CurveLoop loop in curves)
            {
                List<Curve> list = loop == null ? new List<Curve>() : loop.ToList();
                if (list.Count == 0) validationResult = RebarFreeFormValidationResult.EmptyCurveLoop;
                else if (Enumerable.Range(1, list.Count - 1).Any(i => !list[i - 1].GetEndPoint(1).IsAlmostEqualTo(list[i].GetEndPoint(0))))
                    validationResult = RebarFreeFormValidationResult.DiscontinuousCurveLoop;
                if (validationResult != RebarFreeFormValidationResult.Success) return null;
                bars.Add(list);
            }
            List<Curve> all = bars.SelectMany(bar => bar).ToList();
            var rebar = new Rebar(doc, barType, host, all, StructureGeometry.NormalOf(all), RebarStyle.Standard, null, null, null,
                RebarHookOrientation.Left, RebarHookOrientation.Left, true);
            rebar.SetFreeFormBars(bars);
            return rebar;
        }

        /// <summary>
        /// A rebar along the curves; with neither useExistingShapeIfPossible nor createNewShape
        /// there is no shape to give it, so that throws ArgumentException.
        /// </summary>
        public static Rebar CreateFromCurves(Document doc, RebarStyle style, RebarBarType barType, RebarHookType startHook, RebarHookType endHook,
            Element host, XYZ norm, IList<Curve> curves, RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient,
            bool useExistingShapeIfPossible, bool createNewShape)
        {
            List<Curve> list = CheckArguments(doc, barType, host, norm, curves, null, startHook, endHook);
            if (!useExistingShapeIfPossible && !createNewShape)
                throw new ArgumentException("Either an existing shape must be allowed or a new one created.", nameof(createNewShape));
            return new Rebar(doc, barType, host, list, norm, style, null, startHook, endHook, startHookOrient, endHookOrient, false);
        }

        public static Rebar CreateFromCurvesAndShape(Document doc, RebarShape rebarShape, RebarBarType barType, RebarHookType startHook,
            RebarHookType endHook, Element host, XYZ norm, IList<Curve> curves, RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient)
        {
            Check.NotNull(rebarShape, nameof(rebarShape));
            List<Curve> list = CheckArguments(doc, barType, host, norm, curves, rebarShape, startHook, endHook);
            return new Rebar(doc, barType, host, list, norm, RebarStyle.Standard, rebarShape, startHook, endHook, startHookOrient, endHookOrient, false);
        }

        /// <summary>
        /// A rebar of the shape placed at origin: one line from origin to origin + xVec, normal
        /// xVec x yVec.
        /// </summary>
        public static Rebar CreateFromRebarShape(Document doc, RebarShape rebarShape, RebarBarType barType, Element host, XYZ origin, XYZ xVec, XYZ yVec)
        {
            Check.NotNull(rebarShape, nameof(rebarShape));
            var (list, normal) = ShapePlacement(origin, xVec, yVec);
            CheckArguments(doc, barType, host, normal, list, rebarShape, null, null);
            return new Rebar(doc, barType, host, list, normal, RebarStyle.Standard, rebarShape, null, null,
                RebarHookOrientation.Left, RebarHookOrientation.Left, false);
        }

        /// <summary>
        /// The accessor that edits this rebar's layout; InvalidOperationException for a free-form rebar.
        /// </summary>
        public RebarShapeDrivenAccessor GetShapeDrivenAccessor()
        {
            if (freeForm) throw new InvalidOperationException("A free-form rebar is not shape driven.");
            return new RebarShapeDrivenAccessor(this);
        }

        /// <summary>
        /// False in a 3D view, true in other views.
        /// </summary>
        public bool CanApplyPresentationMode(View dBView) => CanApply(dBView);

        public void SetSolidInView(View3D view, bool solid) => SetSolid(view, solid);

        public bool IsSolidInView(View3D view) => IsSolid(view);

        public void SetUnobscuredInView(View view, bool unobscured) => SetUnobscured(view, unobscured);

        public bool IsUnobscuredInView(View view) => IsUnobscured(view);

        /// <summary>
        /// The curves of the bar at barPositionIndex; the hook and bend flags do not change them.
        /// </summary>
        public IList<Curve> GetCenterlineCurves(bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius,
            MultiplanarOption multiplanarOption, int barPositionIndex) => Centerlines(multiplanarOption, barPositionIndex);

        public DistributionType DistributionType
        {
            get => Distribution;
            set => Distribution = InTransaction(value);
        }

        public bool IncludeFirstBar
        {
            get => IncludeFirst;
            set => IncludeFirst = InTransaction(value);
        }

        public bool IncludeLastBar
        {
            get => IncludeLast;
            set => IncludeLast = InTransaction(value);
        }

        /// <summary>
        /// The spacing of the MaximumSpacing layout last set, or the value last set here.
        /// </summary>
        public double MaxSpacing
        {
            get => MaxBarSpacing;
            set => MaxBarSpacing = InTransaction(Check.NotNegative(value, nameof(value)));
        }

        public string ScheduleMark
        {
            get => Mark;
            set => Mark = InTransaction(value ?? "");
        }
    }

    /// <summary>
    /// Reads and sets the layout of a shape-driven rebar.
    /// </summary>
    public class RebarShapeDrivenAccessor
    {
        private readonly Rebar rebar;

        internal RebarShapeDrivenAccessor(Rebar rebar)
        {
            this.rebar = rebar;
        }

        /// <summary>
        /// The rebar's curves as given.
        /// </summary>
        public IList<Curve> ComputeDrivingCurves() => rebar.DrivingCurves();

        public Line GetDistributionPath() => rebar.DistributionPath();

        public void SetLayoutAsSingle() => rebar.LayoutAsSingle();

        public void SetLayoutAsFixedNumber(int numberOfBarPositions, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar) =>
            rebar.LayoutAsFixedNumber(numberOfBarPositions, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);

        public void SetLayoutAsMaximumSpacing(double spacing, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar) =>
            rebar.LayoutAsMaximumSpacing(spacing, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);

        public void SetLayoutAsNumberWithSpacing(int numberOfBarPositions, double spacing, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar) =>
            rebar.LayoutAsNumberWithSpacing(numberOfBarPositions, spacing, barsOnNormalSide, includeFirstBar, includeLastBar);

        public void SetLayoutAsMinimumClearSpacing(double spacing, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar) =>
            rebar.LayoutAsMinimumClearSpacing(spacing, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);
    }

    /// <summary>
    /// A bar set that belongs to an area or path reinforcement.
    /// </summary>
    public class RebarInSystem : RebarBarSet
    {
        internal RebarInSystem(Document document, RebarBarType barType, Element host, IList<Curve> curves, XYZ normal,
            RebarHookType hook0, RebarHookType hook1)
            : base(document, barType, host, curves, normal, RebarStyle.Standard, null, hook0, hook1, RebarHookOrientation.Left, RebarHookOrientation.Left)
        {
        }

        public void SetSolidInView(View3D view, bool solid) => SetSolid(view, solid);

        public bool IsSolidInView(View3D view) => IsSolid(view);

        public void SetUnobscuredInView(View view, bool unobscured) => SetUnobscured(view, unobscured);

        public bool IsUnobscuredInView(View view) => IsUnobscured(view);

        /// <summary>
        /// The curves of the first bar, with all multiplanar curves; the flags do not change them.
        /// </summary>
        public IList<Curve> GetCenterlineCurves(bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius) =>
            Centerlines(MultiplanarOption.IncludeAllMultiplanarCurves, 0);

        public Line GetDistributionPath() => DistributionPath();

        public string ScheduleMark
        {
            get => Mark;
            set => Mark = InTransaction(value ?? "");
        }
    }
}
