using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace BLSystemReinforcement.RevitWrappers
{
    /// <summary>
    /// Holds a Revit CurveLoop so that nodes can build it curve by curve and pass it on.
    /// </summary>
    public class CurveLoopWrapper
    {
        private readonly CurveLoop curveLoop;

        public CurveLoopWrapper() : this(new CurveLoop()) { }

        public CurveLoopWrapper(CurveLoop curveLoop)
        {
            this.curveLoop = curveLoop;
        }

        public void Append(Curve curve) => curveLoop.Append(curve);

        public void Flip() => curveLoop.Flip();

        public double GetExactLength() => curveLoop.GetExactLength();

        public CurveLoop GetLoop() => curveLoop;

        public IList<Curve> ToDbCurves() => curveLoop.ToList();
    }
}
