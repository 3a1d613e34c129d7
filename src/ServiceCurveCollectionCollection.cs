using System.Collections.Generic;
using BLSystemReinforcement;
using Autodesk.Revit.DB;
using BLSystemReinforcement.RevitWrappers;
using BLSystemReinforcement.BLSystem;

namespace ServiceReinforcement
{
    /// <summary>
    /// Holds several curve collections, for example one per boundary loop; the wrappers come from
    /// the shared wrapper library.
    /// </summary>
    internal class ServiceCurveCollectionCollection
    {
        /// <summary>
        /// Create CurveCollectionCollection
        /// </summary>
        public static CurveCollectionCollection Create() => new CurveCollectionCollection();

        /// <summary>
        /// Create CurveCollectionCollection From List Of Collection
        /// <param name="collections"></param>
        /// </summary>
        public static CurveCollectionCollection Create(List<CurveCollection> collections) =>
            new CurveCollectionCollection(collections);

        /// <summary>
        /// Append Collection to collectionCollection
        /// <param name="curveCollectionWrapperCollection"></param>
        /// <param name="collection"></param>
        /// </summary>
        public static void Append(CurveCollectionCollection curveCollectionWrapperCollection, CurveCollection collection)
        {
            // Collections are appended in order and not copied here, so later edits to the passed
            // collection depend on the wrapper.
            curveCollectionWrapperCollection.Append(collection);
        }
    }
}
