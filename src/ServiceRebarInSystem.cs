/*
 * Exposes Revit RebarInSystem members to callers that pass loosely typed objects. Each method
 * resolves the bar set, and any view, through ConvertingDataFactory.TryGetRevitElement against one
 * document before touching Revit. Bend data, hook type id, bar existence and schedule mark are
 * returned as Revit gives them, while centreline curves and the distribution path are converted to
 * Dynamo geometry. Calls that change per-view presentation or the schedule mark run inside a
 * lambda given to Transact.Using with the same document, and the reads make no such call.
 * Presentation mode arrives as an object and is mapped through
 * ServiceRebarPresentationMode.GetValue.
 */
using Autodesk.DesignScript.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLGeometry;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.RevitWrappers;
using System;
using System.Collections.Generic;

namespace ServiceReinforcement
{
    /// <summary>
    /// Stateless static methods; each call resolves its inputs afresh, so nothing is held between
    /// calls.
    /// </summary>
    class ServiceRebarInSystem
    {

        #region Methods

        /// <summary>
        /// Both the bar and the view are resolved from the same document. Clearing the mode runs
        /// in a transaction.
        /// </summary>
        public static void ClearPresentationMode(Autodesk.Revit.DB.Document doc, object rebarInSystem, object View)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem> RebarInSystem = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(rebarInSystem, doc);
            Autodesk.Revit.DB.Structure.RebarInSystem rebarInSystemDb = RebarInSystem.Element;

            //Element 1
            oRevitElement<Autodesk.Revit.DB.View> view = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.View>(View, doc);
            // The view is resolved before the transaction opens, so only the Revit call runs
            // inside the lambda.
            Autodesk.Revit.DB.View ViewDb = view.Element;

            //Function
            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                rebarInSystemDb.ClearPresentationMode(ViewDb);
            });

        }

        /// <summary>
        /// The index is passed to Revit unchanged; this wrapper does no range check of its own.
        /// </summary>
        public static bool DoesBarExistAtPosition(Autodesk.Revit.DB.Document doc, object rebarInSystem, int index)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem> RebarInSystem = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(rebarInSystem, doc);
            Autodesk.Revit.DB.Structure.RebarInSystem rebarInSystemDb = RebarInSystem.Element;

            //Function
            bool DoesBarExist = rebarInSystemDb.DoesBarExistAtPosition(index);

            //Result
            return DoesBarExist;
        }

        /// <summary>
        /// Returns Revit's RebarBendData object directly, with no unit conversion applied.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarBendData GetBendData(Autodesk.Revit.DB.Document doc, object rebarInSystem)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem> RebarInSystem = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(rebarInSystem, doc);
            Autodesk.Revit.DB.Structure.RebarInSystem rebarInSystemDb = RebarInSystem.Element;

            //Variable
            Autodesk.Revit.DB.Structure.RebarBendData rebarBendData = rebarInSystemDb.GetBendData();

            //Result
            return rebarBendData;
        }

        /// <summary>
        /// The three flags are passed to Revit in the same order they arrive. The resulting Revit
        /// curves are converted one by one into Dynamo curves.
        /// </summary>
        public static IList<Autodesk.DesignScript.Geometry.Curve> GetCenterlineCurves(Autodesk.Revit.DB.Document doc, object rebarInSystem, bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem> RebarInSystem = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(rebarInSystem, doc);
            Autodesk.Revit.DB.Structure.RebarInSystem rebarInSystemDb = RebarInSystem.Element;

            //Function
            IList<Autodesk.Revit.DB.Curve> centerlineCurves = rebarInSystemDb.GetCenterlineCurves(adjustForSelfIntersection, suppressHooks, suppressBendRadius);

            //Return to Dynamo
            IList<Autodesk.DesignScript.Geometry.Curve> Results = ConvertingDataFactory.ConvertToDsCurves(centerlineCurves);

            //Result
            return Results;
        }

        /// <summary>
        /// Reads the distribution path as a Revit Line and converts it to Dynamo geometry.
        /// </summary>
        public static Autodesk.DesignScript.Geometry.Line GetDistributionPath(Autodesk.Revit.DB.Document doc, object rebarInSystem)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem> RebarInSystem = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(rebarInSystem, doc);
            Autodesk.Revit.DB.Structure.RebarInSystem rebarInSystemDb = RebarInSystem.Element;

            //Variable
            Autodesk.Revit.DB.Line distributionPath = rebarInSystemDb.GetDistributionPath();


            // BL_ToProtoType returns a general result that is cast to a Dynamo Line. If the
            // conversion yields any other type, the cast throws InvalidCastException.
            var Results = (Autodesk.DesignScript.Geometry.Line)distributionPath.BL_ToProtoType(nestIfNeeded: true);

            //Return
            return Results;
        }

        /// <summary>
        /// The end number is passed to Revit unchanged, and the returned id is given back without
        /// being resolved to an element.
        /// </summary>
        public static Autodesk.Revit.DB.ElementId GetHookTypeId(Autodesk.Revit.DB.Document doc, object rebarInSystem, int end)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem> RebarInSystem = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(rebarInSystem, doc);
            Autodesk.Revit.DB.Structure.RebarInSystem rebarInSystemDb = RebarInSystem.Element;

            //Variable
            Autodesk.Revit.DB.ElementId rebarHookType = rebarInSystemDb.GetHookTypeId(end);

            //Result
            return rebarHookType;
        }

        /// <summary>
        /// Hides or shows one bar by index in one view, in a transaction like the presentation
        /// setters below.
        /// </summary>
        public static void SetBarHiddenStatus(Autodesk.Revit.DB.Document doc, object rebarInSystem, object View, int barIndex, bool hide)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem> RebarInSystem = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(rebarInSystem, doc);
            Autodesk.Revit.DB.Structure.RebarInSystem rebarInSystemDb = RebarInSystem.Element;

            //Element
            oRevitElement<Autodesk.Revit.DB.View> view = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.View>(View, doc);
            Autodesk.Revit.DB.View ViewDb = view.Element;

            //Function
            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                // Bar index and hide flag go to Revit as given; the change is made for the
                // resolved view only.
                rebarInSystemDb.SetBarHiddenStatus(ViewDb, barIndex, hide);
            });

        }

        /// <summary>
        /// Sets how the bars are shown in one view. The view is resolved as any View, and the mode
        /// object is converted to an int before the transaction opens.
        /// </summary>
        public static void SetPresentationMode(Autodesk.Revit.DB.Document doc, object rebarInSystem, object View, object PresentationMode)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem> RebarInSystem = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(rebarInSystem, doc);
            Autodesk.Revit.DB.Structure.RebarInSystem rebarInSystemDb = RebarInSystem.Element;

            //Get Element
            oRevitElement<Autodesk.Revit.DB.View> view = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.View>(View, doc);
            Autodesk.Revit.DB.View ViewDb = view.Element;

            //Convert PresentationMode: int
            int intPresentationMode = ServiceRebarPresentationMode.GetValue(PresentationMode);

            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                // The int is cast to RebarPresentationMode inside the lambda; a C# enum cast
                // accepts any int, so an unnamed value reaches Revit as is.
                rebarInSystemDb.SetPresentationMode(ViewDb, (RebarPresentationMode)intPresentationMode);

            });

        }

        /// <summary>
        /// Unlike the other view setters, this resolves its view argument as View3D, because the
        /// Revit call takes a 3D view.
        /// </summary>
        public static void SetSolidInView(Autodesk.Revit.DB.Document doc, object rebarInSystem, object View3d, bool solid)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem> RebarInSystem = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(rebarInSystem, doc);
            Autodesk.Revit.DB.Structure.RebarInSystem rebarInSystemDb = RebarInSystem.Element;

            //Get Element
            oRevitElement<Autodesk.Revit.DB.View3D> view = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.View3D>(View3d, doc);
            Autodesk.Revit.DB.View3D ViewDb = view.Element;

            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                rebarInSystemDb.SetSolidInView(ViewDb, solid);

            });


        }

        /// <summary>
        /// Resolves any View and sets the unobscured flag for it inside Transact.Using, following
        /// the same pattern as SetSolidInView.
        /// </summary>
        public static void SetUnobscuredInView(Autodesk.Revit.DB.Document doc, object rebarInSystem, object View, bool unobscured)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem> RebarInSystem = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(rebarInSystem, doc);
            Autodesk.Revit.DB.Structure.RebarInSystem rebarInSystemDb = RebarInSystem.Element;

            //Get Element
            oRevitElement<Autodesk.Revit.DB.View> view = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.View>(View, doc);
            Autodesk.Revit.DB.View ViewDb = view.Element;

            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                rebarInSystemDb.SetUnobscuredInView(ViewDb, unobscured);

            });
        }

        /// <summary>
        /// Reads ScheduleMark directly, with no transaction and no conversion.
        /// </summary>
        public static string GetScheduleMark(Autodesk.Revit.DB.Document doc, object rebarInSystem)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem> RebarInSystem = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(rebarInSystem, doc);
            Autodesk.Revit.DB.Structure.RebarInSystem rebarInSystemDb = RebarInSystem.Element;

            //Result
            return rebarInSystemDb.ScheduleMark;
        }

        /// <summary>
        /// Assigns the given string to ScheduleMark inside Transact.Using, passed through exactly
        /// as the caller supplied it.
        /// </summary>
        public static void SetScheduleMark(Autodesk.Revit.DB.Document doc, object rebarInSystem, string scheduleMark)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem> RebarInSystem = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarInSystem>(rebarInSystem, doc);
            Autodesk.Revit.DB.Structure.RebarInSystem rebarInSystemDb = RebarInSystem.Element;

            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                rebarInSystemDb.ScheduleMark = scheduleMark;
            });

        }


        #endregion
    }
}
