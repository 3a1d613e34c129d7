using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;
using Document = Autodesk.Revit.DB.Document;

namespace ServiceReinforcement
{
    /// <summary>
    /// Wraps path reinforcement type creation so the new default type is made inside a transaction.
    /// </summary>
    internal class ServicePathReinforcementType
    {
        public static ElementId CreateDefaultPathReinforcementType(Document doc)
        {
            // Holds the new type id set inside the delegate; null is returned if the delegate
            // never runs.
            ElementId ptype = null;
            Transact.Using(doc, () =>
            {
                ptype = PathReinforcementType.CreateDefaultPathReinforcementType(doc);
            });
            return ptype;
        }
    }
}
