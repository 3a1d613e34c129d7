/*
 * Creates a rebar hook type inside Transact.Using, passing angle and multiplier to
 * RebarHookType.Create exactly as received, with no unit conversion step.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;

namespace ServiceReinforcement
{
    class ServiceRebarHookType
    {
        public static RebarHookType Create(Document doc, double angle, double multiplier)
        {
            RebarHookType rebarHookType = null;
            Transact.Using(doc, () =>
            {
                rebarHookType = RebarHookType.Create(doc, angle, multiplier);
            });
            return rebarHookType;
        }
    }
}
