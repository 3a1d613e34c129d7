using System.Collections.Generic;

namespace BLSystemReinforcement.RevitWrappers
{
    /// <summary>
    /// Several curve collections, for example one per boundary loop, in append order.
    /// </summary>
    public class CurveCollectionCollection
    {
        private readonly List<CurveCollection> collections;

        public CurveCollectionCollection() : this(new List<CurveCollection>()) { }

        public CurveCollectionCollection(List<CurveCollection> collections)
        {
            this.collections = collections;
        }

        public void Append(CurveCollection collection) => collections.Add(collection);

        public IList<CurveCollection> GetCollections() => collections;
    }
}
