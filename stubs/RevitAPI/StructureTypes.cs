// Plain stand-in for Revit's API (Autodesk.Revit.DB.Structure): the reinforcement types, bend
// data and curves data, written from this project's callers. It is not Revit and rebuilds none of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// A bar type: keeps the bar diameter (internal feet).
    /// </summary>
    public class RebarBarType : Element
    {
        private RebarBarType(Document document) : base(document) { }

        /// <summary>
        /// A new bar type of diameter 12 mm.
        /// </summary>
        public static RebarBarType Create(Document doc) => new RebarBarType(Check.NotNull(doc, nameof(doc)));

        public double BarDiameter { get; } = 12 / 304.8;
    }

    /// <summary>
    /// A hook type: keeps its angle (radians) and its straight length as a multiple of the bar diameter.
    /// </summary>
    public class RebarHookType : Element
    {
        private RebarHookType(Document document, double angle, double multiplier) : base(document)
        {
            HookAngle = angle;
            StraightLineMultiplier = multiplier;
        }

        internal double HookAngle { get; }

        internal double StraightLineMultiplier { get; }

        /// <summary>
        /// A hook type of angle in (0, pi] radians and a multiplier not negative; ArgumentException otherwise.
        /// </summary>
        public static RebarHookType Create(Document doc, double angle, double multiplier)
        {
            Check.NotNull(doc, nameof(doc));
            if (double.IsNaN(angle) || angle <= 0 || angle > Math.PI) throw new ArgumentException("The hook angle must lie in (0, pi] radians.", nameof(angle));
            Check.NotNegative(multiplier, nameof(multiplier));
            return new RebarHookType(doc, angle, multiplier);
        }
    }

    /// <summary>
    /// A bar shape; the stand-in keeps nothing more than the element.
    /// </summary>
    public class RebarShape : Element
    {
        private RebarShape(Document document) : base(document) { }

        public static RebarShape Create(Document doc) => new RebarShape(Check.NotNull(doc, nameof(doc)));
    }

    /// <summary>
    /// A named cover distance (internal feet).
    /// </summary>
    public class RebarCoverType : Element
    {
        private RebarCoverType(Document document, string name, double coverDistance) : base(document)
        {
            Name = name;
            CoverDistance = coverDistance;
        }

        /// <summary>
        /// ArgumentException for an empty name or a negative distance.
        /// </summary>
        public static RebarCoverType Create(Document doc, string name, double coverDistance)
        {
            Check.NotNull(doc, nameof(doc));
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("A cover type needs a name.", nameof(name));
            Check.NotNegative(coverDistance, nameof(coverDistance));
            return new RebarCoverType(doc, name, coverDistance);
        }

        public string Name { get; }

        public double CoverDistance { get; }
    }

    public class RebarContainerType : Element
    {
        private RebarContainerType(Document document) : base(document) { }

        /// <summary>
        /// Adds a new container type and returns its id.
        /// </summary>
        public static ElementId CreateDefaultRebarContainerType(Document aDoc) => new RebarContainerType(Check.NotNull(aDoc, nameof(aDoc))).Id;
    }

    public class AreaReinforcementType : Element
    {
        private AreaReinforcementType(Document document) : base(document) { }

        /// <summary>
        /// Adds a new area reinforcement type and returns its id.
        /// </summary>
        public static ElementId CreateDefaultAreaReinforcementType(Document aDocument) => new AreaReinforcementType(Check.NotNull(aDocument, nameof(aDocument))).Id;
    }

    public class PathReinforcementType : Element
    {
        private PathReinforcementType(Document document) : base(document) { }

        /// <summary>
        /// Adds a new path reinforcement type and returns its id.
        /// </summary>
        public static ElementId CreateDefaultPathReinforcementType(Document aDocument) => new PathReinforcementType(Check.NotNull(aDocument, nameof(aDocument))).Id;
    }

    public class FabricAreaType : Element
    {
        private FabricAreaType(Document document) : base(document) { }

        /// <summary>
        /// Adds a new fabric area type and returns its id.
        /// </summary>
        public static ElementId CreateDefaultFabricAreaType(Document aDocument) => new FabricAreaType(Check.NotNull(aDocument, nameof(aDocument))).Id;
    }

    /// <summary>
    /// Bend and hook figures of a bar. Every property keeps what is set.
    /// </summary>
    public class RebarBendData
    {
        public RebarBendData() { }

        /// <summary>
        /// The bar diameter from the bar type; per end, the hook angle in whole degrees and the hook
        /// length (multiplier x bar diameter) from the hook type, 0 for no hook; bend radii twice
        /// the bar diameter (the hook bend radius 0 when neither end has a hook). The style does
        /// not change the figures.
        /// </summary>
        public RebarBendData(RebarBarType barType, RebarHookType hookType0, RebarHookType hookType1, RebarStyle style,
            RebarHookOrientation hookOrient0, RebarHookOrientation hookOrient1)
        {
            Check.NotNull(barType, nameof(barType));
            BarDiameter = barType.BarDiameter;
            BendRadius = 2 * BarDiameter;
            HookBendRadius = hookType0 == null && hookType1 == null ? 0 : 2 * BarDiameter;
            HookAngle0 = WholeDegrees(hookType0);
            HookAngle1 = WholeDegrees(hookType1);
            HookLength0 = hookType0 == null ? 0 : hookType0.StraightLineMultiplier * BarDiameter;
            HookLength1 = hookType1 == null ? 0 : hookType1.StraightLineMultiplier * BarDiameter;
            HookOrient0 = hookOrient0;
            HookOrient1 = hookOrient1;
        }

        private static int WholeDegrees(RebarHookType hook) => hook == null ? 0 : (int)Math.Round(hook.HookAngle * 180 / Math.PI);

        public double BarDiameter { get; set; }

        public double BendRadius { get; set; }

        public int HookAngle0 { get; set; }

        public int HookAngle1 { get; set; }

        public double HookBendRadius { get; set; }

        public double HookLength0 { get; set; }

        public double HookLength1 { get; set; }

        public RebarHookOrientation HookOrient0 { get; set; }

        public RebarHookOrientation HookOrient1 { get; set; }
    }

    /// <summary>
    /// Bar geometries added one by one, each kept at the index AddBarGeometry returned.
    /// </summary>
    public class RebarCurvesData
    {
        private readonly List<List<Curve>> geometries = new List<List<Curve>>();

        public RebarCurvesData() { }

        /// <summary>
        /// Keeps the curves as a new geometry and returns its index; ArgumentException when empty.
        /// </summary>
        public int AddBarGeometry(IList<Curve> curves)
        {
            Check.NotNull(curves, nameof(curves));
            if (curves.Count == 0 || curves.Any(c => c == null)) throw new ArgumentException("A bar geometry needs at least one curve and no null curve.", nameof(curves));
            geometries.Add(curves.ToList());
            return geometries.Count - 1;
        }

        public void ClearAllAddedBarGeometry() => geometries.Clear();

        public IList<Curve> GetAddedBarGeometry(int index)
        {
            if (index < 0 || index >= geometries.Count)
                throw new ArgumentOutOfRangeException(nameof(index), "There are " + geometries.Count + " added bar geometries.");
            return geometries[index].ToList();
        }
    }
}
