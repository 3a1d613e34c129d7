/*
 * Places a fabric span symbol for one fabric sheet in a given view: the view, the sheet, the
 * position and the symbol type are resolved from loose inputs, then FabricReinSpanSymbol.Create
 * runs inside Transact.Using and its result is returned.
 */
using BLSystemReinforcement.BLGeometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement;

namespace ServiceReinforcement
{
    class ServiceFabricReinSpanSymbol
    {
        public static FabricReinSpanSymbol Create(Document doc,
            object View,
            object FabricSheet,
            Autodesk.DesignScript.Geometry.Point dsPoint,
            object Symbol)
        {

            var viewDb = ConvertingDataFactory.TryGetRevitElement<View>(View, doc).Element;

            var fabricSheetdb = ConvertingDataFactory.TryGetRevitElement<FabricSheet>(FabricSheet, doc).Element;

            var position = ConvertingDataFactory.TryGetOrSetDbXYZ(dsPoint).XYZ;

            var symbolIdOfSymbolTag = ConvertingDataFactory.TryGetElementId(Symbol)
               .Id;

            FabricReinSpanSymbol fabricReinSpanSymbol = null;
            Transact.Using(doc, () =>
            {
                // The sheet is wrapped in a LinkElementId built from its own Id, so it is
                // addressed as an element of doc itself rather than of a linked model.
                fabricReinSpanSymbol = FabricReinSpanSymbol.Create(doc,
                viewDb.Id,
                new LinkElementId(fabricSheetdb.Id),
                position,
                symbolIdOfSymbolTag
                );

            });


            return fabricReinSpanSymbol;


        }
    }
}
