using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace BLSystemReinforcement.RevitWrappers
{
    /// <summary>
    /// Revit curves in append order, with no check that they connect.
    /// </summary>
    public class CurveCollection
    {
        private readonly List<Curve> curves = new List<Curve>();

        public CurveCollection() { }

        public CurveCollection(Curve curve)
        {
            curves.Add(curve);
        }

        public void Append(Curve curve) => curves.Add(curve);

        public IList<Curve> GetCurves() => curves;
    }
}
