/*
 * Wraps RebarCurvesData operations for loosely typed input. Arguments pass through the Maybe
 * helpers: each one is converted first, then the action or call defined for it runs when Iterate
 * is invoked.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement.BLGeometry;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.BLSystem.Iterator;

namespace ServiceReinforcement
{
    // ReSharper disable once InconsistentNaming
    internal class ServiceRebarCurvesData
    {
        public static object AddBarGeometry(Document doc, RebarCurvesData RebarCurvesData, IList<Autodesk.Revit.DB.Curve> Curves)
        {
            // Returns the string form of whatever AddBarGeometry yields, not the object itself.
            return RebarCurvesData.AddBarGeometry(Curves).ToString();
        }

        public static void ClearAllAddedBarGeometry(Document doc, object rebarCurvesData)
        {
            // Each rebarCurvesData argument is mapped to its Revit element before the clearing
            // action is attached.
            var maybe = Maybe
                .MaybeOneListNoReturn(rebarCurvesData)
                .ApplyActionsOnArgument((object data) => data.TryGetRevitElement<RebarCurvesData>(doc).Element
                );

            maybe
                .DefineAction(rcd => { 
                    rcd.ClearAllAddedBarGeometry();
                })
                .Iterate();
        }

        public object GetAddedBarGeometry(Document doc, object rebarCurvesData, object index)
        {
            var maybe = Maybe
                .MaybeTwoList<object, object, object>(rebarCurvesData, index)
                .AlterArgument0((object data) => data.TryGetRevitElement<RebarCurvesData>(doc).Element
                )
                .AlterArgument1((object data) => System.Convert.ToInt32(data)
                );

            return maybe
                .CallOnItem((RebarCurvesData dbRebarCurvesData, int _index) =>
                {
                    // The added geometry is materialized into a list, then converted with
                    // BL_ToProtoType for the return value.
                    var curves = dbRebarCurvesData.GetAddedBarGeometry(_index).ToList();
                    return curves.BL_ToProtoType(true);
                })
                .Iterate();
        }
    }
}
