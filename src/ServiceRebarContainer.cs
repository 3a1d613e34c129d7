/*
 * Wraps the Revit rebar container API so that callers can pass loosely typed arguments such as
 * wrappers, ids or raw values instead of Revit database objects. Each method first resolves its
 * arguments through BLSystem.ConvertingDataFactory and the ServiceRebarStyle or
 * ServiceRebarHookOrientation helpers, outside any transaction. Every method that changes the
 * document then makes its Revit call inside a Transact.Using(doc, ...) block. A result produced
 * there is written to a local variable captured by the lambda and returned after the block ends.
 * The pure reads (item lists, item by index, item count, schedule mark) call Revit directly with
 * no Transact.Using block.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.RevitWrappers;
using BLSystem = BLSystemReinforcement.BLSystem;

namespace ServiceReinforcement
{
    /// <summary>
    /// Stateless set of static operations: no field is shared between calls, and each method
    /// resolves its own container from the document it is given.
    /// </summary>
    internal class ServiceRebarContainer
    {
        #region Rebar Container 
        /// <summary>
        /// Appends one item whose geometry is the single curve loop from CurveLoopWrapper, letting
        /// Revit match or build a shape from the two boolean flags. Returns the new item, or null
        /// if the lambda never assigned it.
        /// </summary>
        public static RebarContainerItem AppendItemFromCurves(
            Document doc, 
            Object RebarContainer, 
            object RebarStyle, 
            object RebarBarType, 
            object StartRebarHookType, 
            object EndRebarHookType, 
            object XYZnormal, 
            CurveLoopWrapper CurveLoopWrapper, 
            object start_RebarHookOrientation,
            object end_RebarHookOrientation,
            bool useExistingShapeIfPossible,
            bool createNewShape)
        {
            // The container, bar type and hook types are looked up in doc through the factory and
            // unwrapped with .Element, so a failed lookup surfaces here, before any transaction
            // starts.
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element; 
            var rebarStyle = (Autodesk.Revit.DB.Structure.RebarStyle)ServiceRebarStyle.GetValue(RebarStyle); 
            var dbRebarBarType = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBarType>(RebarBarType, doc).Element;
            // A null hook argument skips conversion and passes null to Revit for that end. Only a
            // non-null value goes through TryGetRevitElement.
            var dbStartRebarHookType = (StartRebarHookType==null)?null:BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(StartRebarHookType, doc).Element;
            var dbEndRebarHookType = (EndRebarHookType == null) ? null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(EndRebarHookType, doc).Element;
            var dbXYZNormal = BLSystem.ConvertingDataFactory.TryGetOrSetDbXYZ(XYZnormal).XYZ; 
            // The loop's curves are copied into a List because the Revit call takes an
            // IList<Curve>. The order of the loop is kept.
            IList<Curve> dbCurves = new List<Curve>();
            foreach (Curve curve in CurveLoopWrapper.GetLoop())
            { dbCurves.Add(curve); }
            var startOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(start_RebarHookOrientation);
            var endOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(end_RebarHookOrientation);
            // Declared outside the lambda so the value assigned inside Transact.Using can be
            // returned once the block completes.
            RebarContainerItem item = null;

            // Only the Revit append call is inside the block, so all argument resolution above
            // stays outside Transact.Using.
            Transact.Using (doc, () =>
            {
                item = dbRebarContainer.AppendItemFromCurves(rebarStyle, dbRebarBarType, dbStartRebarHookType, dbEndRebarHookType, dbXYZNormal, dbCurves, startOrientation, endOrientation, useExistingShapeIfPossible, createNewShape);
            });
            return item;
        } 

        /// <summary>
        /// Same as AppendItemFromCurves, but the shape is given explicitly rather than chosen by
        /// Revit. The single loop becomes exactly one item, and that item is returned.
        /// </summary>
        public static RebarContainerItem AppendItemFromCurvesAndShape(
            Document doc,
            Object RebarContainer,
            object RebarShape,
            Object RebarBarType,
            Object StartRebarHookType,
            Object EndRebarHookType,
            Object XYZnormal,
            CurveLoopWrapper curveLoopWrapper, 
            object start_RebarHookOrientation,
            object end_RebarHookOrientation)
        { 
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            var dbRebarShape = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarShape>(RebarShape, doc).Element;
            var dbRebarBarType = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBarType>(RebarBarType, doc).Element;
            var dbStartRebarHookType =  (StartRebarHookType == null) ? null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(StartRebarHookType, doc).Element;
            var dbEndRebarHookType = (EndRebarHookType == null)?null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(EndRebarHookType, doc).Element;
            var dbXYZNormal = BLSystem.ConvertingDataFactory.TryGetOrSetDbXYZ(XYZnormal).XYZ;
            IList<Curve> dbCurves = new List<Curve>();
            foreach (Curve curve in curveLoopWrapper.GetLoop())
            { dbCurves.Add(curve); }
            var startOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(start_RebarHookOrientation);
            var endOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(end_RebarHookOrientation);
            RebarContainerItem item = null;


            Transact.Using(doc, () =>
            {
                item = dbRebarContainer.AppendItemFromCurvesAndShape(dbRebarShape, dbRebarBarType, dbStartRebarHookType, dbEndRebarHookType, dbXYZNormal, dbCurves, startOrientation, endOrientation);
            });
            return item;
        }
        /// <summary>
        /// Batch form: every loop in the collection becomes its own item, and all items share one
        /// normal, one shape, one bar type and the same hooks. Returns the container rather than
        /// the items, because the individual results are discarded.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarContainer AppendItemFromCurvesAndShape(
            Document doc,
            Object RebarContainer,
            object RebarShape,
            Object RebarBarType,
            Object StartRebarHookType,
            Object EndRebarHookType,
            Object XYZnormal,
            CurveLoopWrapperCollection curveLoopWrapperCollection,
            object start_RebarHookOrientation,
            object end_RebarHookOrientation)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            var dbRebarShape = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarShape>(RebarShape, doc).Element;
            var dbRebarBarType = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBarType>(RebarBarType, doc).Element;
            var dbStartRebarHookType = (StartRebarHookType == null) ? null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(StartRebarHookType, doc).Element;
            var dbEndRebarHookType = (EndRebarHookType == null) ? null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(EndRebarHookType, doc).Element;
            var dbXYZNormal = BLSystem.ConvertingDataFactory.TryGetOrSetDbXYZ(XYZnormal).XYZ;
            var startOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(start_RebarHookOrientation);
            var endOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(end_RebarHookOrientation);

            Transact.Using (doc, () =>
            {
                // All appends run inside one Transact.Using call. For example, a collection of 3
                // loops produces 3 items from a single block. Each loop is converted with
                // ToDbCurves instead of copying GetLoop by hand.
                foreach (CurveLoopWrapper curveLoopWrapper in curveLoopWrapperCollection.GetLoopsWrappers())
                { dbRebarContainer.AppendItemFromCurvesAndShape(dbRebarShape, dbRebarBarType, dbStartRebarHookType, dbEndRebarHookType, dbXYZNormal, curveLoopWrapper.ToDbCurves(), startOrientation, endOrientation); }
            });

            return dbRebarContainer;
        }
        /// <summary>
        /// Like the loop-collection overload, but each loop gets its own normal. Loops and normals
        /// are paired by position, so the normal collection needs at least as many entries as there
        /// are loops.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarContainer AppendItemFromCurvesAndShape(
            Document doc,
            Object RebarContainer,
            object RebarShape,
            Object RebarBarType,
            Object StartRebarHookType,
            Object EndRebarHookType,
            NormalCollection NormalCollection,
            CurveLoopWrapperCollection curveLoopWrapperCollection,
            object start_RebarHookOrientation,
            object end_RebarHookOrientation)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            var dbRebarShape = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarShape>(RebarShape, doc).Element;
            var dbRebarBarType = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBarType>(RebarBarType, doc).Element;
            var dbStartRebarHookType = (StartRebarHookType == null) ? null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(StartRebarHookType, doc).Element;
            var dbEndRebarHookType = (EndRebarHookType == null) ? null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(EndRebarHookType, doc).Element;
            var startOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(start_RebarHookOrientation);
            var endOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(end_RebarHookOrientation);

            Transact.Using (doc, () =>
            {
                // Both collections are read inside the block, immediately before the pairing loop.
                var LoopWrappers = curveLoopWrapperCollection.GetLoopsWrappers();
                var normals = NormalCollection.GetNormals();

                // The count comes only from the loops. With 3 loops and 4 normals, normals[0..2]
                // are used and the fourth is ignored. With 3 loops and 2 normals, indexing
                // normals[2] fails while the block is running.
                for (int i = 0; i < LoopWrappers.Count; i++)
                {
                    var curveLoopWrapper = LoopWrappers[i];
                    var normal = normals[i];
                    // The normal is passed as it comes from GetNormals, without the
                    // TryGetOrSetDbXYZ conversion the other overloads apply.
                    dbRebarContainer.AppendItemFromCurvesAndShape(dbRebarShape, dbRebarBarType, dbStartRebarHookType, dbEndRebarHookType, normal, curveLoopWrapper.ToDbCurves(), startOrientation, endOrientation);
                }
            });
            return dbRebarContainer;
        }
        /// <summary>
        /// Each single curve of each inner collection becomes a separate item. For example, two
        /// collections of 2 and 3 curves give 5 items, all with the same normal, shape and hooks.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarContainer AppendItemFromCurvesAndShape(
            Document doc,
            Object RebarContainer,
            object RebarShape,
            Object RebarBarType,
            Object StartRebarHookType,
            Object EndRebarHookType,
            Object XYZnormal,
            CurveCollectionCollection curveCollectionCollection,
            object start_RebarHookOrientation,
            object end_RebarHookOrientation)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            var dbRebarShape = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarShape>(RebarShape, doc).Element;
            var dbXYZNormal = BLSystem.ConvertingDataFactory.TryGetOrSetDbXYZ(XYZnormal).XYZ;
            var dbRebarBarType = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBarType>(RebarBarType, doc).Element;
            var dbStartRebarHookType = (StartRebarHookType == null) ? null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(StartRebarHookType, doc).Element;
            var dbEndRebarHookType = (EndRebarHookType == null) ? null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(EndRebarHookType, doc).Element;
            var startOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(start_RebarHookOrientation);
            var endOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(end_RebarHookOrientation);


            Transact.Using (doc, () =>
            {
                // Both loops run inside one Transact.Using call. Curves are taken collection by
                // collection in the order GetCollections and GetCurves return them.
                foreach (CurveCollection collection in curveCollectionCollection.GetCollections())
                {
                    foreach (Curve curve in collection.GetCurves())
                    {
                        // A new one-element list is built per curve, so a curve is never grouped
                        // with its neighbours into one item.
                        dbRebarContainer.AppendItemFromCurvesAndShape(dbRebarShape, dbRebarBarType, dbStartRebarHookType, dbEndRebarHookType, dbXYZNormal, new List<Curve>() { curve }, startOrientation, endOrientation);
                    }

                }
            });

            return dbRebarContainer;
        }
        /// <summary>
        /// Overload for a single curve argument of any type. It converts the curve, wraps it in a
        /// one-curve CurveCollection, and hands the work to the CurveCollection overload.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarContainer AppendItemFromCurvesAndShape(
            Document doc,
            Object RebarContainer,
            object RebarShape,
            Object RebarBarType,
            Object StartRebarHookType,
            Object EndRebarHookType,
            Object XYZnormal,
            object curve,
            object start_RebarHookOrientation,
            object end_RebarHookOrientation)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            var dbRebarShape = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarShape>(RebarShape, doc).Element;
            var dbRebarBarType = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBarType>(RebarBarType, doc).Element;
            var dbStartRebarHookType = (StartRebarHookType == null) ? null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(StartRebarHookType, doc).Element;
            var dbEndRebarHookType = (EndRebarHookType == null) ? null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(EndRebarHookType, doc).Element;
            var dbXYZNormal = BLSystem.ConvertingDataFactory.TryGetOrSetDbXYZ(XYZnormal).XYZ;
            // TryGetOrSetDbCurve turns the raw argument into a Revit Curve using doc. This is the
            // only conversion whose result is carried forward.
            var dbCurve = BLSystem.ConvertingDataFactory.TryGetOrSetDbCurve(curve,doc).DbCurve;

            // The original raw arguments are passed on, not the converted locals. The called
            // overload therefore repeats its own lookups and opens the transaction itself. The
            // container it returns is returned unchanged.
            return AppendItemFromCurvesAndShape(doc, RebarContainer, RebarShape, RebarBarType, StartRebarHookType, EndRebarHookType, XYZnormal, new CurveCollection(dbCurve), start_RebarHookOrientation, end_RebarHookOrientation);

        }
        /// <summary>
        /// Turns each curve of the collection into its own single-curve item with the given shape
        /// and normal. Returns the container.
        /// </summary>
        public static RebarContainer AppendItemFromCurvesAndShape(
            Document doc,
            Object RebarContainer,
            object RebarShape,
            Object RebarBarType,
            Object StartRebarHookType,
            Object EndRebarHookType,
            Object XYZnormal,
            CurveCollection curveCollection,
            object start_RebarHookOrientation,
            object end_RebarHookOrientation)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            var dbRebarShape = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarShape>(RebarShape, doc).Element;
            var dbRebarBarType = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBarType>(RebarBarType, doc).Element;
            var dbStartRebarHookType = (StartRebarHookType == null) ? null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(StartRebarHookType, doc).Element;
            var dbEndRebarHookType = (EndRebarHookType == null) ? null : BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(EndRebarHookType, doc).Element;
            var dbXYZNormal = BLSystem.ConvertingDataFactory.TryGetOrSetDbXYZ(XYZnormal).XYZ;
            IList<Curve> dbCurves = new List<Curve>();


            // The curves are copied out before the transaction so that the block iterates a plain
            // list. An empty collection leaves the list empty and no item is appended.
            foreach (Curve curve in curveCollection.GetCurves())
            { dbCurves.Add(curve); }

            var startOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(start_RebarHookOrientation);
            var endOrientation = (RebarHookOrientation)ServiceRebarHookOrientation.GetValue(end_RebarHookOrientation);

            Transact.Using (doc, () =>
            {
                // One item per curve. For example, 4 curves give 4 AppendItemFromCurvesAndShape
                // calls, all inside the same Transact.Using block.
                foreach (Curve curve in dbCurves)
                {
                    dbRebarContainer.AppendItemFromCurvesAndShape(dbRebarShape, dbRebarBarType, dbStartRebarHookType, dbEndRebarHookType, dbXYZNormal, new List<Curve>() { curve }, startOrientation, endOrientation);

                }
            });
            return dbRebarContainer;
        }
        /// <summary>
        /// Adds an item built from an existing Rebar element. The return type is object, but the
        /// value is the RebarContainerItem assigned inside the block, or null if it was not
        /// assigned.
        /// </summary>
        public static object AppendItemFromRebar(
            Document doc,
            Object RebarContainer,
            Object Rebar)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            var dbRebar = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.Rebar>(Rebar, doc).Element; 
            RebarContainerItem item = null;

            Transact.Using (doc, () =>
            {
                item=dbRebarContainer.AppendItemFromRebar(dbRebar);
            });
            return item;
        }
        /// <summary>
        /// Places one item of the given shape and bar type using a local frame. The frame is an
        /// origin point plus x and y direction vectors.
        /// </summary>
        public static RebarContainerItem AppendItemFromRebarShape(
            Document doc,
            Object RebarContainer,
            Object RebarShape,
            Object RebarBarType,
            Object origin_XYZ, 
            Object xVector_XYZ,
            Object yVector_XYZ)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            var dbRebarShape = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarShape>(RebarShape, doc).Element;
            var dbRebarBarType = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBarType>(RebarBarType, doc).Element;
            // All three vectors go through the same TryGetOrSetDbXYZ conversion. Their order
            // (origin, x, y) must match the parameter order of the Revit call below.
            var dborigin_XYZ = BLSystem.ConvertingDataFactory.TryGetOrSetDbXYZ(origin_XYZ).XYZ;
            var dbxVector_XYZ = BLSystem.ConvertingDataFactory.TryGetOrSetDbXYZ(xVector_XYZ).XYZ;
            var dbyVector_XYZ = BLSystem.ConvertingDataFactory.TryGetOrSetDbXYZ(yVector_XYZ).XYZ;
            RebarContainerItem item = null;

            Transact.Using (doc, () =>
            {
                item = dbRebarContainer.AppendItemFromRebarShape(dbRebarShape, dbRebarBarType, dborigin_XYZ, dbxVector_XYZ, dbyVector_XYZ);
            });

            return item;
        }
        /// <summary>
        /// Removes all items of the container in a single Transact.Using block.
        /// </summary>
        public static void ClearItems(
            Document doc,
            Object RebarContainer)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;

            Transact.Using (doc, () =>
            {
                dbRebarContainer.ClearItems();
            });
        }
        /// <summary>
        /// Creates a new container hosted by the element that HostElementId resolves to, using the
        /// container type identified by RebarContainerTypeId. Returns the new container.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarContainer Create(
            Document doc,
            Object HostElementId,
            object RebarContainerTypeId)
        { 
            var host = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Element>(HostElementId, doc).Element;
            // The type argument is converted only to an ElementId, not resolved to an element,
            // because RebarContainer.Create takes the type id directly.
            var rebarContainerTypeId = BLSystem.ConvertingDataFactory.TryGetElementId(RebarContainerTypeId, false).Id;
            Autodesk.Revit.DB.Structure.RebarContainer rebarContainer = null;

            Transact.Using (doc, () =>
            {
                rebarContainer = RebarContainer.Create(doc, host, rebarContainerTypeId);
            });

            return rebarContainer;
        }
        /// <summary>
        /// Overload with no type argument: the container type comes from
        /// RebarContainerType.CreateDefaultRebarContainerType.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarContainer Create(
            Document doc,
            Object HostElementId)
        {
            var host = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Element>(HostElementId, doc).Element;

            Autodesk.Revit.DB.Structure.RebarContainer rebarContainer = null;

            Transact.Using (doc, () =>
            {
                // The type is obtained inside the same Transact.Using block as the container
                // creation, so both document changes happen in one call.
                var containerType = RebarContainerType.CreateDefaultRebarContainerType(doc); 
                rebarContainer = RebarContainer.Create(doc, host, containerType);
            });

            return rebarContainer;
        }
         
        /// <summary>
        /// Collects every item by walking the container's iterator into a new list. A container
        /// with no items yields an empty list. This method is a read and opens no transaction.
        /// </summary>
        public static IList<RebarContainerItem> GetRebarContainerItems(
            Document doc,
            Object RebarContainer)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            // The iterator starts before the first item. Each MoveNext call advances it, and the
            // while loop stops when MoveNext returns false.
            var rebarContainerIterator = dbRebarContainer.GetRebarContainerIterator();
            IList<RebarContainerItem> Items = new List<RebarContainerItem>();
            while (rebarContainerIterator.MoveNext()) Items.Add(rebarContainerIterator.Current);
            return Items;
        }
        /// <summary>
        /// Returns the item at Index straight from GetItem. No range check is done here, so an
        /// out-of-range index is handled only by Revit.
        /// </summary>
        public static RebarContainerItem GetRebarContainerItem(
            Document doc,
            Object RebarContainer,
            int Index)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            return dbRebarContainer.GetItem(Index);
        }
        /// <summary>
        /// Hides or shows one item, chosen by its index, in one view. Hide true hides the item and
        /// false shows it.
        /// </summary>
        public static void SetItemHiddenStatus(
            Document doc,
            Object RebarContainer,
            Object View,
            int ItemIndex,
            bool Hide)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            Autodesk.Revit.DB.View dbView = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.View>(View, doc).Element;


            Transact.Using (doc, () =>
            {
                dbRebarContainer.SetItemHiddenStatus(dbView, ItemIndex, Hide);
            });
        }
        /// <summary>
        /// Applies the same hidden status to every item of the container in the given view.
        /// </summary>
        public static void SetAllItemHiddenStatus(
            Document doc,
            Object RebarContainer,
            Object View,
            bool Hide)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            Autodesk.Revit.DB.View dbView = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.View>(View, doc).Element;

            Transact.Using (doc, () =>
            {
                // Indices run from 0 to ItemsCount minus 1, so a container with 4 items gets calls
                // for indices 0 to 3, and an empty container gets none. All calls share one
                // Transact.Using block.
                for (int i = 0; i < dbRebarContainer.ItemsCount; i++)
                    dbRebarContainer.SetItemHiddenStatus(dbView, i, Hide);
            });
        }
        /// <summary>
        /// Returns the item count boxed as object. It is a read, so no transaction is opened.
        /// </summary>
        public static Object ItemsCount(
            Document doc,
            Object RebarContainer)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            return dbRebarContainer.ItemsCount;
        }

        /// <summary>
        /// Resolves the item through the same factory used for elements, then removes it from the
        /// container in one Transact.Using block.
        /// </summary>
        public static void RemoveItem(
            Document doc,
            Object RebarContainer,
            Object RebarContainerItem)
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            var dbRebarContainerItem = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainerItem>(RebarContainerItem, doc).Element;

            Transact.Using (doc, () =>
            {
                dbRebarContainer.RemoveItem(dbRebarContainerItem);
            });
        }

        /// <summary>
        /// The view must convert to a View3D, since solid display is set per 3D view. The Solid
        /// flag is passed through unchanged.
        /// </summary>
        public static void SetSolidInView(Document doc, Object RebarContainer, Object View3D, bool Solid) 
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            var View3Ddb = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.View3D>(View3D, doc).Element;
             
            Transact.Using (doc, () =>
            {
                dbRebarContainer.SetSolidInView(View3Ddb, Solid);
            });
        }
         
        /// <summary>
        /// Accepts any View type. It sets whether the container's items are drawn unobscured in
        /// that view.
        /// </summary>
        public static void SetUnobscuredInView(Document doc, Object RebarContainer, Object View, bool Unobscured) 
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            var dbView = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.View>(View, doc).Element;

            Transact.Using (doc, () =>
            {
                dbRebarContainer.SetUnobscuredInView(dbView, Unobscured);
            });
        }

        /// <summary>
        /// Reads the schedule mark directly from the container, without a transaction.
        /// </summary>
        public static string GetScheduleMark(Document doc, Object RebarContainer) 
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            return dbRebarContainer.ScheduleMark;
        }

        /// <summary>
        /// Assigning ScheduleMark changes the document, so unlike the getter it runs inside
        /// Transact.Using.
        /// </summary>
        public static void SetScheduleMark(Document doc, Object RebarContainer, string ScheduleMark) 
        {
            var dbRebarContainer = BLSystem.ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarContainer>(RebarContainer, doc).Element;
            Transact.Using(doc, () =>
            {
                dbRebarContainer.ScheduleMark = ScheduleMark;
            });
        }
        #endregion


    }
}
