/*
 * Wraps Revit's RebarContainerItem API for callers that pass elements, views and enum values as
 * plain objects. Each method first resolves its arguments against doc through
 * ConvertingDataFactory.TryGetRevitElement and reads .Element. It then either queries Revit
 * directly or changes the model inside T.Using(doc, ...). Lengths cross the boundary in
 * millimetres: getters convert Revit values with ConvertFromInternalInMM, and setters convert
 * inputs with ConvertToInternalInMM. Curves come back as DesignScript geometry through
 * BL_ToProtoType, and an unqualified Curve here means the DesignScript type. No state is kept
 * between calls.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.DesignScript.Geometry;
using Document = Autodesk.Revit.DB.Document;
using Curve = Autodesk.DesignScript.Geometry.Curve;
using BL = BLSystemReinforcement.BLSystem;
using BG = BLSystemReinforcement.BLGeometry;
using T = BLSystemReinforcement.Transact;

namespace ServiceReinforcement
{
    /// <summary>
    /// Not accessible in Revit Nodes, called from app nodes.
    /// </summary>
    internal class ServiceRebarContainerItem
    {
      /// <summary>
      /// This only queries, so no transaction is opened; the item and the view are both looked up
      /// in the same doc.
      /// </summary>
      public static bool CanApplyPresentationMode(Document doc, object RebarContainerItem, object View)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        View dbView = BL.ConvertingDataFactory.TryGetRevitElement<View>(View, doc).Element;
        return dbContainerItem.CanApplyPresentationMode(dbView);
      }
      
      /// <summary>
      /// Checks a hook type without changing the model, so it runs outside T.Using.
      /// </summary>
      public static bool CanUseHookType(Document doc, object RebarContainerItem, object ProposedHookId)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        // The hook is resolved only to an ElementId, not to an element, and that id goes straight
        // to Revit's check.
        ElementId proposedElementId = BL.ConvertingDataFactory.TryGetElementId(ProposedHookId, false).Id;
        return dbContainerItem.CanUseHookType(proposedElementId);
      }
      
      /// <summary>
      /// This changes the view's presentation state inside T.Using, like SetPresentationMode.
      /// </summary>
      public static void ClearPresentationMode(Document doc, object RebarContainerItem, object View)
      {
        // Both lookups run before the transaction, so T.Using wraps only the Revit call that
        // changes the view state.
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        View dbView = BL.ConvertingDataFactory.TryGetRevitElement<View>(View, doc).Element;
        T.Using(doc, () =>
        {
          dbContainerItem.ClearPresentationMode(dbView);
        });
      }
        
      /// <summary>
      /// Converts the item's driving curves to DesignScript curves, one per Revit curve and in the
      /// same order; an empty Revit list gives an empty result.
      /// </summary>
      public static IList<Curve> ComputeDrivingCurve(Document doc, object RebarContainerItem)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        IList<Curve> result = new List<Curve>();
        IList<Autodesk.Revit.DB.Curve> curves = dbContainerItem.ComputeDrivingCurves();

        foreach (Autodesk.Revit.DB.Curve curve in curves)
        {
          result.Add(BG.BLGeometryConversion.BL_ToProtoType(curve, true));
        }
        return result;
      }
      
      /// <summary>
      /// The bool from Revit is boxed into object for the caller, and Index is passed through with
      /// no range check here.
      /// </summary>
      public static object DoesBarExistAtPosition(Document doc, object RebarContainerItem, int Index)
      {
            RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
            return dbContainerItem.DoesBarExistAtPosition(Index);
      }
      
      /// <summary>
      /// Returns Revit's RebarBendData as is; no unit conversion is applied to anything it holds.
      /// </summary>
      public static RebarBendData GetBendData(Document doc, object RebarContainerItem)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        return dbContainerItem.GetBendData();
      }
      
      /// <summary>
      /// Declared to return object, but the runtime value is always a List of DesignScript curves.
      /// </summary>
      public static object GetCenterlineCurves(Document doc, object RebarContainerItem, bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius) 
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        IList<Curve> result = new List<Curve>(); 
        IList<Autodesk.Revit.DB.Curve> curves = dbContainerItem.GetCenterlineCurves(adjustForSelfIntersection, suppressHooks, suppressBendRadius);
        
        // Uses the same one-to-one conversion as ComputeDrivingCurve, so result[i] corresponds to
        // the i-th Revit centreline curve.
        foreach(Autodesk.Revit.DB.Curve curve in curves)
        {
          result.Add(BG.BLGeometryConversion.BL_ToProtoType(curve, true));
        }
        return result;
      }

      /// <summary>
      /// This overload adds a MultiplanarOption; otherwise it converts the curves exactly like the
      /// five-argument version.
      /// </summary>
      public static object GetCenterlineCurves(Document doc, object RebarContainerItem, bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius, object MultiplanarOption)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        IList<Curve> result = new List<Curve>();
        // The option arrives as an enum object, and GetValue gives its int. The cast turns that
        // int back into MultiplanarOption, relying on it matching the enum's underlying value.
        MultiplanarOption multiplanarOption = (MultiplanarOption)ServiceMultiplanarOption.GetValue(MultiplanarOption);
        IList<Autodesk.Revit.DB.Curve> curves = dbContainerItem.GetCenterlineCurves(adjustForSelfIntersection, suppressHooks, suppressBendRadius, multiplanarOption);

        foreach (Autodesk.Revit.DB.Curve curve in curves)
        {
          result.Add(BG.BLGeometryConversion.BL_ToProtoType(curve, true));
        }
        return result;
      }
      
      public static object GetDistributionPath(Document doc, object RebarContainerItem)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        Autodesk.Revit.DB.Line line = dbContainerItem.GetDistributionPath();
        // The converted geometry is cast to a DesignScript Line; the explicit cast throws
        // InvalidCastException if the conversion yields another type.
        return (Autodesk.DesignScript.Geometry.Line) BG.BLGeometryConversion.BL_ToProtoType(line, true);
      }
      
      /// <summary>
      /// BarEnd goes straight to Revit, and the Revit orientation value is returned boxed rather
      /// than mapped through an enum service.
      /// </summary>
      public static object GetHookOrientation(Document doc, object RebarContainerItem, int BarEnd)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        return dbContainerItem.GetHookOrientation(BarEnd);
      }
      
      /// <summary>
      /// Returns the Revit ElementId of the hook type at BarEnd, boxed as object and not resolved
      /// to an element.
      /// </summary>
      public static object GetHookTypeId(Document doc, object RebarContainerItem, int BarEnd)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        return dbContainerItem.GetHookTypeId(BarEnd);
      }
      
      /// <summary>
      /// Read-only counterpart of SetPresentationMode that returns the Revit enum boxed as object.
      /// </summary>
      public static object GetPresentationMode(Document doc, object RebarContainerItem, object View)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        View dbView = BL.ConvertingDataFactory.TryGetRevitElement<View>(View, doc).Element;
        return dbContainerItem.GetPresentationMode(dbView); 
      }
      
      public static void SetPresentationMode(Document doc, object RebarContainerItem, object View, object RebarPresentationMode)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        View dbView = BL.ConvertingDataFactory.TryGetRevitElement<View>(View, doc).Element;
        // The enum conversion happens before the transaction, so only the Revit setter runs inside
        // T.Using.
        RebarPresentationMode rebarPresentationMode = (RebarPresentationMode) ServiceRebarPresentationMode.GetValue(RebarPresentationMode);

        T.Using(doc, () =>
        {
          dbContainerItem.SetPresentationMode(dbView, rebarPresentationMode);
        });
      }

      /// <summary>
      /// Hidden status is asked for a given view, so the result depends on both View and BarIndex.
      /// </summary>
      public static object IsBarHidden(Document doc, object RebarContainerItem, object View, int BarIndex)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        View dbView = BL.ConvertingDataFactory.TryGetRevitElement<View>(View, doc).Element;
        return dbContainerItem.IsBarHidden(dbView, BarIndex);
      }
      
      /// <summary>
      /// Writes the hidden flag for one bar in one view; IsBarHidden with the same view and index
      /// reads it back.
      /// </summary>
      public static void SetBarHiddenStatus(Document doc, object RebarContainerItem, object View, int barIndex, bool hide)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        View dbView = BL.ConvertingDataFactory.TryGetRevitElement<View>(View, doc).Element;

        T.Using(doc, () =>
        {
          dbContainerItem.SetBarHiddenStatus(dbView, barIndex, hide);
        });
      }
      
      /// <summary>
      /// Only arrayLengthMM is converted to internal units; numberOfBarPositions and the three
      /// flags pass straight through to Revit.
      /// </summary>
      public static void SetLayoutAsFixedNumber(Document doc, object RebarContainerItem, int numberOfBarPositions, double arrayLengthMM, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
      {
        RebarContainerItem dbRebarContainerItem  = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        double arrayLength = BL.ConvertingDataFactory.ConvertToInternalInMM(arrayLengthMM);

        T.Using(doc, () =>
        {
          dbRebarContainerItem.SetLayoutAsFixedNumber(numberOfBarPositions, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);
        });
      }
      
      /// <summary>
      /// Both spacingMM and arrayLengthMM are converted before the transaction, and the three
      /// booleans are passed unchanged.
      /// </summary>
      public static void SetLayoutAsMaximumSpacing(Document doc, object RebarContainerItem, double spacingMM, double arrayLengthMM, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
      {
        RebarContainerItem dbRebarContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        double spacing = BL.ConvertingDataFactory.ConvertToInternalInMM(spacingMM);
        double arrayLength = BL.ConvertingDataFactory.ConvertToInternalInMM(arrayLengthMM);

        T.Using(doc, () =>
        {
          dbRebarContainerItem.SetLayoutAsMaximumSpacing(spacing, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);
        });
      }
      
      /// <summary>
      /// Takes the same millimetre inputs as SetLayoutAsMaximumSpacing; the order of the two
      /// conversions has no effect on the result.
      /// </summary>
      public static void SetLayoutAsMinimumClearSpacing(Document doc, object RebarContainerItem, double spacingMM, double arrayLengthMM, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
      {
        RebarContainerItem dbRebarContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        double arrayLength = BL.ConvertingDataFactory.ConvertToInternalInMM(arrayLengthMM);
        double spacing = BL.ConvertingDataFactory.ConvertToInternalInMM(spacingMM);

        T.Using(doc, () =>
        {
          dbRebarContainerItem.SetLayoutAsMinimumClearSpacing(spacing, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);
        });
      }
      
      /// <summary>
      /// Only the spacing is a length and gets converted; the count stays an int.
      /// </summary>
      public static void SetLayoutAsNumberWithSpacing(Document doc, object RebarContainerItem, int numberOfBarPositions, double spacingMM, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
      {
        RebarContainerItem dbRebarContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        double spacing = BL.ConvertingDataFactory.ConvertToInternalInMM(spacingMM);

        T.Using(doc, () =>
        {
          dbRebarContainerItem.SetLayoutAsNumberWithSpacing(numberOfBarPositions, spacing, barsOnNormalSide, includeFirstBar, includeLastBar);
        });
      }
      
      /// <summary>
      /// Takes no sizes, so nothing is converted before the transaction.
      /// </summary>
      public static void SetLayoutAsSingle(Document doc, object RebarContainerItem)
      {
        RebarContainerItem dbRebarContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;

        T.Using(doc, () =>
            {
              dbRebarContainerItem.SetLayoutAsSingle();
            });
      }
      
      /// <summary>
      /// Converts Revit's internal MaxSpacing to millimetres, so GetMaxSpacing and SetMaxSpacing
      /// round-trip in the same unit.
      /// </summary>
      public static double GetMaxSpacing(Document doc, object RebarContainerItem)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        return BL.ConvertingDataFactory.ConvertFromInternalInMM(dbContainerItem.MaxSpacing);
      }
      public static void SetMaxSpacing(Document doc, object RebarContainerItem, double spacingMM)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        T.Using(doc, () =>
        {
          // Unlike in the layout setters, the conversion runs inside the lambda, so it executes
          // within the transaction; the stored value is the same.
          dbContainerItem.MaxSpacing = BL.ConvertingDataFactory.ConvertToInternalInMM(spacingMM);
        });
      }

      /// <summary>
      /// The depth is converted from internal units to millimetres, like MaxSpacing.
      /// </summary>
      public static double GetMultiplanarDepth(Document doc, object RebarContainerItem)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        return BL.ConvertingDataFactory.ConvertFromInternalInMM(dbContainerItem.MultiplanarDepth);
      }
      /// <summary>
      /// multiplanarDepth is taken in millimetres even though the name lacks MM, matching what
      /// GetMultiplanarDepth returns.
      /// </summary>
      public static void SetMultiplanarDepth(Document doc, object RebarContainerItem, double multiplanarDepth)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        T.Using(doc, () =>
        {
          dbContainerItem.MultiplanarDepth = BL.ConvertingDataFactory.ConvertToInternalInMM(multiplanarDepth);
        });
      }

      public static double GetPitch(Document doc, object RebarContainerItem)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        return BL.ConvertingDataFactory.ConvertFromInternalInMM(dbContainerItem.Pitch);
      }
      /// <summary>
      /// pitch is in millimetres, the same unit that GetPitch returns.
      /// </summary>
      public static void SetPitch(Document doc, object RebarContainerItem, double pitch)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        T.Using(doc, () =>
        {
          dbContainerItem.Pitch = BL.ConvertingDataFactory.ConvertToInternalInMM(pitch);
        });
      }
      
      /// <summary>
      /// Turns are a count, so unlike the other property getters no unit conversion is applied.
      /// </summary>
      public static int GetTopFinishingTurns(Document doc, object RebarContainerItem)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        return dbContainerItem.TopFinishingTurns;
      }
      /// <summary>
      /// The int goes to Revit unchanged inside the transaction, and no range is checked here.
      /// </summary>
      public static void SetTopFinishingTurns(Document doc, object RebarContainerItem, int topFinishingTurns)
      {
        RebarContainerItem dbContainerItem = BL.ConvertingDataFactory.TryGetRevitElement<RebarContainerItem>(RebarContainerItem, doc).Element;
        T.Using(doc, () =>
        {
          dbContainerItem.TopFinishingTurns = topFinishingTurns;
        });
      }
    }
}
