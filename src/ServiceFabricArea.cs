/*
 * Exposes static wrappers around Revit fabric areas: each method takes loosely typed inputs,
 * resolves them to Revit elements, ids, points or vectors through ConvertingDataFactory, and then
 * calls the Revit API. The methods share no state; every call passes the Document explicitly and
 * resolves the fabric area again from its input. Getters read properties directly and convert the
 * results back to DesignScript geometry or plain values. Creation and every setter make their
 * change inside Transact.Using, because Revit accepts model edits only within a transaction.
 * Lengths cross the boundary through the paired ConvertFromInternalInMM and ConvertToInternalInMM
 * calls.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.RevitWrappers;
using System.Collections.Generic;
using System.Linq;

namespace ServiceReinforcement
{
    class ServiceFabricArea
    {

        /// <summary>
        /// Creates a fabric area from the host, the direction and the two types alone, with no
        /// boundary loops or direction origin, unlike the overload below that takes both.
        /// </summary>
        public static FabricArea Create(Document doc,
            object HostElement,
            object MajorDirection,
            object FabricAreaType,
            object FabricSheetType)
        {


            // All inputs are resolved before the transaction, so only the Revit creation call runs
            // inside it.
            var hostElement = ConvertingDataFactory.TryGetRevitElement<Element>(HostElement, doc).Element;

            var majorDirection = ConvertingDataFactory.TryGetOrSetDbXYZ(MajorDirection).XYZ;

            var fabricAreaTypeId = ConvertingDataFactory.TryGetElementId(FabricAreaType)
               .Id;

            var fabricSheetTypeid = ConvertingDataFactory.TryGetElementId(FabricSheetType)
               .Id;

            // Declared outside the lambda so the element that the lambda assigns can be returned
            // once Transact.Using finishes.
            FabricArea fabricArea = null;
            Transact.Using(doc, () =>
            {
                fabricArea = FabricArea.Create(doc,
                hostElement,
                majorDirection,
                fabricAreaTypeId,
                fabricSheetTypeid
                   );
            });
            return fabricArea;
        }

    /// <summary>
    /// Creates a fabric area bounded by caller-supplied loops, with the sheet layout anchored at
    /// MajorDirectionOrigin along MajorDirection.
    /// </summary>
    public static FabricArea Create(Document doc,
        object HostElement,
        IList<CurveLoopWrapper> curveLoopWrappers,
        object MajorDirection,
        object MajorDirectionOrigin,
        object FabricAreaType,
        object FabricSheetType)
{


var hostElement = ConvertingDataFactory.TryGetRevitElement<Element>(HostElement, doc).Element;

var majorDirection = ConvertingDataFactory.TryGetOrSetDbXYZ(MajorDirection).XYZ;

var majorDirectionOrigin = ConvertingDataFactory.TryGetOrSetDbXYZ(MajorDirectionOrigin).XYZ;

var fabricAreaTypeId = ConvertingDataFactory.TryGetElementId(FabricAreaType)
    .Id;

var fabricSheetTypeid = ConvertingDataFactory.TryGetElementId(FabricSheetType)
    .Id;

// Each wrapper yields one CurveLoop, kept in input order; an empty wrapper list gives an empty
// loop list, which is passed to the API as is.
var curveLoops = new List<CurveLoop>();
foreach (var wrapper in curveLoopWrappers)
    curveLoops.Add(wrapper.GetLoop());

FabricArea fabricArea = null;
Transact.Using(doc, () =>
{
    fabricArea = FabricArea.Create(doc,
    hostElement,
    curveLoops,
    majorDirection,
    majorDirectionOrigin,
    fabricAreaTypeId,
    fabricSheetTypeid
        )
        ;

});


return fabricArea;
}

    /// <summary>
    /// GetBoundaryCurveIds yields ids rather than geometry, so the ids and doc go to
    /// TryGetOrSetDsCurves, which resolves and converts them to DesignScript curves.
    /// </summary>
    public static IList<Autodesk.DesignScript.Geometry.Curve> GetBoundaryCurves(Document doc,
        object FabricArea)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        var dbboundaryCurveIds = fabricArea.GetBoundaryCurveIds();

        var curves = ConvertingDataFactory.TryGetOrSetDsCurves(dbboundaryCurveIds, doc);
        return curves;
    }

    public static IList<FabricSheet> GetFabricSheets(Document doc, object FabricArea)
    {
        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;
        // Each sheet id is resolved in the order the area reports it; an area with no sheets gives
        // an empty list.
        var ids = fabricArea.GetFabricSheetElementIds();
        List<FabricSheet> sheets = new List<FabricSheet>();
        foreach (var id in ids)
        {
           sheets.Add(ConvertingDataFactory.TryGetRevitElement<FabricSheet>(id, doc).Element);
        }
        return sheets;
    }

    /// <summary>
    /// Removes the area's reinforcement system inside a transaction, then turns the returned ids
    /// into elements.
    /// </summary>
    public static IList<Element> RemoveFabricReinforcementSystem(Document doc, object fabricArea)
    {
        var dbfabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(fabricArea, doc).Element;
        IList<ElementId> convertedToIds = null;
        Transact.Using(doc, () =>
        {
             convertedToIds = FabricArea.RemoveFabricReinforcementSystem(doc, dbfabricArea);
        });

        // The lookup happens after the transaction and gives one element per id in the same order,
        // so three returned ids give a three-element list.
        return convertedToIds.ToList().Select(id => ConvertingDataFactory.TryGetRevitElement<Element>(id, doc).Element).ToList();
    }

    public static double CoverOffset(Document doc, object FabricArea)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        // The internal-unit property is read through ConvertFromInternalInMM, which pairs with the
        // setter's ConvertToInternalInMM for the same property.
        return ConvertingDataFactory.ConvertFromInternalInMM(fabricArea.CoverOffset);
    }

    /// <summary>
    /// Sets the property inside a transaction, the caller's when one is open.
    /// </summary>
    public static void CoverOffset(Document doc, object FabricArea, double CoverOffset)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        Transact.Using(doc, () =>
        {
            fabricArea.CoverOffset = ConvertingDataFactory.ConvertToInternalInMM(CoverOffset);
        });
    }

    /// <summary>
    /// Returns the area's Direction as a DesignScript vector; MajorDirectionOrigin below does the
    /// same for the origin point.
    /// </summary>
    public static Autodesk.DesignScript.Geometry.Vector MajorDirection(Document doc, object FabricArea)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        XYZ value = fabricArea.Direction;

        return ConvertingDataFactory.TryGetOrSetDsVector(value).Vector;
    }

    public static Autodesk.DesignScript.Geometry.Point MajorDirectionOrigin(Document doc, object FabricArea)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        XYZ value = fabricArea.DirectionOrigin;

        return ConvertingDataFactory.TryGetOrSetDsPoint(value).Point;
    }

    public static FabricAreaType FabricAreaType(Document doc, object FabricArea)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        return fabricArea.FabricAreaType;
    }

    /// <summary>
    /// The area stores only the type id, so the id is resolved to the FabricSheetType element
    /// before it is returned.
    /// </summary>
    public static FabricSheetType FabricSheetType(Document doc, object FabricArea)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        var fabricTypeId = fabricArea.FabricSheetTypeId;

        var fabricType = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricTypeId, doc).Element;

        return fabricType;
    }

    /// <summary>
    /// Accepts any input that TryGetRevitElement can resolve to a FabricSheetType, and stores only
    /// that element's Id on the area.
    /// </summary>
    public static void FabricSheetType(Document doc, object FabricArea, object FabricSheetType)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        var fabricSheetType = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(FabricSheetType, doc).Element;

        Transact.Using(doc, () =>
        {
            fabricArea.FabricSheetTypeId = fabricSheetType.Id;
        });


    }

    /// <summary>
    /// Lap splice lengths use the same conversion pair as CoverOffset for both reading and writing.
    /// </summary>
    public static double MajorLapSpliceLength(Document doc, object FabricArea)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        return ConvertingDataFactory.ConvertFromInternalInMM(fabricArea.MajorLapSpliceLength);
    }

    public static void MajorLapSpliceLength(Document doc, object FabricArea, double Length)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        Transact.Using(doc, () =>
        {
            fabricArea.MajorLapSpliceLength = ConvertingDataFactory.ConvertToInternalInMM(Length);
        });
    }

    public static FabricSheetAlignment MajorSheetAlignment(Document doc, object FabricArea)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        return fabricArea.MajorSheetAlignment;
    }

    /// <summary>
    /// ServiceFabricSheetAlignment.GetValue turns the alignment input into a value outside the
    /// transaction; only the cast to FabricSheetAlignment and the assignment run inside it.
    /// </summary>
    public static void MajorSheetAlignment(Document doc, object FabricArea, object fabricSheetAlignment)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        var value = ServiceFabricSheetAlignment.GetValue(fabricSheetAlignment);

        Transact.Using(doc, () =>
        {
            fabricArea.MajorSheetAlignment = (FabricSheetAlignment)value;
        });
    }

    public static double MinorLapSpliceLength(Document doc, object FabricArea)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        return ConvertingDataFactory.ConvertFromInternalInMM(fabricArea.MinorLapSpliceLength);
    }

    /// <summary>
    /// Mirrors the major lap splice setter, writing the minor-direction property.
    /// </summary>
    public static void MinorLapSpliceLength(Document doc, object FabricArea, double Length)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        Transact.Using(doc, () =>
        {
            fabricArea.MinorLapSpliceLength = ConvertingDataFactory.ConvertToInternalInMM(Length);
        });
    }

    public static FabricSheetAlignment MinorSheetAlignment(Document doc, object FabricArea)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        return fabricArea.MinorSheetAlignment;
    }

    /// <summary>
    /// Same steps as MajorSheetAlignment, but this writes the minor-direction property.
    /// </summary>
    public static void MinorSheetAlignment(Document doc, object FabricArea, object fabricSheetAlignment)
    {


        var fabricArea = ConvertingDataFactory.TryGetRevitElement<FabricArea>(FabricArea, doc).Element;

        var value = ServiceFabricSheetAlignment.GetValue(fabricSheetAlignment);

        Transact.Using(doc, () =>
        {
            fabricArea.MinorSheetAlignment = (FabricSheetAlignment)value;
        });
    }
}
}
