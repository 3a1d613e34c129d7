using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using DS = Autodesk.DesignScript.Geometry;

namespace ServiceReinforcement.Tests
{
    /// <summary>
    /// The host's part for a test: a stand-in document with a host, bar, hook and shape types and
    /// two views, and DesignScript geometry in millimetres.
    /// </summary>
    internal class Model
    {
        public readonly Document Doc = new Document();
        public readonly Element Host;
        public readonly RebarBarType BarType;
        public readonly RebarHookType HookType;
        public readonly RebarShape Shape;
        public readonly View View;
        public readonly View3D View3D;

        public Model()
        {
            Host = new Element(Doc);
            BarType = RebarBarType.Create(Doc);
            HookType = RebarHookType.Create(Doc, System.Math.PI / 2, 12);
            Shape = RebarShape.Create(Doc);
            View = new View(Doc);
            View3D = new View3D(Doc);
        }

        public static DS.Point Point(double x, double y, double z) => DS.Point.ByCoordinates(x, y, z);

        public static DS.Line Line(double x0, double y0, double z0, double x1, double y1, double z1) =>
            DS.Line.ByStartPointEndPoint(Point(x0, y0, z0), Point(x1, y1, z1));

        /// <summary>
        /// A closed rectangle in the XY plane from the origin, as DesignScript lines.
        /// </summary>
        public static DS.Curve[] Rectangle(double width, double depth) => new DS.Curve[]
        {
            Line(0, 0, 0, width, 0, 0),
            Line(width, 0, 0, width, depth, 0),
            Line(width, depth, 0, 0, depth, 0),
            Line(0, depth, 0, 0, 0, 0),
        };
    }
}
