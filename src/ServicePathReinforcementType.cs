/*
 * Creates a default path reinforcement type inside Transact.Using and returns its ElementId, which
 * leaves the lambda through a captured local that starts as null.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;
using Document = Autodesk.Revit.DB.Document;

namespace ServiceReinforcement
{
    internal class ServicePathReinforcementType
    {
        public static ElementId CreateDefaultPathReinforcementType(Document doc)
        {
            ElementId pathReinforcementTypeId = null;
            Transact.Using(doc, () =>
            {
                pathReinforcementTypeId = PathReinforcementType.CreateDefaultPathReinforcementType(doc);
            });
            return pathReinforcementTypeId;
        }
    }
}
