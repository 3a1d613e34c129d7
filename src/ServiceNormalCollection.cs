/*
 * Builds a NormalCollection of Revit XYZ vectors, either one at a time from any object that
 * TryGetOrSetDbXYZ accepts or from a list of DesignScript vectors. No document or transaction is
 * involved.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BLSystemReinforcement;
using Autodesk.DesignScript.Geometry;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.RevitWrappers;


namespace ServiceReinforcement
{
    internal class ServiceNormalCollection
    {
        /// <summary>
        /// Create NormalCollection
        /// </summary>
        public static NormalCollection Create() => new NormalCollection();

        /// <summary>
        /// Append Normal
        /// <param name="normalCollection"></param>
        /// <param name="xyz"></param>
        /// </summary>
        public static void Append(NormalCollection normalCollection, object xyz)
        {
            // The object is converted to a Revit XYZ before it is appended to the collection
            // passed in.
            Autodesk.Revit.DB.XYZ dbNormal = ConvertingDataFactory.TryGetOrSetDbXYZ(xyz).XYZ;
            normalCollection.Append(dbNormal);
        }

        /// <summary>
        /// Create NormalCollection From List Of Vectors
        /// <param name="normals"></param>
        /// </summary>
        public static NormalCollection FromListOfNormals(IList<Vector> normals)
        {
            NormalCollection normalCollection = new NormalCollection();
            // Normals are appended in list order. An empty list yields an empty collection, and a
            // null list throws in the foreach.
            foreach (Vector normal in normals)
            {
                Autodesk.Revit.DB.XYZ dbNormal = ConvertingDataFactory.TryGetOrSetDbXYZ(normal).XYZ;
                normalCollection.Append(dbNormal);
            }
            return normalCollection;
        }
    }
}
