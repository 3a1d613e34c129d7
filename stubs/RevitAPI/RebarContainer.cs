// Plain stand-in for Revit's API (Autodesk.Revit.DB.Structure): the rebar container, its items
// and its iterator, written from this project's callers. It is not Revit and rebuilds none of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// Holds bar sets (items) in order in one host. An item is an element of the document too;
    /// an item no longer in the document (rolled back or removed) is no longer in the container.
    /// </summary>
    public class RebarContainer : Element
    {
        private readonly List<RebarContainerItem> items = new List<RebarContainerItem>();
        private readonly PerViewFlag solid = new PerViewFlag();
        private readonly PerViewFlag unobscured = new PerViewFlag();
        private string scheduleMark = "";

        private RebarContainer(Document document, Element host, ElementId typeId) : base(document)
        {
            Host = host;
            TypeId = typeId;
        }

        internal Element Host { get; }

        /// <summary>
        /// An empty container in the host, of a RebarContainerType of the document.
        /// </summary>
        public static RebarContainer Create(Document aDoc, Element hostElement, ElementId rebarContainerTypeId)
        {
            Check.NotNull(aDoc, nameof(aDoc));
            Check.NotNull(hostElement, nameof(hostElement));
            Check.SameDocument(aDoc, hostElement, nameof(hostElement));
            Check.ElementOf<RebarContainerType>(aDoc, rebarContainerTypeId, nameof(rebarContainerTypeId));
            return new RebarContainer(aDoc, hostElement, rebarContainerTypeId);
        }

        private List<RebarContainerItem> Items
        {
            get
            {
                items.RemoveAll(item => Document.GetElement(item.Id) != item);
                return items;
            }
        }

        /// <summary>
        /// Like Rebar.CreateFromCurves: with neither flag there is no shape, ArgumentException.
        /// </summary>
        public RebarContainerItem AppendItemFromCurves(RebarStyle style, RebarBarType barType, RebarHookType startHook, RebarHookType endHook,
            XYZ normal, IList<Curve> curves, RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient,
            bool useExistingShapeIfPossible, bool createNewShape)
        {
            List<Curve> list = RebarBarSet.CheckArguments(Document, barType, Host, normal, curves, null, startHook, endHook);
            if (!useExistingShapeIfPossible && !createNewShape)
                throw new ArgumentException("Either an existing shape must be allowed or a new one created.", nameof(createNewShape));
            return Append(new RebarContainerItem(this, barType, list, normal, style, null, startHook, endHook, startHookOrient, endHookOrient));
        }

        public RebarContainerItem AppendItemFromCurvesAndShape(RebarShape shape, RebarBarType barType, RebarHookType startHook, RebarHookType endHook,
            XYZ normal, IList<Curve> curves, RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient)
        {
            Check.NotNull(shape, nameof(shape));
            List<Curve> list = RebarBarSet.CheckArguments(Document, barType, Host, normal, curves, shape, startHook, endHook);
            return Append(new RebarContainerItem(this, barType, list, normal, RebarStyle.Standard, shape, startHook, endHook, startHookOrient, endHookOrient));
        }

        /// <summary>
        /// An item with the same bar-set state as the rebar (curves, types, layout, view settings).
        /// </summary>
        public RebarContainerItem AppendItemFromRebar(Rebar rebar)
        {
            Check.NotNull(rebar, nameof(rebar));
            Check.SameDocument(Document, rebar, nameof(rebar));
            return Append(new RebarContainerItem(this, rebar));
        }

        /// <summary>
        /// Like Rebar.CreateFromRebarShape: one line from origin to origin + xVec, normal xVec x yVec.
        /// </summary>
        public RebarContainerItem AppendItemFromRebarShape(RebarShape shape, RebarBarType barType, XYZ origin, XYZ xVec, XYZ yVec)
        {
            Check.NotNull(shape, nameof(shape));
            var (list, normal) = RebarBarSet.ShapePlacement(origin, xVec, yVec);
            RebarBarSet.CheckArguments(Document, barType, Host, normal, list, shape, null, null);
            return Append(new RebarContainerItem(this, barType, list, normal, RebarStyle.Standard, shape, null, null,
                RebarHookOrientation.Left, RebarHookOrientation.Left));
        }

        private RebarContainerItem Append(RebarContainerItem item)
        {
            Items.Add(item);
            return item;
        }

        public RebarContainerItem GetItem(int itemIndex)
        {
            List<RebarContainerItem> current = Items;
            if (itemIndex < 0 || itemIndex >= current.Count)
                throw new ArgumentOutOfRangeException(nameof(itemIndex), "The container holds " + current.Count + " items.");
            return current[itemIndex];
        }

        public int ItemsCount => Items.Count;

        /// <summary>
        /// An iterator over the items as they are now, in order.
        /// </summary>
        public RebarContainerIterator GetRebarContainerIterator() => new RebarContainerIterator(Items.ToList());

        /// <summary>
        /// Removes the item from the container and the document; ArgumentException when it is not
        /// an item of this container.
        /// </summary>
        public void RemoveItem(RebarContainerItem item)
        {
            CheckModifiable();
            Check.NotNull(item, nameof(item));
            if (!Items.Contains(item)) throw new ArgumentException("The item is not in this container.", nameof(item));
            items.Remove(item);
            Document.Remove(item.Id);
        }

        /// <summary>
        /// Removes every item from the container and the document.
        /// </summary>
        public void ClearItems()
        {
            CheckModifiable();
            foreach (RebarContainerItem item in Items) Document.Remove(item.Id);
            items.Clear();
        }

        public void SetItemHiddenStatus(View view, int itemIndex, bool hide)
        {
            Check.NotNull(view, nameof(view));
            GetItem(itemIndex).HiddenInView.Set(view, InTransaction(hide), nameof(view));
        }

        public bool IsItemHidden(View view, int itemIndex)
        {
            Check.NotNull(view, nameof(view));
            return GetItem(itemIndex).HiddenInView.Get(view, nameof(view));
        }

        public void SetSolidInView(View3D view, bool solid) => this.solid.Set(view, InTransaction(solid), nameof(view));

        public bool IsSolidInView(View3D view) => solid.Get(view, nameof(view));

        public void SetUnobscuredInView(View view, bool unobscured) => this.unobscured.Set(view, InTransaction(unobscured), nameof(view));

        public bool IsUnobscuredInView(View view) => unobscured.Get(view, nameof(view));

        public string ScheduleMark
        {
            get => scheduleMark;
            set => scheduleMark = InTransaction(value);
        }
    }

    /// <summary>
    /// One bar set of a container.
    /// </summary>
    public class RebarContainerItem : RebarBarSet
    {
        internal RebarContainerItem(RebarContainer container, RebarBarType barType, IList<Curve> curves, XYZ normal, RebarStyle style,
            RebarShape shape, RebarHookType hook0, RebarHookType hook1, RebarHookOrientation orient0, RebarHookOrientation orient1)
            : base(container.Document, barType, container.Host, curves, normal, style, shape, hook0, hook1, orient0, orient1)
        {
        }

        internal RebarContainerItem(RebarContainer container, Rebar rebar) : base(container.Document, rebar) { }

        /// <summary>
        /// Whether the container hides this item, per view.
        /// </summary>
        internal PerViewFlag HiddenInView { get; } = new PerViewFlag();

        /// <summary>
        /// False in a 3D view, true in other views.
        /// </summary>
        public bool CanApplyPresentationMode(View dBView) => CanApply(dBView);

        /// <summary>
        /// True when the id is a RebarHookType of the document.
        /// </summary>
        public bool CanUseHookType(ElementId proposedHookId) => CanUseHook(proposedHookId);

        /// <summary>
        /// The item's curves as given.
        /// </summary>
        public IList<Curve> ComputeDrivingCurves() => DrivingCurves();

        /// <summary>
        /// The curves of the first bar, with all multiplanar curves; the flags do not change them.
        /// </summary>
        public IList<Curve> GetCenterlineCurves(bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius) =>
            Centerlines(MultiplanarOption.IncludeAllMultiplanarCurves, 0);

        public IList<Curve> GetCenterlineCurves(bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius, MultiplanarOption multiplanarOption) =>
            Centerlines(multiplanarOption, 0);

        public Line GetDistributionPath() => DistributionPath();

        public RebarHookOrientation GetHookOrientation(int end) => HookOrientation(end);

        public void SetLayoutAsSingle() => LayoutAsSingle();

        public void SetLayoutAsFixedNumber(int numberOfBarPositions, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar) =>
            LayoutAsFixedNumber(numberOfBarPositions, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);

        public void SetLayoutAsMaximumSpacing(double spacing, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar) =>
            LayoutAsMaximumSpacing(spacing, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);

        public void SetLayoutAsNumberWithSpacing(int numberOfBarPositions, double spacing, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar) =>
            LayoutAsNumberWithSpacing(numberOfBarPositions, spacing, barsOnNormalSide, includeFirstBar, includeLastBar);

        public void SetLayoutAsMinimumClearSpacing(double spacing, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar) =>
            LayoutAsMinimumClearSpacing(spacing, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);

        public double MaxSpacing
        {
            get => MaxBarSpacing;
            set => MaxBarSpacing = InTransaction(Check.NotNegative(value, nameof(value)));
        }

        /// <summary>
        /// The depth of the second plane of a multiplanar bar (0: planar only).
        /// </summary>
        public double MultiplanarDepth
        {
            get => Depth;
            set => Depth = InTransaction(Check.NotNegative(value, nameof(value)));
        }

        public double Pitch
        {
            get => HelixPitch;
            set => HelixPitch = InTransaction(Check.NotNegative(value, nameof(value)));
        }

        public int TopFinishingTurns
        {
            get => FinishingTurns;
            set
            {
                if (value < 0) throw new ArgumentException("The number of turns must not be negative.", nameof(value));
                FinishingTurns = InTransaction(value);
            }
        }
    }

    /// <summary>
    /// Steps through a container's items: MoveNext, then Current.
    /// </summary>
    public class RebarContainerIterator
    {
        private readonly IList<RebarContainerItem> items;
        private int index = -1;

        internal RebarContainerIterator(IList<RebarContainerItem> items)
        {
            this.items = items;
        }

        public bool MoveNext()
        {
            if (index < items.Count) index++;
            return index < items.Count;
        }

        /// <summary>
        /// The item reached by MoveNext, or null before the first and after the last.
        /// </summary>
        public RebarContainerItem Current => index >= 0 && index < items.Count ? items[index] : null;
    }
}
