// Plain stand-in for Revit's API (Autodesk.Revit.DB.Structure): internal checks and geometry
// helpers shared by the reinforcement stand-ins, written from this project's callers. It is not
// Revit and rebuilds none of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// Argument checks: elements looked up by id and type, vectors, curve chains.
    /// </summary>
    internal static class Check
    {
        internal const double Tolerance = 1e-9;

        internal static T NotNull<T>(T value, string name) where T : class
        {
            if (value == null) throw new ArgumentNullException(name);
            return value;
        }

        /// <summary>
        /// The element of type T with this id in the document; ArgumentException otherwise.
        /// </summary>
        internal static T ElementOf<T>(Document document, ElementId id, string name) where T : Element
        {
            NotNull(id, name);
            if (!(document.GetElement(id) is T element))
                throw new ArgumentException(name + " " + id + " is not a " + typeof(T).Name + " of the document.", name);
            return element;
        }

        /// <summary>
        /// Like ElementOf, but InvalidElementId gives null (for example no hook).
        /// </summary>
        internal static T OptionalElementOf<T>(Document document, ElementId id, string name) where T : Element
        {
            return id == ElementId.InvalidElementId ? null : ElementOf<T>(document, id, name);
        }

        /// <summary>
        /// An element given directly must belong to the document it is used in; null passes.
        /// </summary>
        internal static void SameDocument(Document document, Element element, string name)
        {
            if (element != null && element.Document != document)
                throw new ArgumentException(name + " belongs to another document.", name);
        }

        /// <summary>
        /// The vector normalized; ArgumentException for a zero vector.
        /// </summary>
        internal static XYZ Direction(XYZ vector, string name)
        {
            NotNull(vector, name);
            if (vector.GetLength() < Tolerance) throw new ArgumentException(name + " must not be a zero vector.", name);
            return vector.Normalize();
        }

        /// <summary>
        /// The curves as a list: not empty, no null item, each starting where the one before ends.
        /// </summary>
        internal static List<Curve> Chain(IEnumerable<Curve> curves, string name)
        {
            NotNull(curves, name);
            List<Curve> list = curves.ToList();
            if (list.Count == 0) throw new ArgumentException(name + " must hold at least one curve.", name);
            if (list.Any(c => c == null)) throw new ArgumentException(name + " must not hold a null curve.", name);
            for (int i = 1; i < list.Count; i++)
            {
                if (!list[i - 1].GetEndPoint(1).IsAlmostEqualTo(list[i].GetEndPoint(0)))
                    throw new ArgumentException(name + ": curve " + i + " does not start where curve " + (i - 1) + " ends.", name);
            }
            return list;
        }

        internal static double NotNegative(double value, string name)
        {
            if (double.IsNaN(value) || value < 0) throw new ArgumentException(name + " must not be negative.", name);
            return value;
        }

        internal static double Positive(double value, string name)
        {
            if (double.IsNaN(value) || value <= 0) throw new ArgumentException(name + " must be positive.", name);
            return value;
        }
    }

    /// <summary>
    /// Plain geometry the reinforcement stand-ins derive from their curves.
    /// </summary>
    internal static class StructureGeometry
    {
        internal static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        /// <summary>
        /// Points along a curve: its ends and evenly spaced points between them.
        /// </summary>
        internal static IEnumerable<XYZ> Samples(Curve curve)
        {
            const int steps = 8;
            for (int k = 0; k <= steps; k++) yield return curve.Evaluate((double)k / steps, true);
        }

        /// <summary>
        /// The unit normal of the plane the curves lie in (Newell's sum over their sampled
        /// points), or null when the points lie on one line.
        /// </summary>
        internal static XYZ PlaneNormal(IEnumerable<Curve> curves)
        {
            List<XYZ> points = curves.SelectMany(Samples).ToList();
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < points.Count; i++)
            {
                XYZ a = points[i];
                XYZ b = points[(i + 1) % points.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            var normal = new XYZ(x, y, z);
            return normal.GetLength() < Check.Tolerance ? null : normal.Normalize();
        }

        /// <summary>
        /// A unit vector perpendicular to the direction: in the XY plane when the direction is
        /// not vertical.
        /// </summary>
        internal static XYZ Perpendicular(XYZ direction)
        {
            XYZ side = BasisZ.CrossProduct(direction);
            if (side.GetLength() < Check.Tolerance) side = new XYZ(1, 0, 0).CrossProduct(direction);
            return side.Normalize();
        }

        /// <summary>
        /// The plane normal of the curves, or a vector perpendicular to the first curve when they
        /// lie on one line.
        /// </summary>
        internal static XYZ NormalOf(IList<Curve> curves)
        {
            return PlaneNormal(curves) ?? Perpendicular(curves[0].GetEndPoint(1) - curves[0].GetEndPoint(0));
        }
    }

    /// <summary>
    /// A true/false setting kept per view (default false).
    /// </summary>
    internal class PerViewFlag
    {
        private readonly Dictionary<ElementId, bool> values = new Dictionary<ElementId, bool>();

        internal void Set(View view, bool value, string name)
        {
            Check.NotNull(view, name);
            values[view.Id] = value;
        }

        internal bool Get(View view, string name)
        {
            Check.NotNull(view, name);
            return values.TryGetValue(view.Id, out bool value) && value;
        }

        internal void CopyFrom(PerViewFlag other)
        {
            values.Clear();
            foreach (var pair in other.values) values[pair.Key] = pair.Value;
        }
    }
}
