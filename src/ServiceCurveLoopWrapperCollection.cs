using System.Collections.Generic;
using BLSystemReinforcement;
using BLSystemReinforcement.RevitWrappers;

namespace ServiceReinforcement
{
    /// <summary>
    /// Groups curve loop wrappers so several loops can be passed together as one argument.
    /// </summary>
    internal class ServiceCurveLoopWrapperCollection
    {
        /// <summary>
        /// Create CurveLoopWrapperCollection
        /// </summary>
        public static CurveLoopWrapperCollection Create() => new CurveLoopWrapperCollection();

        /// <summary>
        /// Create CurveLoopWrapperCollection From List Of CurveLoops
        /// <param name="curveLoops"></param>
        /// </summary>
        public static CurveLoopWrapperCollection Create(List<CurveLoopWrapper> curveLoops) =>
            new CurveLoopWrapperCollection(curveLoops);

        /// <summary>
        /// Append CurveLoopWrapper to curveLoopWrapperCollection
        /// <param name="curveLoopWrapperCollection"></param>
        /// <param name="loop"></param>
        /// </summary>
        public static void Append(CurveLoopWrapperCollection curveLoopWrapperCollection, CurveLoopWrapper loop)
        {
            // Loops are kept in append order and are not checked for closure or overlap.
            curveLoopWrapperCollection.Append(loop);
        }
    }
}
