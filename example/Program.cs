// The host's part, as the node package does it: a stand-in document with a host element, a bar
// type and a shape, then a handful of service calls, printing what comes back (mm).
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using ServiceReinforcement;
using DS = Autodesk.DesignScript.Geometry;

namespace Example
{
    internal static class Program
    {
        private static void Main()
        {
            // Constructing the Element adds it to doc and gives it an id there before
            // ServiceRebarContainer.Create receives it.
            var doc = new Document();
            var host = new Element(doc);
            var barType = RebarBarType.Create(doc);
            var shape = RebarShape.Create(doc);
            // Both bars below run along X at y = 0, 300 mm apart in Z. That puts them in the XZ
            // plane, and this Y direction is perpendicular to it.
            var normal = DS.Vector.ByCoordinates(0, 1, 0);

            var container = ServiceRebarContainer.Create(doc, host);
            var lines = new List<DS.Curve>
            {
                Line(0, 0, 0, 2000, 0, 0),
                Line(0, 0, 300, 2000, 0, 300),
            };
            ServiceRebarContainer.AppendItemFromCurvesAndShape(doc, container, shape, barType, null, null, normal,
                ServiceCurveCollection.FromListOfCurves(doc, lines), ServiceRebarHookOrientation.Left(), ServiceRebarHookOrientation.Right());
            var items = ServiceRebarContainer.GetRebarContainerItems(doc, container);
            // items[1] needs at least two items in the list; with fewer, the index throws
            // ArgumentOutOfRangeException.
            ServiceRebarContainerItem.SetLayoutAsNumberWithSpacing(doc, items[1], 4, 150, true, true, true);

            Console.WriteLine("Rebar container " + container.Id + " holds " + ServiceRebarContainer.ItemsCount(doc, container) + " items");
            for (int i = 0; i < items.Count; i++)
            {
                // The centerlines come back as object, so this cast throws InvalidCastException if
                // any other type is returned. Each curve prints as its end points through Format.
                foreach (DS.Curve curve in (IList<DS.Curve>)ServiceRebarContainerItem.GetCenterlineCurves(doc, items[i], false, false, false))
                    Console.WriteLine("  item " + i + " centerline " + Format(curve.StartPoint) + " -> " + Format(curve.EndPoint));
            }
            // The cast expects a straight distribution path; any other curve throws
            // InvalidCastException. The length is rounded to three decimals, so 1234.56789 prints
            // as 1234.568.
            var path = (DS.Line)ServiceRebarContainerItem.GetDistributionPath(doc, items[1]);
            Console.WriteLine("  item 1 distribution path: " + Math.Round(path.Length, 3) + " mm");

            // Math.PI / 2 is a right angle given in radians.
            var hookType = ServiceRebarHookType.Create(doc, Math.PI / 2, 12);
            var areaTypeId = ServiceAreaReinforcementType.CreateDefaultAreaReinforcementType(doc);
            // Each line starts where the previous one ends. Together they close a 3000 by 2000 mm
            // rectangle at z = 0, counterclockwise when seen from +Z.
            var boundary = new List<DS.Curve>
            {
                Line(0, 0, 0, 3000, 0, 0),
                Line(3000, 0, 0, 3000, 2000, 0),
                Line(3000, 2000, 0, 0, 2000, 0),
                Line(0, 2000, 0, 0, 0, 0),
            };
            // The direction (1, 0, 0) lies along the rectangle's 3000 mm sides. The bar type and
            // hook type are passed by their ids, not as objects.
            var area = ServiceAreaReinforcement.Create(doc, host, boundary, areaTypeId, DS.Vector.ByCoordinates(1, 0, 0), barType.Id, hookType.Id);
            Console.WriteLine("Area reinforcement " + area.Id + " boundary:");
            foreach (DS.Curve curve in ServiceAreaReinforcement.GetBoundaryCurves(doc, area))
                Console.WriteLine("  " + Format(curve.StartPoint) + " -> " + Format(curve.EndPoint));
            // Called here with 25, and on the next line without a value, where the result is
            // printed as the offset in mm.
            ServiceAreaReinforcement.AdditionalTopCoverOffset(doc, area, 25);
            Console.WriteLine("  additional top cover offset: " + ServiceAreaReinforcement.AdditionalTopCoverOffset(doc, area) + " mm");
            Console.WriteLine("  rebar in system: " + ServiceAreaReinforcement.GetRebarInSystem(doc, area).Count);
        }

        /// <summary>
        /// Builds a line from two points given as coordinates, in millimetres like the lengths this
        /// program prints.
        /// </summary>
        private static DS.Line Line(double x0, double y0, double z0, double x1, double y1, double z1) =>
            DS.Line.ByStartPointEndPoint(DS.Point.ByCoordinates(x0, y0, z0), DS.Point.ByCoordinates(x1, y1, z1));

        /// <summary>
        /// Rounds each coordinate to three decimals, so (0.0001, 2000, 300) prints as (0, 2000,
        /// 300).
        /// </summary>
        private static string Format(DS.Point point) => "(" + Math.Round(point.X, 3) + ", " + Math.Round(point.Y, 3) + ", " + Math.Round(point.Z, 3) + ")";
    }
}
