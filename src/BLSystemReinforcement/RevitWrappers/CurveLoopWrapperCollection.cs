using System.Collections.Generic;

namespace BLSystemReinforcement.RevitWrappers
{
    /// <summary>
    /// Several curve loops passed together as one argument, in append order.
    /// </summary>
    public class CurveLoopWrapperCollection
    {
        private readonly List<CurveLoopWrapper> loops;

        public CurveLoopWrapperCollection() : this(new List<CurveLoopWrapper>()) { }

        public CurveLoopWrapperCollection(List<CurveLoopWrapper> loops)
        {
            this.loops = loops;
        }

        public void Append(CurveLoopWrapper loop) => loops.Add(loop);

        public IList<CurveLoopWrapper> GetLoopsWrappers() => loops;
    }
}
