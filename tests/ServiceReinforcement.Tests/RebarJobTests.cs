using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLGeometry;
using BLSystemReinforcement.RevitWrappers;
using Xunit;
using DS = Autodesk.DesignScript.Geometry;

namespace ServiceReinforcement.Tests
{
    /// <summary>
    /// Jobs 12 to 22: rebar, its layout and bend data, rebar containers and their items, cover,
    /// curves data and hook types, and the rebar of a reinforcement system, run the way a node runs them.
    /// </summary>
    public class RebarJobTests
    {
        /// <summary>
        /// Built fresh with each test instance. The Model gives a host, a 12 mm bar type, a hook
        /// type of pi/2 radians with multiplier 12, a shape, a plan view and a 3D view, all in the
        /// same Document.
        /// </summary>
        private readonly Model model = new Model();

        private Document Doc => model.Doc;

        private static DS.Vector Vector(double x, double y, double z) => DS.Vector.ByCoordinates(x, y, z);

        /// <summary>
        /// A rebar along X from the origin, 1000 mm long, normal +Y, hooked at the start only.
        /// </summary>
        private Rebar Bar() => ServiceRebar.CreateFromCurves(Doc, RebarStyle.Standard, model.BarType, model.HookType, null, model.Host,
            Vector(0, 1, 0), new List<object> { Model.Line(0, 0, 0, 1000, 0, 0) }, "Left", RebarHookOrientation.Right);

        /// <summary>
        /// Wraps the given DesignScript curves into one curve loop in this document. The container
        /// append methods treat the loop as the geometry of one item, so a two-line loop yields one
        /// item with two driving curves.
        /// </summary>
        private CurveLoopWrapper Loop(params DS.Curve[] curves) => ServiceCurveLoopWrapper.FromListOfCurves(Doc, curves);

        /// <summary>
        /// xUnit rounds both values to six decimals before comparing, so each coordinate must match
        /// in millimetres to that precision.
        /// </summary>
        private static void AssertMm(double x, double y, double z, DS.Point point)
        {
            Assert.Equal(x, point.X, 6);
            Assert.Equal(y, point.Y, 6);
            Assert.Equal(z, point.Z, 6);
        }

        /// <summary>
        /// Revit points are in feet, so each coordinate is scaled by 304.8 and passed to the
        /// DesignScript overload. For example, an XYZ of (1000/304.8, 0, 0) compares as (1000, 0,
        /// 0) mm.
        /// </summary>
        private static void AssertMm(double x, double y, double z, XYZ point) => AssertMm(x, y, z, DS.Point.ByCoordinates(point.X * 304.8, point.Y * 304.8, point.Z * 304.8));

        [Fact]
        public void RebarDisplayIsSetPerView()
        {
            var rebar = Bar();
            // The plan view accepts a presentation mode and the 3D view does not. The second call
            // passes the rebar's id rather than the element, so both input forms are covered.
            Assert.True((bool)ServiceRebar.CanApplyPresentationMode(Doc, rebar, model.View));
            Assert.False((bool)ServiceRebar.CanApplyPresentationMode(Doc, rebar.Id, model.View3D));

            // The mode goes in as the name of a RebarPresentationMode member and reads back as the
            // enum. Clearing it by the view's id returns the view to All.
            ServiceRebar.SetPresentationMode(Doc, rebar, model.View, "FirstLast");
            Assert.Equal(RebarPresentationMode.FirstLast, rebar.GetPresentationMode(model.View));
            ServiceRebar.ClearPresentationMode(Doc, rebar, model.View.Id);
            Assert.Equal(RebarPresentationMode.All, rebar.GetPresentationMode(model.View));

            // This overload takes the rebar id as an int, narrowed from the long Value, plus the
            // bar index 0. The hidden flag is recorded per view and per bar index.
            ServiceRebar.SetBarHiddenStatus(Doc, (int)rebar.Id.Value, 0, model.View, true);
            Assert.True(rebar.IsBarHidden(model.View, 0));
            ServiceRebar.SetSolidInView(Doc, rebar, model.View3D, true);
            Assert.True(rebar.IsSolidInView(model.View3D));
            ServiceRebar.SetUnobscuredInView(Doc, rebar, model.View, true);
            Assert.True(rebar.IsUnobscuredInView(model.View));
            // Unobscured was set only in the plan view, so the 3D view still reads false; the flag
            // is kept per view.
            Assert.False(rebar.IsUnobscuredInView(model.View3D));
        }

        [Fact]
        public void RebarPropertiesAndCenterlinesFollowTheInputs()
        {
            var rebar = Bar();
            var accessor = ServiceRebar.GetShapeDrivenAccessor(Doc, rebar);
            // The layout is set on the accessor directly, so the call is wrapped in
            // Transact.Using. With 3 bars at 200/304.8 ft (200 mm) centres along the +Y normal,
            // bar index 2 lies 400 mm from the first. The centreline request asks only for that
            // bar, with the multiplanar option given by name, and Single() demands exactly one
            // curve back.
            Transact.Using(Doc, () => accessor.SetLayoutAsNumberWithSpacing(3, 200 / 304.8, true, true, true));
            var third = ServiceRebar.CenterlineCurves(Doc, rebar.Id, false, false, false, "IncludeOnlyPlanarCurves", 2).Single();
            AssertMm(0, 400, 0, third.StartPoint);
            AssertMm(1000, 400, 0, third.EndPoint);

            // Bar() has the model hook at its start only. End 0 therefore reads round(pi/2 x
            // 180/pi) = 90 degrees, end 1 reads 0, and the diameter is the bar type's 12 mm.
            var bendData = (RebarBendData)ServiceRebar.GetBendData(Doc, rebar);
            Assert.Equal(12, bendData.BarDiameter * 304.8, 9);
            Assert.Equal(90, bendData.HookAngle0);
            Assert.Equal(0, bendData.HookAngle1);

            // The distribution type goes in as a string and comes back as the DistributionType
            // enum.
            ServiceRebar.SetDistributionType(Doc, rebar, "VaryingLength");
            Assert.Equal(DistributionType.VaryingLength, ServiceRebar.GetDistributionType(Doc, rebar));
            ServiceRebar.SetIncludeFirstBar(Doc, rebar, false);
            ServiceRebar.SetIncludeLastBar(Doc, rebar, false);
            Assert.False(ServiceRebar.GetIncludeFirstBar(Doc, rebar));
            Assert.False(ServiceRebar.GetIncludeLastBar(Doc, rebar));
            // A rebar made by Bar() belongs to no group, so its group id reads InvalidElementId.
            Assert.Equal(ElementId.InvalidElementId, ServiceRebar.GroupId(Doc, rebar));

            // The accessor setter takes feet (300/304.8 spacing over 1200/304.8), while
            // ServiceRebar's spacing getter and setter use millimetres. The getter therefore reads
            // 300, and setting 250 stores 250/304.8 ft on the element.
            ServiceRebarShapeDrivenAccessor.SetLayoutAsMaximumSpacing(Doc, rebar, 300 / 304.8, 1200 / 304.8, true, true, true);
            Assert.Equal(300, ServiceRebar.GetMaxSpacing(Doc, rebar), 9);
            ServiceRebar.SetMaxSpacing(Doc, rebar, 250);
            Assert.Equal(250 / 304.8, rebar.MaxSpacing, 12);
            Assert.Equal(250, ServiceRebar.GetMaxSpacing(Doc, rebar), 9);
            ServiceRebar.SetScheduleMark(Doc, rebar, "B1");
            Assert.Equal("B1", ServiceRebar.GetScheduleMark(Doc, rebar));
        }

        /// <summary>
        /// The accessor's layout setters take internal units (feet), as the service says.
        /// </summary>
        [Fact]
        public void ShapeDrivenLayoutsSetTheBarPositionsAndPath()
        {
            var rebar = Bar();
            // The straight bar has one driving curve, its own line from the origin to 1000 mm
            // along X.
            var driving = ServiceRebarShapeDrivenAccessor.ComputeDrivingCurves(Doc, rebar).Single();
            AssertMm(0, 0, 0, driving.StartPoint);
            AssertMm(1000, 0, 0, driving.EndPoint);

            // Four bars over 600 mm. The distribution path starts at the origin and runs along the
            // +Y normal, so it ends at (0, 600, 0).
            ServiceRebarShapeDrivenAccessor.SetLayoutAsFixedNumber(Doc, rebar, 4, 600 / 304.8, true, true, true);
            Assert.Equal(4, rebar.NumberOfBarPositions);
            AssertMm(0, 600, 0, ServiceRebarShapeDrivenAccessor.GetDistributionPath(Doc, rebar).EndPoint);

            // This overload takes the rebar's id. A maximum spacing of 250 mm over 1000 mm gives
            // 1000 / 250 = 4 spaces, so with both end bars included there are 5 positions.
            ServiceRebarShapeDrivenAccessor.SetLayoutAsMaximumSpacing(Doc, rebar.Id, 250 / 304.8, 1000 / 304.8, true, true, true);
            Assert.Equal(RebarLayoutRule.MaximumSpacing, rebar.LayoutRule);
            Assert.Equal(5, rebar.NumberOfBarPositions);

            // 188 mm clear plus the 12 mm bar: 200 mm centres over 1000 mm.
            ServiceRebarShapeDrivenAccessor.SetLayoutAsMinimumClearSpacing(Doc, rebar, 188 / 304.8, 1000 / 304.8, true, true, true);
            Assert.Equal(RebarLayoutRule.MinimumClearSpacing, rebar.LayoutRule);
            // Centres of 200 mm over 1000 mm give five spaces, hence six positions.
            Assert.Equal(6, rebar.NumberOfBarPositions);

            // The fourth argument is barsOnNormalSide; false puts the bars opposite the +Y normal.
            // Three bars at 150 mm span 300 mm, so the path ends at (0, -300, 0).
            ServiceRebarShapeDrivenAccessor.SetLayoutAsNumberWithSpacing(Doc, rebar, 3, 150 / 304.8, false, true, true);
            Assert.Equal(3, rebar.NumberOfBarPositions);
            AssertMm(0, -300, 0, ServiceRebarShapeDrivenAccessor.GetDistributionPath(Doc, rebar).EndPoint);

            ServiceRebarShapeDrivenAccessor.SetLayoutAsSingle(Doc, rebar);
            Assert.Equal(RebarLayoutRule.Single, rebar.LayoutRule);
            Assert.Equal(1, rebar.NumberOfBarPositions);
        }

        [Fact]
        public void BendDataComesFromTheTypesAndKeepsMillimetres()
        {
            // A 180-degree hook with multiplier 4 gives 4 x 12 = 48 mm on the 12 mm bar. The model
            // hook, with multiplier 12, gives 12 x 12 = 144 mm at end 0.
            var hook180 = RebarHookType.Create(Doc, Math.PI, 4);
            // The bar type goes in by id. Orientation 0 is the string "Left" and orientation 1 the
            // enum Right, and both read back as enum values.
            var fromTypes = ServiceRebarBendData.Create(Doc, model.BarType.Id, model.HookType, hook180, RebarStyle.StirrupTie, "Left", RebarHookOrientation.Right);
            Assert.Equal(12, ServiceRebarBendData.GetBarDiameterInMM(Doc, fromTypes), 9);
            Assert.Equal(144, ServiceRebarBendData.GetHookLength0(Doc, fromTypes), 9);
            Assert.Equal(48, ServiceRebarBendData.GetHookLength1(Doc, fromTypes), 9);
            Assert.Equal(90, ServiceRebarBendData.GetHookAngle0(Doc, fromTypes));
            Assert.Equal(180, ServiceRebarBendData.GetHookAngle1(Doc, fromTypes));
            Assert.Equal(RebarHookOrientation.Left, ServiceRebarBendData.GetRebarHookOrientation0(Doc, fromTypes));
            Assert.Equal(RebarHookOrientation.Right, ServiceRebarBendData.GetRebarHookOrientation1(Doc, fromTypes));

            // Default bend data, filled in field by field. The diameter setter takes 25 mm and the
            // element holds 25/304.8 ft, so the InMM setters convert to feet and the getters
            // convert back.
            var bendData = ServiceRebarBendData.CreateDefault(Doc);
            ServiceRebarBendData.SetBarDiameterInMM(Doc, bendData, 25);
            ServiceRebarBendData.SetBendRadiusInMM(Doc, bendData, 100);
            ServiceRebarBendData.SetHookBendRadius(Doc, bendData, 75);
            ServiceRebarBendData.SetHookLength0(Doc, bendData, 300);
            ServiceRebarBendData.SetHookLength1(Doc, bendData, 250);
            ServiceRebarBendData.SetRebarHookOrientation0(Doc, bendData, "Right");
            // Orientation 1 comes from the Left() helper rather than a string, and it reads back
            // as the same enum as a string would.
            ServiceRebarBendData.SetRebarHookOrientation1(Doc, bendData, ServiceRebarHookOrientation.Left());
            Assert.Equal(25 / 304.8, bendData.BarDiameter, 12);
            Assert.Equal(25, ServiceRebarBendData.GetBarDiameterInMM(Doc, bendData), 9);
            Assert.Equal(100, ServiceRebarBendData.GetBendRadiusInMM(Doc, bendData), 9);
            Assert.Equal(75, ServiceRebarBendData.GetHookBendRadius(Doc, bendData), 9);
            Assert.Equal(300, ServiceRebarBendData.GetHookLength0(Doc, bendData), 9);
            Assert.Equal(250, ServiceRebarBendData.GetHookLength1(Doc, bendData), 9);
            Assert.Equal(RebarHookOrientation.Right, ServiceRebarBendData.GetRebarHookOrientation0(Doc, bendData));
            Assert.Equal(RebarHookOrientation.Left, ServiceRebarBendData.GetRebarHookOrientation1(Doc, bendData));
        }

        [Fact]
        public void ContainerIsCreatedAndTakesItemsFromEveryKindOfInput()
        {
            // A container made with an explicit type id reports that type. The overload without a
            // type creates a new RebarContainerType, so its type id differs from typeId.
            var typeId = RebarContainerType.CreateDefaultRebarContainerType(Doc);
            Assert.Equal(typeId, ServiceRebarContainer.Create(Doc, model.Host.Id, typeId).GetTypeId());
            var container = ServiceRebarContainer.Create(Doc, model.Host);
            Assert.IsType<RebarContainerType>(Doc.GetElement(container.GetTypeId()));
            Assert.NotEqual(typeId, container.GetTypeId());

            // This two-line loop has the model hook at its start and none at its end. Each line
            // becomes a driving curve, and hook end 1 reads InvalidElementId.
            var fromCurves = ServiceRebarContainer.AppendItemFromCurves(Doc, container, RebarStyle.Standard, model.BarType, model.HookType, null,
                Vector(0, 0, 1), Loop(Model.Line(0, 0, 0, 1000, 0, 0), Model.Line(1000, 0, 0, 1000, 500, 0)), "Left", "Right", true, false);
            Assert.Equal(2, fromCurves.ComputeDrivingCurves().Count);
            Assert.Equal(model.HookType.Id, fromCurves.GetHookTypeId(0));
            Assert.Equal(ElementId.InvalidElementId, fromCurves.GetHookTypeId(1));

            // A one-line loop raised 100 mm in Z. Its single driving curve ends at (800, 0, 100),
            // and the container now holds 2 items.
            var fromOneLoop = ServiceRebarContainer.AppendItemFromCurvesAndShape(Doc, container, model.Shape, model.BarType, null, null,
                Vector(0, 0, 1), Loop(Model.Line(0, 0, 100, 800, 0, 100)), "Left", "Left");
            AssertMm(800, 0, 100, fromOneLoop.ComputeDrivingCurves().Single().GetEndPoint(1));
            Assert.Equal(2, ServiceRebarContainer.ItemsCount(Doc, container));

            // A collection of two loops appends one item per loop, taking the count from 2 to 4.
            var loops = ServiceCurveLoopWrapperCollection.Create(new List<CurveLoopWrapper>
                { Loop(Model.Line(0, 0, 0, 1000, 0, 0)), Loop(Model.Line(0, 0, 200, 1000, 0, 200)) });
            ServiceRebarContainer.AppendItemFromCurvesAndShape(Doc, container, model.Shape, model.BarType, null, null, Vector(0, 1, 0), loops, "Left", "Right");
            Assert.Equal(4, ServiceRebarContainer.ItemsCount(Doc, container));

            // Two loops paired with two normals add two more items, bringing the count to 6.
            var normals = ServiceNormalCollection.FromListOfNormals(new List<DS.Vector> { Vector(0, 1, 0), Vector(0, 0, 1) });
            ServiceRebarContainer.AppendItemFromCurvesAndShape(Doc, container, model.Shape, model.BarType, null, null, normals, loops, "Left", "Right");
            Assert.Equal(6, ServiceRebarContainer.ItemsCount(Doc, container));
            // The second loop takes the second normal: its bars are laid out upwards.
            var second = container.GetItem(5);
            // This layout is set on the item directly, in feet and inside a transaction. Two bars
            // 1 ft apart along the +Z normal, starting from the loop at z = 200 mm, end the path
            // at 200 + 304.8 = 504.8 mm.
            Transact.Using(Doc, () => second.SetLayoutAsNumberWithSpacing(2, 1, true, true, true));
            AssertMm(0, 0, 504.8, second.GetDistributionPath().GetEndPoint(1));

            // Two sides of the rectangle as a plain curve collection. Each curve becomes its own
            // item, so the count rises from 6 to 8.
            var curves = ServiceCurveCollection.FromListOfCurves(Doc, Model.Rectangle(1000, 500).Take(2).ToList());
            ServiceRebarContainer.AppendItemFromCurvesAndShape(Doc, container, model.Shape, model.BarType, null, null, Vector(0, 0, 1), curves, "Left", "Right");
            Assert.Equal(8, ServiceRebarContainer.ItemsCount(Doc, container));

            var rebar = Bar();
            // Appending from a rebar id returns an object, cast here to an item. The copy keeps
            // the rebar's line and its start hook type.
            var copy = (RebarContainerItem)ServiceRebarContainer.AppendItemFromRebar(Doc, container, rebar.Id);
            AssertMm(1000, 0, 0, copy.ComputeDrivingCurves().Single().GetEndPoint(1));
            Assert.Equal(model.HookType.Id, copy.GetHookTypeId(0));

            // The shape item is placed by an origin at (0, 0, 500) mm and X and Y axes, and its
            // one driving curve starts at that origin. The count reaches 10.
            var fromShape = ServiceRebarContainer.AppendItemFromRebarShape(Doc, container, model.Shape, model.BarType, Model.Point(0, 0, 500), Vector(1, 0, 0), Vector(0, 1, 0));
            AssertMm(0, 0, 500, fromShape.ComputeDrivingCurves().Single().GetEndPoint(0));
            Assert.Equal(10, ServiceRebarContainer.ItemsCount(Doc, container));
        }

        [Fact]
        public void ContainerListsHidesMarksAndRemovesItsItems()
        {
            var container = ServiceRebarContainer.Create(Doc, model.Host);
            // Three sides of the rectangle become three items in order. Item 1 is the second side,
            // which ends at (1000, 500, 0).
            var curves = ServiceCurveCollection.FromListOfCurves(Doc, Model.Rectangle(1000, 500).Take(3).ToList());
            ServiceRebarContainer.AppendItemFromCurvesAndShape(Doc, container, model.Shape, model.BarType, null, null, Vector(0, 0, 1), curves, "Left", "Right");

            // Listing by container id returns the same item objects the index getter returns, as
            // Assert.Same checks.
            var items = ServiceRebarContainer.GetRebarContainerItems(Doc, container.Id);
            Assert.Equal(3, items.Count);
            Assert.Equal(3, ServiceRebarContainer.ItemsCount(Doc, container));
            var itemOne = ServiceRebarContainer.GetRebarContainerItem(Doc, container, 1);
            Assert.Same(items[1], itemOne);
            AssertMm(1000, 500, 0, itemOne.ComputeDrivingCurves().Single().GetEndPoint(1));

            // Hiding goes by view and item index, so hiding item 1 leaves item 0 visible in the
            // same view.
            ServiceRebarContainer.SetItemHiddenStatus(Doc, container, model.View, 1, true);
            Assert.True(container.IsItemHidden(model.View, 1));
            Assert.False(container.IsItemHidden(model.View, 0));
            // Hiding all items in the 3D view hides each of the three indices there.
            ServiceRebarContainer.SetAllItemHiddenStatus(Doc, container, model.View3D, true);
            Assert.All(Enumerable.Range(0, 3), i => Assert.True(container.IsItemHidden(model.View3D, i)));
            ServiceRebarContainer.SetSolidInView(Doc, container, model.View3D, true);
            Assert.True(container.IsSolidInView(model.View3D));
            ServiceRebarContainer.SetUnobscuredInView(Doc, container, model.View, true);
            Assert.True(container.IsUnobscuredInView(model.View));
            ServiceRebarContainer.SetScheduleMark(Doc, container, "C7");
            Assert.Equal("C7", ServiceRebarContainer.GetScheduleMark(Doc, container));

            // Removing item 0 by its id shifts the rest down, so the former item 1 is now at index
            // 0. The removed item is also gone from the document.
            ServiceRebarContainer.RemoveItem(Doc, container, items[0].Id);
            Assert.Equal(2, ServiceRebarContainer.ItemsCount(Doc, container));
            Assert.Same(items[1], ServiceRebarContainer.GetRebarContainerItem(Doc, container, 0));
            Assert.Null(Doc.GetElement(items[0].Id));
            // Clearing empties the container and deletes its remaining items from the document.
            ServiceRebarContainer.ClearItems(Doc, container);
            Assert.Equal(0, ServiceRebarContainer.ItemsCount(Doc, container));
            Assert.Null(Doc.GetElement(items[2].Id));
        }

        [Fact]
        public void ContainerItemDisplayGeometryAndLayoutsFollowTheInputs()
        {
            var container = ServiceRebarContainer.Create(Doc, model.Host);
            var item = ServiceRebarContainer.AppendItemFromCurvesAndShape(Doc, container, model.Shape, model.BarType, model.HookType, null,
                Vector(0, 0, 1), Loop(Model.Line(0, 0, 0, 1000, 0, 0)), "Left", "Right");

            Assert.True(ServiceRebarContainerItem.CanApplyPresentationMode(Doc, item, model.View));
            Assert.False(ServiceRebarContainerItem.CanApplyPresentationMode(Doc, item, model.View3D));
            ServiceRebarContainerItem.SetPresentationMode(Doc, item, model.View, "Middle");
            Assert.Equal(RebarPresentationMode.Middle, ServiceRebarContainerItem.GetPresentationMode(Doc, item, model.View));
            ServiceRebarContainerItem.ClearPresentationMode(Doc, item, model.View);
            Assert.Equal(RebarPresentationMode.All, item.GetPresentationMode(model.View));
            // The hook type id is accepted and the bar type id, passed as an int, is rejected.
            Assert.True(ServiceRebarContainerItem.CanUseHookType(Doc, item, model.HookType.Id));
            Assert.False(ServiceRebarContainerItem.CanUseHookType(Doc, item, (int)model.BarType.Id.Value));
            AssertMm(1000, 0, 0, ServiceRebarContainerItem.ComputeDrivingCurve(Doc, item).Single().EndPoint);

            // The multiplanar depth is set in millimetres. The full centreline then has two
            // curves, the second ending 100 mm along the +Z normal, while the planar-only option
            // keeps just the in-plane line.
            ServiceRebarContainerItem.SetMultiplanarDepth(Doc, item, 100);
            Assert.Equal(100, ServiceRebarContainerItem.GetMultiplanarDepth(Doc, item), 9);
            var all = (IList<DS.Curve>)ServiceRebarContainerItem.GetCenterlineCurves(Doc, item, false, false, false);
            Assert.Equal(2, all.Count);
            AssertMm(1000, 0, 100, all[1].EndPoint);
            var planar = (IList<DS.Curve>)ServiceRebarContainerItem.GetCenterlineCurves(Doc, item, false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves);
            AssertMm(1000, 0, 0, planar.Single().EndPoint);

            // These item setters take millimetres. Three bars at 200 mm along +Z end the path at z
            // = 400. The last flag is includeLastBar false, so position 2 has no bar while
            // position 1 does.
            ServiceRebarContainerItem.SetLayoutAsNumberWithSpacing(Doc, item, 3, 200, true, true, false);
            AssertMm(0, 0, 400, ((DS.Line)ServiceRebarContainerItem.GetDistributionPath(Doc, item)).EndPoint);
            Assert.True((bool)ServiceRebarContainerItem.DoesBarExistAtPosition(Doc, item, 1));
            Assert.False((bool)ServiceRebarContainerItem.DoesBarExistAtPosition(Doc, item, 2));
            ServiceRebarContainerItem.SetBarHiddenStatus(Doc, item, model.View, 1, true);
            Assert.True((bool)ServiceRebarContainerItem.IsBarHidden(Doc, item, model.View, 1));
            Assert.False((bool)ServiceRebarContainerItem.IsBarHidden(Doc, item, model.View, 0));

            // Five bars over 800 mm, placed away from the normal because barsOnNormalSide is
            // false, so the path ends at z = -800.
            ServiceRebarContainerItem.SetLayoutAsFixedNumber(Doc, item, 5, 800, false, true, true);
            Assert.Equal(5, item.NumberOfBarPositions);
            AssertMm(0, 0, -800, ((DS.Line)ServiceRebarContainerItem.GetDistributionPath(Doc, item)).EndPoint);
            // These are the same counts as the shape-driven test, now given in millimetres: 250
            // over 1000 gives 5, and 188 clear plus the 12 mm bar gives 200 mm centres and 6
            // positions.
            ServiceRebarContainerItem.SetLayoutAsMaximumSpacing(Doc, item, 250, 1000, true, true, true);
            Assert.Equal(RebarLayoutRule.MaximumSpacing, item.LayoutRule);
            Assert.Equal(5, item.NumberOfBarPositions);
            ServiceRebarContainerItem.SetLayoutAsMinimumClearSpacing(Doc, item, 188, 1000, true, true, true);
            Assert.Equal(RebarLayoutRule.MinimumClearSpacing, item.LayoutRule);
            Assert.Equal(6, item.NumberOfBarPositions);
            ServiceRebarContainerItem.SetLayoutAsSingle(Doc, item);
            Assert.Equal(1, item.NumberOfBarPositions);

            // The item has the model hook at end 0 (90 degrees) and none at end 1 (0). Its
            // orientations Left and Right come from the strings given at creation.
            var bendData = ServiceRebarContainerItem.GetBendData(Doc, item);
            Assert.Equal(90, bendData.HookAngle0);
            Assert.Equal(0, bendData.HookAngle1);
            Assert.Equal(RebarHookOrientation.Left, ServiceRebarContainerItem.GetHookOrientation(Doc, item, 0));
            Assert.Equal(RebarHookOrientation.Right, ServiceRebarContainerItem.GetHookOrientation(Doc, item, 1));
            Assert.Equal(model.HookType.Id, ServiceRebarContainerItem.GetHookTypeId(Doc, item, 0));
            Assert.Equal(ElementId.InvalidElementId, ServiceRebarContainerItem.GetHookTypeId(Doc, item, 1));

            // Spacing and pitch go in as millimetres and are held in feet. A pitch of 50 reads
            // 50/304.8 on the item and 50 through the service.
            ServiceRebarContainerItem.SetMaxSpacing(Doc, item, 300);
            Assert.Equal(300, ServiceRebarContainerItem.GetMaxSpacing(Doc, item), 9);
            ServiceRebarContainerItem.SetPitch(Doc, item, 50);
            Assert.Equal(50 / 304.8, item.Pitch, 12);
            Assert.Equal(50, ServiceRebarContainerItem.GetPitch(Doc, item), 9);
            ServiceRebarContainerItem.SetTopFinishingTurns(Doc, item, 3);
            Assert.Equal(3, ServiceRebarContainerItem.GetTopFinishingTurns(Doc, item));
        }

        /// <summary>
        /// The cover distance goes in and comes out in internal units, as the service says.
        /// </summary>
        [Fact]
        public void CoverTypeIsCreatedWithItsDistance()
        {
            // The cover type is found in the document under its id. The getter takes that id as an
            // int and returns an object, cast here to double.
            var cover = (RebarCoverType)ServiceRebarCoverType.Create(Doc, "Exterior", 40 / 304.8);
            Assert.Same(cover, Doc.GetElement(cover.Id));
            Assert.Equal("Exterior", cover.Name);
            Assert.Equal(40 / 304.8, (double)ServiceRebarCoverType.GetCoverDistance(Doc, (int)cover.Id.Value), 12);
        }

        [Fact]
        public void CurvesDataAddsReadsAndClearsBarGeometry()
        {
            // Each curves data object numbers its own geometries from 0, and the service returns
            // the index as a string. The second object's first index is therefore "0" even after
            // the first object holds two geometries.
            var first = new RebarCurvesData();
            var second = new RebarCurvesData();
            var line = Model.Line(0, 0, 0, 1000, 0, 0).BL_ToRevitType();
            var bent = new List<Curve> { Model.Line(0, 0, 0, 0, 500, 0).BL_ToRevitType(), Model.Line(0, 500, 0, 800, 500, 0).BL_ToRevitType() };
            Assert.Equal("0", ServiceRebarCurvesData.AddBarGeometry(Doc, first, new List<Curve> { line }));
            Assert.Equal("1", ServiceRebarCurvesData.AddBarGeometry(Doc, first, bent));
            Assert.Equal("0", ServiceRebarCurvesData.AddBarGeometry(Doc, second, bent));

            var reader = new ServiceRebarCurvesData();
            // Reading one index returns DesignScript curves in millimetres. Reading a list of
            // indices returns one curve list per index, in the given order.
            var one = (IList<DS.Curve>)reader.GetAddedBarGeometry(Doc, first, 1);
            Assert.Equal(2, one.Count);
            AssertMm(800, 500, 0, one[1].EndPoint);
            var both = (List<object>)reader.GetAddedBarGeometry(Doc, first, new List<object> { 0, 1 });
            AssertMm(1000, 0, 0, ((IList<DS.Curve>)both[0]).Single().EndPoint);
            Assert.Equal(2, ((IList<DS.Curve>)both[1]).Count);

            ServiceRebarCurvesData.ClearAllAddedBarGeometry(Doc, first);
            // After clearing, the stored list count is 0, so index 0 fails the index >= count
            // check and throws ArgumentOutOfRangeException. Adding again then returns index 0.
            Assert.Throws<ArgumentOutOfRangeException>(() => reader.GetAddedBarGeometry(Doc, first, 0));
            Assert.Equal("0", ServiceRebarCurvesData.AddBarGeometry(Doc, first, new List<Curve> { line }));
            // The list overload clears every curves data object it is given, so both first and
            // second throw on index 0.
            ServiceRebarCurvesData.ClearAllAddedBarGeometry(Doc, new List<object> { first, second });
            Assert.Throws<ArgumentOutOfRangeException>(() => first.GetAddedBarGeometry(0));
            Assert.Throws<ArgumentOutOfRangeException>(() => second.GetAddedBarGeometry(0));
        }

        /// <summary>
        /// The angle goes to Revit in radians; bend data made from the hook reads it in degrees.
        /// </summary>
        [Fact]
        public void HookTypeIsCreatedWithItsAngleAndLength()
        {
            // An angle of 3pi/4 radians rounds to 135 whole degrees. With multiplier 6 the hook
            // length is 6 x 12 mm = 72 mm, which reads as 72 once the feet are scaled by 304.8.
            var hook = ServiceRebarHookType.Create(Doc, 3 * Math.PI / 4, 6);
            Assert.Same(hook, Doc.GetElement(hook.Id));
            var bendData = new RebarBendData(model.BarType, hook, null, RebarStyle.Standard, RebarHookOrientation.Left, RebarHookOrientation.Left);
            Assert.Equal(135, bendData.HookAngle0);
            Assert.Equal(72, bendData.HookLength0 * 304.8, 9);
        }

        [Fact]
        public void RebarInSystemOfAnAreaShowsAndReadsItsBars()
        {
            var areaTypeId = ServiceAreaReinforcementType.CreateDefaultAreaReinforcementType(Doc);
            // Area reinforcement over a 3000 x 2000 mm rectangle with direction +X. The test reads
            // its first rebar in system, whose bar runs 3000 mm along X and whose distribution
            // path ends 2000 mm along Y.
            var area = ServiceAreaReinforcement.Create(Doc, model.Host, Model.Rectangle(3000, 2000), areaTypeId, Vector(1, 0, 0), model.BarType, model.HookType);
            var bars = ServiceAreaReinforcement.GetRebarInSystem(Doc, area)[0];

            // This overload takes the element id and the enum mode directly.
            ServiceRebarInSystem.SetPresentationMode(Doc, bars.Id, model.View, RebarPresentationMode.Select);
            Assert.Equal(RebarPresentationMode.Select, bars.GetPresentationMode(model.View));
            ServiceRebarInSystem.ClearPresentationMode(Doc, bars, model.View);
            Assert.Equal(RebarPresentationMode.All, bars.GetPresentationMode(model.View));
            ServiceRebarInSystem.SetBarHiddenStatus(Doc, bars, model.View, 1, true);
            Assert.True(bars.IsBarHidden(model.View, 1));
            ServiceRebarInSystem.SetSolidInView(Doc, bars, model.View3D, true);
            Assert.True(bars.IsSolidInView(model.View3D));
            ServiceRebarInSystem.SetUnobscuredInView(Doc, bars, model.View, true);
            Assert.True(bars.IsUnobscuredInView(model.View));

            // Position 1 holds a bar and position 2 does not.
            Assert.True(ServiceRebarInSystem.DoesBarExistAtPosition(Doc, bars, 1));
            Assert.False(ServiceRebarInSystem.DoesBarExistAtPosition(Doc, bars, 2));
            var bendData = ServiceRebarInSystem.GetBendData(Doc, bars);
            Assert.Equal(12, bendData.BarDiameter * 304.8, 9);
            // This hook shows at end 1, reading 90 degrees from the model hook type, and its hook
            // type id is also read at index 1.
            Assert.Equal(90, bendData.HookAngle1);
            var centerline = ServiceRebarInSystem.GetCenterlineCurves(Doc, bars, false, false, false).Single();
            AssertMm(0, 0, 0, centerline.StartPoint);
            AssertMm(3000, 0, 0, centerline.EndPoint);
            AssertMm(0, 2000, 0, ServiceRebarInSystem.GetDistributionPath(Doc, bars).EndPoint);
            Assert.Equal(model.HookType.Id, ServiceRebarInSystem.GetHookTypeId(Doc, bars, 1));
            ServiceRebarInSystem.SetScheduleMark(Doc, bars, "A1");
            Assert.Equal("A1", ServiceRebarInSystem.GetScheduleMark(Doc, bars));
        }
    }
}
