/*
 * Creates a default fabric area type inside Transact.Using and returns its ElementId, which leaves
 * the lambda through a captured local that starts as null.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;
using Document = Autodesk.Revit.DB.Document;

namespace ServiceReinforcement
{
    internal class ServiceFabricAreaType
    {
        public static ElementId CreateDefaultFabricAreaType(Document doc)
        {
            ElementId fabricAreaTypeId = null;
            Transact.Using(doc, () =>
            {
                fabricAreaTypeId = FabricAreaType.CreateDefaultFabricAreaType(doc);
            });
            return fabricAreaTypeId;
        }
    }
}
