/*
 * Read-only getter interfaces expose one part each of what ConvertingDataFactory resolves or
 * converts. TryGetRevitElement and TryGetElementId return oRevitElement, which wraps an element or
 * id. The TryGetOrSet methods return oEntity through one getter interface. Each of those methods
 * fills one oEntity property and leaves the others null.
 */
using Autodesk.Revit.DB;
using BLSystemReinforcement.BLSystem.ConvToCurveDb;
using BLSystemReinforcement.BLSystem.ConvToElement;
using BLSystemReinforcement.BLSystem.ConvToElementId;
using BLSystemReinforcement.BLSystem.ConvToEntity;

namespace BLSystemReinforcement.BLSystem.ConvToElement
{
    /// <summary>
    /// T is covariant (out), so an IRevitElementGetter&lt;ModelCurve&gt; can be used where an
    /// IRevitElementGetter&lt;Element&gt; is expected.
    /// </summary>
    public interface IRevitElementGetter<out T>
    {
        T Element { get; }
    }
}

namespace BLSystemReinforcement.BLSystem.ConvToElementId
{
    public interface IElementIdGetter
    {
        ElementId Id { get; }
    }
}

namespace BLSystemReinforcement.BLSystem.ConvToCurveDb
{
    public interface IDbCurveGetter
    {
        Curve DbCurve { get; }
    }
}

namespace BLSystemReinforcement.BLSystem.ConvToEntity
{
    public interface IXYZGetter
    {
        XYZ XYZ { get; }
    }

    public interface IVectorGetter
    {
        Autodesk.DesignScript.Geometry.Vector Vector { get; }
    }

    public interface IPointGetter
    {
        Autodesk.DesignScript.Geometry.Point Point { get; }
    }
}

namespace BLSystemReinforcement.BLSystem
{
    /// <summary>
    /// A resolved input: the object itself and, where it is an element or an id, its id.
    /// </summary>
    public class oRevitElement<T> : IRevitElementGetter<T>, IElementIdGetter
    {
        public oRevitElement(T element)
        {
            Element = element;
            // A Revit Element gives its own id, and an ElementId is kept as its own Id. Any other
            // T makes the as-cast give null, so an oRevitElement<XYZ> has a null Id.
            Id = element is Element revitElement ? revitElement.Id : element as ElementId;
        }

        public T Element { get; }

        public ElementId Id { get; }
    }

    /// <summary>
    /// A converted curve, point or vector, seen from both sides.
    /// </summary>
    public class oEntity : IDbCurveGetter, IXYZGetter, IVectorGetter, IPointGetter
    {
        public Curve DbCurve { get; set; }

        public XYZ XYZ { get; set; }

        public Autodesk.DesignScript.Geometry.Vector Vector { get; set; }

        public Autodesk.DesignScript.Geometry.Point Point { get; set; }
    }
}
