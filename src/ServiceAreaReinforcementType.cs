/*
 * Creates a new default area reinforcement type inside a transaction and returns its id. The area
 * reinforcement overload that takes no type id calls this method to obtain one.
 */
using System;
using BLSystemReinforcement;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB;

namespace ServiceReinforcement
{
    internal class ServiceAreaReinforcementType
    {
        /// <summary>
        /// Create default Area Reinforcement Type
        /// <param name="doc"></param>
        /// </summary>
        public static ElementId CreateDefaultAreaReinforcementType(Document doc)
        {
            ElementId areaReinforcementTypeId = null;
            Transact.Using(doc, () =>
            {
                areaReinforcementTypeId = AreaReinforcementType.CreateDefaultAreaReinforcementType(doc);
            });
            return areaReinforcementTypeId;
        }
    }
}
