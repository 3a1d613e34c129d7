/*
 * Creates rebar cover types and reads their cover distance. The distance is passed in and returned
 * without any unit conversion, so both stay in Revit internal length units.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;

namespace ServiceReinforcement
{
    // ReSharper disable once InconsistentNaming
    internal class ServiceRebarCoverType
    {
        public static object Create(Document doc, string Name, double coverDistance)
        {
            RebarCoverType rebarCoverType = null;

            // The new cover type is created inside a transaction and handed out through the
            // captured local.
            Transact.Using(doc,
                () => { rebarCoverType = RebarCoverType.Create(doc, Name, coverDistance); });

            return rebarCoverType;
        }

        public static object GetCoverDistance(Document doc, object RebarCoverType)
        {
            var rebarCoverType = RebarCoverType.TryGetRevitElement<RebarCoverType>(doc).Element;

            return rebarCoverType.CoverDistance;
        }
    }
}
