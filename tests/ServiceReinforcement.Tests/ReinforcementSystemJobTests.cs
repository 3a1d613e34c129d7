/*
 * These xUnit tests call each reinforcement service the way a node would and check the Revit
 * elements and DesignScript geometry it returns. Geometry passed in and read back through the
 * services is in millimetres. Values read straight from Revit objects are in internal feet, and
 * the tests convert them with Mm before comparing. Most tests follow the same sequence: create a
 * default type through its service, create an element with it, then read settings, set them and
 * read them again. Each test works on the Model owned by its own class instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement.RevitWrappers;
using Xunit;
using DS = Autodesk.DesignScript.Geometry;

namespace ServiceReinforcement.Tests
{
    /// <summary>
    /// One test per job 1 to 11 of the job list, calling the services as a node does.
    /// </summary>
    public class ReinforcementSystemJobTests
    {
        /// <summary>
        /// xUnit builds a new class instance for every fact, so each test gets its own Model and
        /// document and sees no elements made by another test.
        /// </summary>
        private readonly Model model = new Model();

        private Document Doc => model.Doc;

        /// <summary>
        /// Converts internal feet to millimetres at 304.8 mm per foot, so 0.5 ft becomes 152.4 mm.
        /// </summary>
        private static double Mm(double feet) => feet * 304.8;

        /// <summary>
        /// Compares each coordinate rounded to 6 decimal places, which absorbs the rounding from
        /// the feet and millimetre round trip.
        /// </summary>
        private static void AssertPoint(DS.Point expected, DS.Point actual)
        {
            Assert.Equal(expected.X, actual.X, 6);
            Assert.Equal(expected.Y, actual.Y, 6);
            Assert.Equal(expected.Z, actual.Z, 6);
        }

        /// <summary>
        /// Checks only the count, order and end points of the curves, so a line and an arc with the
        /// same ends would pass as equal.
        /// </summary>
        private static void AssertSameCurves(IList<DS.Curve> expected, IList<DS.Curve> actual)
        {
            Assert.Equal(expected.Count, actual.Count);
            for (int i = 0; i < expected.Count; i++)
            {
                AssertPoint(expected[i].StartPoint, actual[i].StartPoint);
                AssertPoint(expected[i].EndPoint, actual[i].EndPoint);
            }
        }

        /// <summary>
        /// The expected flipped pair below implies that rectangle[0] runs from (0,0) to (1000,0)
        /// and rectangle[1] from (1000,0) to (1000,500).
        /// </summary>
        [Fact]
        public void CurveCollectionsAndLoopsKeepTheirCurvesInMillimetres()
        {
            DS.Curve[] rectangle = Model.Rectangle(1000, 500);
            var collection = ServiceCurveCollection.Create();
            // Appending only items 0 and 2 checks that the collection keeps exactly the appended
            // curves in append order.
            ServiceCurveCollection.Append(Doc, collection, rectangle[0]);
            ServiceCurveCollection.Append(Doc, collection, rectangle[2]);
            AssertSameCurves(new[] { rectangle[0], rectangle[2] }, ServiceCurveCollection.GetCurves(Doc, collection));
            var fromList = ServiceCurveCollection.FromListOfCurves(Doc, rectangle);
            AssertSameCurves(rectangle, ServiceCurveCollection.GetCurves(Doc, fromList));

            var collections = ServiceCurveCollectionCollection.Create();
            ServiceCurveCollectionCollection.Append(collections, collection);
            ServiceCurveCollectionCollection.Append(collections, fromList);
            // The collection of collections holds the appended objects themselves, in append
            // order.
            Assert.Equal(new[] { collection, fromList }, collections.GetCollections());

            var loop = ServiceCurveLoopWrapper.Create();
            ServiceCurveLoopWrapper.Append(Doc, loop, rectangle[0]);
            ServiceCurveLoopWrapper.Append(Doc, loop, rectangle[1]);
            // Flip reverses both the order and the direction of the curves. [a→b, b→c] becomes
            // [c→b, b→a], so (1000,500)→(1000,0) comes first and (1000,0)→(0,0) second.
            ServiceCurveLoopWrapper.Flip(loop);
            AssertSameCurves(new DS.Curve[] { Model.Line(1000, 500, 0, 1000, 0, 0), Model.Line(1000, 0, 0, 0, 0, 0) }, ServiceCurveLoopWrapper.GetCurves(Doc, loop));

            var whole = ServiceCurveLoopWrapper.FromListOfCurves(Doc, rectangle);
            // The 1000 mm line along X is thickened by 0.5 along the Z normal. The 0.5 is in
            // internal feet, which is 152.4 mm.
            var thick = ServiceCurveLoopWrapper.CreateViaThicken(Doc, Model.Line(0, 0, 0, 1000, 0, 0), 0.5, DS.Vector.ByCoordinates(0, 0, 1));

            var loops = ServiceCurveLoopWrapperCollection.Create();
            ServiceCurveLoopWrapperCollection.Append(loops, loop);
            ServiceCurveLoopWrapperCollection.Append(loops, whole);
            Assert.Equal(new[] { loop, whole }, loops.GetLoopsWrappers());
            // Create with a list keeps the very instance it was given, not a copy of its curves.
            Assert.Same(thick, ServiceCurveLoopWrapperCollection.Create(new List<CurveLoopWrapper> { thick }).GetLoopsWrappers()[0]);

            var normals = ServiceNormalCollection.Create();
            ServiceNormalCollection.Append(normals, DS.Vector.ByCoordinates(0, 0, 1));
            Assert.Equal(1, normals.GetNormals().Single().Z, 9);
            var listed = ServiceNormalCollection.FromListOfNormals(new List<DS.Vector> { DS.Vector.ByCoordinates(1, 0, 0), DS.Vector.ByCoordinates(0, 1, 0) });
            // FromListOfNormals keeps the list order, so the X components read 1 and then 0.
            Assert.Equal(new[] { 1.0, 0.0 }, listed.GetNormals().Select(n => n.X));

            // Curves come back in millimetres; thickness and exact length stay in internal feet,
            // as the service says.
            IList<DS.Curve> sides = ServiceCurveLoopWrapper.GetCurves(Doc, thick);
            // Thickening one line gives a closed band of four sides. Sides 0 and 2 are the two
            // long edges, and they lie one thickness apart in Y.
            Assert.Equal(4, sides.Count);
            Assert.Equal(152.4, Math.Abs(sides[0].StartPoint.Y - sides[2].StartPoint.Y), 6);
            // The rectangle's perimeter is 2 × (1000 + 500) = 3000 mm. GetExactLength returns it
            // in feet: 3000 / 304.8 ≈ 9.8425.
            Assert.Equal(3000 / 304.8, ServiceCurveLoopWrapper.GetExactLength(whole), 6);
        }

        /// <summary>
        /// Checks that a selector returns the Revit enum value itself. It then checks that GetValue
        /// maps that value, its lower-case name and its integer to the same integer.
        /// </summary>
        private static void AssertChoice<T>(T expected, object selected, Func<object, int> getValue) where T : Enum
        {
            Assert.Equal(expected, selected);
            int value = Convert.ToInt32(expected);
            Assert.Equal(value, getValue(selected));
            // Passing the lower-case name shows that name matching ignores case.
            Assert.Equal(value, getValue(expected.ToString().ToLowerInvariant()));
            Assert.Equal(value, getValue(value));
        }

        [Fact]
        public void EachSelectorGivesItsRevitValueAndGetValueMapsValueNameAndNumber()
        {
            // Each line covers one selector service: a selector taken from the enum, and its
            // GetValue.
            AssertChoice(DistributionType.VaryingLength, ServiceDistributionType.VaryingLength(), ServiceDistributionType.GetValue);
            AssertChoice(FabricLocation.BottomOrInternal, ServiceFabricLocation.BottomOrInternal(), ServiceFabricLocation.GetValue);
            AssertChoice(FabricSheetLayoutPattern.QuantitativeSpacing, ServiceFabricSheetLayoutPattern.QuantitativeSpacing(), ServiceFabricSheetLayoutPattern.GetValue);
            AssertChoice(FabricSheetAlignment.EndingEdgeAlignment, ServiceFabricSheetAlignment.EndingEdgeAlignment(), ServiceFabricSheetAlignment.GetValue);
            AssertChoice(MultiplanarOption.IncludeAllMultiplanarCurves, ServiceMultiplanarOption.MultiplanarOption_IncludeAllMultiplanarCurves(), ServiceMultiplanarOption.GetValue);
            AssertChoice(RebarStyle.StirrupTie, ServiceRebarStyle.StirrupTie(), ServiceRebarStyle.GetValue);
            AssertChoice(RebarDeformationType.Plain, ServiceRebarDeformationType.Plain(), ServiceRebarDeformationType.GetValue);
            AssertChoice(RebarHookOrientation.Right, ServiceRebarHookOrientation.Right(), ServiceRebarHookOrientation.GetValue);
            AssertChoice(RebarLayoutRule.NumberWithSpacing, ServiceRebarLayoutRule.NumberWithSpacing(), ServiceRebarLayoutRule.GetValue);
            AssertChoice(RebarPresentationMode.Middle, ServiceRebarPresentationMode.RebarPresentationMode_Middle(), ServiceRebarPresentationMode.GetValue);
            AssertChoice(ReinforcementBarOrientation.FarSide, ServiceReinforcementBarOrientation.FarSide(), ServiceReinforcementBarOrientation.GetValue);
            AssertChoice(WireDistributionDirection.Minor, ServiceWireDistributionDirection.Minor(), ServiceWireDistributionDirection.GetValue);
        }

        [Fact]
        public void AreaReinforcementIsCreatedOverTheHostWithTheDefaultTypeOrInsideCurves()
        {
            // CreateDefaultAreaReinforcementType adds a new AreaReinforcementType and returns its
            // id.
            ElementId areaTypeId = ServiceAreaReinforcementType.CreateDefaultAreaReinforcementType(Doc);
            Assert.IsType<AreaReinforcementType>(Doc.GetElement(areaTypeId));
            var x = DS.Vector.ByCoordinates(1, 0, 0);

            // Without boundary curves the area covers the whole host, so it has no boundary curve
            // ids of its own.
            var overHost = ServiceAreaReinforcement.Create(Doc, model.Host, x, areaTypeId, model.BarType.Id, model.HookType);
            Assert.Same(overHost, Doc.GetElement(overHost.Id));
            Assert.Equal(areaTypeId, overHost.GetTypeId());
            Assert.Empty(overHost.GetBoundaryCurveIds());

            // This overload takes the host by id and the hook type as an integer id, with no area
            // type. The type it gives the element is still an AreaReinforcementType, but a
            // different one from areaTypeId.
            var withDefault = ServiceAreaReinforcement.Create(Doc, model.Host.Id, x, model.BarType, (int)model.HookType.Id.Value);
            Assert.IsType<AreaReinforcementType>(Doc.GetElement(withDefault.GetTypeId()));
            Assert.NotEqual(areaTypeId, withDefault.GetTypeId());

            // Inside a 3000 × 2000 mm rectangle the element gets one boundary curve per side, four
            // in all, and two RebarInSystem elements.
            var inside = ServiceAreaReinforcement.Create(Doc, model.Host, Model.Rectangle(3000, 2000), areaTypeId, x, model.BarType, model.HookType);
            Assert.Equal(4, inside.GetBoundaryCurveIds().Count);
            Assert.Equal(2, inside.GetRebarInSystemIds().Count);
        }

        [Fact]
        public void AreaReinforcementGivesBoundaryCoversBarsViewSettingsAndSingleRebar()
        {
            DS.Curve[] rectangle = Model.Rectangle(3000, 2000);
            ElementId areaTypeId = ServiceAreaReinforcementType.CreateDefaultAreaReinforcementType(Doc);
            var area = ServiceAreaReinforcement.Create(Doc, model.Host, rectangle, areaTypeId, DS.Vector.ByCoordinates(1, 0, 0), model.BarType, model.HookType);

            // The boundary curves come back in millimetres and in the order they were given.
            AssertSameCurves(rectangle, ServiceAreaReinforcement.GetBoundaryCurves(Doc, area));

            // The same method name sets the value when a millimetre value is added and reads it
            // otherwise. The element can be passed as an element or as its id.
            ServiceAreaReinforcement.AdditionalTopCoverOffset(Doc, area, 25);
            ServiceAreaReinforcement.AdditionalBottomCoverOffset(Doc, area.Id, 40);
            Assert.Equal(25, ServiceAreaReinforcement.AdditionalTopCoverOffset(Doc, area), 9);
            Assert.Equal(40, ServiceAreaReinforcement.AdditionalBottomCoverOffset(Doc, area), 9);

            // GetRebarInSystem returns the elements in the same order as GetRebarInSystemIds. Each
            // one carries the given bar type and the given hook type at end 1.
            IList<RebarInSystem> bars = ServiceAreaReinforcement.GetRebarInSystem(Doc, area);
            Assert.Equal(area.GetRebarInSystemIds(), bars.Select(b => b.Id));
            Assert.All(bars, b => Assert.Equal(model.BarType.Id, b.GetTypeId()));
            Assert.All(bars, b => Assert.Equal(model.HookType.Id, b.GetHookTypeId(1)));

            // Solid is set in the 3D view and unobscured in the plan view by id. The last check
            // shows that unobscured applies only to the view it was set in.
            ServiceAreaReinforcement.SetSolidInView(Doc, area, model.View3D, true);
            ServiceAreaReinforcement.SetUnobscuredInView(Doc, area, model.View.Id, true);
            Assert.True(area.IsSolidInView(model.View3D));
            Assert.True(area.IsUnobscuredInView(model.View));
            Assert.False(area.IsUnobscuredInView(model.View3D));

            // Removing the system replaces its two RebarInSystem elements with two standalone
            // Rebar elements. It then deletes the area reinforcement and the old bars.
            IList<Element> single = ServiceAreaReinforcement.RemoveAreaReinforcementSystem(Doc, area);
            Assert.Equal(2, single.Count);
            // Each returned element is the same object the document gives for its id, and it is a
            // Rebar.
            Assert.All(single, e => Assert.Same(e, Assert.IsType<Rebar>(Doc.GetElement(e.Id))));
            Assert.Null(Doc.GetElement(area.Id));
            Assert.All(bars, b => Assert.Null(Doc.GetElement(b.Id)));
        }

        [Fact]
        public void FabricAreaIsCreatedOverTheHostOrInsideLoopsWithOneSheetPerLoop()
        {
            // Each default-type method adds a fresh type and returns its id. The area type and the
            // sheet type are separate elements.
            ElementId areaTypeId = ServiceFabricAreaType.CreateDefaultFabricAreaType(Doc);
            Assert.IsType<FabricAreaType>(Doc.GetElement(areaTypeId));
            ElementId sheetTypeId = ServiceFabricSheetType.CreateDefaultFabricSheetType(Doc);

            // Over the host with major direction Y, the fabric area gets exactly one sheet of the
            // given sheet type and no boundary curves.
            var overHost = ServiceFabricArea.Create(Doc, model.Host, DS.Vector.ByCoordinates(0, 1, 0), areaTypeId, sheetTypeId);
            Assert.Equal(areaTypeId, overHost.GetTypeId());
            Assert.Equal(sheetTypeId, Doc.GetElement(overHost.GetFabricSheetElementIds().Single()).GetTypeId());
            Assert.Empty(overHost.GetBoundaryCurveIds());

            var loops = new List<CurveLoopWrapper>
            {
                ServiceCurveLoopWrapper.FromListOfCurves(Doc, Model.Rectangle(2000, 1000)),
                ServiceCurveLoopWrapper.FromListOfCurves(Doc, Model.Rectangle(500, 500)),
            };
            // This overload takes the host by id, the area type as an integer id and the sheet
            // type as an element. Two rectangular loops give two sheets, one per loop, and 4 + 4 =
            // 8 boundary curves.
            var inside = ServiceFabricArea.Create(Doc, model.Host.Id, loops, DS.Vector.ByCoordinates(1, 0, 0), Model.Point(0, 0, 0), (int)areaTypeId.Value, Doc.GetElement(sheetTypeId));
            Assert.Equal(2, inside.GetFabricSheetElementIds().Count);
            Assert.Equal(8, inside.GetBoundaryCurveIds().Count);
        }

        [Fact]
        public void FabricAreaGivesAndTakesItsSettingsAndReleasesItsSheets()
        {
            ElementId areaTypeId = ServiceFabricAreaType.CreateDefaultFabricAreaType(Doc);
            ElementId sheetTypeId = ServiceFabricSheetType.CreateDefaultFabricSheetType(Doc);
            DS.Curve[] rectangle = Model.Rectangle(2000, 1000);
            var loops = new List<CurveLoopWrapper> { ServiceCurveLoopWrapper.FromListOfCurves(Doc, rectangle) };
            // The major direction is Y and its origin is (100,200,0) mm. Both are read back below.
            var area = ServiceFabricArea.Create(Doc, model.Host, loops, DS.Vector.ByCoordinates(0, 1, 0), Model.Point(100, 200, 0), areaTypeId, sheetTypeId);

            AssertSameCurves(rectangle, ServiceFabricArea.GetBoundaryCurves(Doc, area));
            // One loop gives exactly one sheet, and it is the one listed in the area's sheet ids.
            FabricSheet sheet = ServiceFabricArea.GetFabricSheets(Doc, area).Single();
            Assert.Equal(area.GetFabricSheetElementIds().Single(), sheet.Id);

            // The cover offset is set and read back in millimetres.
            ServiceFabricArea.CoverOffset(Doc, area, 35);
            Assert.Equal(35, ServiceFabricArea.CoverOffset(Doc, area), 9);
            Assert.Equal(1, ServiceFabricArea.MajorDirection(Doc, area).Y, 9);
            AssertPoint(Model.Point(100, 200, 0), ServiceFabricArea.MajorDirectionOrigin(Doc, area));
            Assert.Equal(areaTypeId, ServiceFabricArea.FabricAreaType(Doc, area).Id);

            // Setting the sheet type through the area also changes the type of the sheet that
            // already exists. This is why the earlier sheet object now reports otherSheetTypeId.
            Assert.Equal(sheetTypeId, ServiceFabricArea.FabricSheetType(Doc, area).Id);
            ElementId otherSheetTypeId = ServiceFabricSheetType.CreateDefaultFabricSheetType(Doc);
            ServiceFabricArea.FabricSheetType(Doc, area, otherSheetTypeId);
            Assert.Equal(otherSheetTypeId, ServiceFabricArea.FabricSheetType(Doc, area.Id).Id);
            Assert.Equal(otherSheetTypeId, sheet.GetTypeId());

            // A new default area reads a 300 mm major lap splice before anything is set.
            Assert.Equal(300, ServiceFabricArea.MajorLapSpliceLength(Doc, area), 9);
            ServiceFabricArea.MajorLapSpliceLength(Doc, area, 450);
            ServiceFabricArea.MinorLapSpliceLength(Doc, area, 350);
            Assert.Equal(450, ServiceFabricArea.MajorLapSpliceLength(Doc, area), 9);
            Assert.Equal(350, ServiceFabricArea.MinorLapSpliceLength(Doc, area), 9);

            // An alignment is accepted either as its name string or as the enum value.
            ServiceFabricArea.MajorSheetAlignment(Doc, area, "BothEdgesAlignment");
            ServiceFabricArea.MinorSheetAlignment(Doc, area, FabricSheetAlignment.StartingEdgeAlignment);
            Assert.Equal(FabricSheetAlignment.BothEdgesAlignment, ServiceFabricArea.MajorSheetAlignment(Doc, area));
            Assert.Equal(FabricSheetAlignment.StartingEdgeAlignment, ServiceFabricArea.MinorSheetAlignment(Doc, area));

            // Unlike area reinforcement, releasing a fabric area deletes only the area. The same
            // sheet object stays in the document and is returned.
            IList<Element> released = ServiceFabricArea.RemoveFabricReinforcementSystem(Doc, area);
            Assert.Same(sheet, released.Single());
            Assert.Null(Doc.GetElement(area.Id));
            Assert.Same(sheet, Doc.GetElement(sheet.Id));
        }

        [Fact]
        public void FabricSheetIsPlacedFlatOrBentAndGivesProfileWiresAndLengths()
        {
            ElementId sheetTypeId = ServiceFabricSheetType.CreateDefaultFabricSheetType(Doc);
            // The default sheet type gives 46 wires in total: 16 major and 30 minor. The first
            // major wire runs 6000 mm along X at Y = 75 mm.
            var flat = ServiceFabricSheet.Create(Doc, model.Host, sheetTypeId);
            Assert.Equal(sheetTypeId, flat.GetTypeId());
            Assert.Equal(46, ServiceFabricSheet.GetWireCenterlines(Doc, flat).Count);
            IList<DS.Curve> major = ServiceFabricSheet.GetWireCenterlines(Doc, flat.Id, "Major");
            Assert.Equal(16, major.Count);
            AssertPoint(Model.Point(0, 75, 0), major[0].StartPoint);
            AssertPoint(Model.Point(6000, 75, 0), major[0].EndPoint);
            Assert.Equal(30, ServiceFabricSheet.GetWireCenterlines(Doc, flat, WireDistributionDirection.Minor).Count);
            ServiceFabricSheet.CoverOffset(Doc, flat, 30);
            Assert.Equal(30, ServiceFabricSheet.CoverOffset(Doc, flat), 9);

            // A two-leg profile of 1000 mm along X and 500 mm up Z. Its longitudinal cut length is
            // the sum of the legs, 1000 + 500 = 1500 mm.
            DS.Curve[] profile = { Model.Line(0, 0, 0, 1000, 0, 0), Model.Line(1000, 0, 0, 1000, 0, 500) };
            var bent = ServiceFabricSheet.Create(Doc, model.Host.Id, sheetTypeId, ServiceCurveLoopWrapper.FromListOfCurves(Doc, profile));
            AssertSameCurves(profile, ServiceCurveLoopWrapper.GetCurves(Doc, ServiceFabricSheet.GetBendProfile(Doc, bent)));
            Assert.Equal(1500, ServiceFabricSheet.BentFabricLongitudinalCutLength(Doc, bent), 6);

            DS.Curve[] longer = { Model.Line(0, 0, 0, 2000, 0, 0), Model.Line(2000, 0, 0, 2000, 0, 800) };
            // SetBendProfile replaces the profile. Reading it back gives the new legs exactly,
            // with no fillets.
            ServiceFabricSheet.SetBendProfile(Doc, bent, ServiceCurveLoopWrapper.FromListOfCurves(Doc, longer));
            AssertSameCurves(longer, ServiceCurveLoopWrapper.GetCurves(Doc, ServiceFabricSheet.GetBendProfile(Doc, bent)));
            // The filleted profile has three curves: an arc between the two straight legs. The
            // first leg ends where the arc starts in X, and the last leg still ends at
            // (2000,0,800).
            IList<DS.Curve> filleted = ServiceCurveLoopWrapper.GetCurves(Doc, ServiceFabricSheet.GetBendProfileWithFillets(Doc, bent));
            Assert.Equal(3, filleted.Count);
            Assert.IsType<DS.Arc>(filleted[1]);
            Assert.Equal(filleted[0].EndPoint.X, filleted[1].StartPoint.X, 6);
            AssertPoint(Model.Point(2000, 0, 800), filleted[2].EndPoint);

            // After the set, the cut length reads back the 2500 mm that was set, not the 2800 mm
            // sum of the profile legs.
            ServiceFabricSheet.BentFabricLongitudinalCutLength(Doc, bent, 2500);
            Assert.Equal(2500, ServiceFabricSheet.BentFabricLongitudinalCutLength(Doc, bent), 6);
        }

        [Fact]
        public void FabricSheetTypeLaysOutWiresInMillimetresAndGivesItsFigures()
        {
            // A default sheet type is not custom. Its wire item 1 in the major direction lies 225
            // mm along, and that distance is read raw in feet and converted.
            ElementId type = ServiceFabricSheetType.CreateDefaultFabricSheetType(Doc);
            Assert.False((bool)ServiceFabricSheetType.IsCustom(Doc, type));
            var wire = Assert.IsType<FabricWireItem>(ServiceFabricSheetType.GetWireItem(Doc, type, 1, "Major"));
            Assert.Equal(225, Mm(wire.Distance), 6);

            // The arguments are length, start overhang and spacing. (2000 − 100) / 200 gives 9
            // full spaces and so 10 wires, with 2000 − 100 − 1800 = 100 mm left as end overhang. A
            // major layout sets the minor overhangs.
            ServiceFabricSheetType.SetMajorLayoutAsActualSpacing(Doc, type, 2000, 100, 200);
            Assert.Equal(10, ServiceFabricSheetType.MajorNumberOfWires(Doc, type));
            Assert.Equal(100, ServiceFabricSheetType.MinorEndOverhang(Doc, type), 6);
            // The arguments are length, two overhangs and a fixed count. The spacing is (2000 −
            // 100 − 100) / (10 − 1) = 200 mm.
            ServiceFabricSheetType.SetMajorLayoutAsFixedNumber(Doc, type, 2000, 100, 100, 10);
            Assert.Equal(200, ServiceFabricSheetType.MajorSpacing(Doc, type), 6);
            // A 1800 mm span at no more than 250 mm needs ceil(1800 / 250) = 8 spaces. That gives
            // 9 wires at 1800 / 8 = 225 mm.
            ServiceFabricSheetType.SetMajorLayoutAsMaximumSpacing(Doc, type, 2000, 100, 100, 250);
            Assert.Equal(9, ServiceFabricSheetType.MajorNumberOfWires(Doc, type));
            Assert.Equal(225, ServiceFabricSheetType.MajorSpacing(Doc, type), 6);
            // The arguments are length, start overhang, count and spacing. Five wires at 300 mm
            // cover 1200 mm, which leaves 2400 − 50 − 1200 = 1150 mm as end overhang.
            ServiceFabricSheetType.SetMajorLayoutAsNumberWithSpacing(Doc, type, 2400, 50, 5, 300);
            Assert.Equal(50, ServiceFabricSheetType.MinorStartOverhang(Doc, type), 6);
            Assert.Equal(1150, ServiceFabricSheetType.MinorEndOverhang(Doc, type), 6);

            // A minor layout sets the major overhangs. (5000 − 200) / 450 gives 10 whole spaces,
            // so 11 wires, with 5000 − 200 − 4500 = 300 mm left at the end.
            ServiceFabricSheetType.SetMinorLayoutAsActualSpacing(Doc, type, 5000, 200, 450);
            Assert.Equal(11, ServiceFabricSheetType.MinorNumberOfWires(Doc, type));
            Assert.Equal(300, ServiceFabricSheetType.MajorEndOverhang(Doc, type), 6);
            // 4800 mm over 25 − 1 = 24 spaces gives 200 mm.
            ServiceFabricSheetType.SetMinorLayoutAsFixedNumber(Doc, type, 5000, 100, 100, 25);
            Assert.Equal(200, ServiceFabricSheetType.MinorSpacing(Doc, type), 6);
            // 4800 / 300 = 16 spaces, which gives 17 wires.
            ServiceFabricSheetType.SetMinorLayoutAsMaximumSpacing(Doc, type, 5000, 100, 100, 300);
            Assert.Equal(17, ServiceFabricSheetType.MinorNumberOfWires(Doc, type));
            ServiceFabricSheetType.SetMinorLayoutAsNumberWithSpacing(Doc, type, 4500, 250, 10, 400);
            Assert.Equal(250, ServiceFabricSheetType.MajorStartOverhang(Doc, type), 6);
            Assert.Equal(10, ServiceFabricSheetType.MinorNumberOfWires(Doc, type));

            // The overall width and length come from the last major and minor layouts set, 2400 mm
            // and 4500 mm.
            Assert.Equal(2400, ServiceFabricSheetType.OverallWidth(Doc, type), 6);
            Assert.Equal(4500, ServiceFabricSheetType.OverallLength(Doc, type), 6);
            // πd²/4 for a 6 mm wire is about 28.27 mm². Each area is the wire count of its
            // direction times this: 5 major and 10 minor wires from the last layouts.
            double wireArea = Math.PI * 6 * 6 / 4;
            Assert.Equal(5 * wireArea, ServiceFabricSheetType.MajorReinforcementArea(Doc, type), 6);
            Assert.Equal(10 * wireArea, ServiceFabricSheetType.MinorReinforcementArea(Doc, type), 6);

            // A default sheet type also starts with a 300 mm major lap splice. The setter
            // overloads then change each direction separately.
            Assert.Equal(300, ServiceFabricSheetType.MajorLapSpliceLength(Doc, type), 9);
            ServiceFabricSheetType.MajorLapSpliceLength(Doc, type, 450);
            ServiceFabricSheetType.MinorLapSpliceLength(Doc, type, 350);
            Assert.Equal(450, ServiceFabricSheetType.MajorLapSpliceLength(Doc, type), 9);
            Assert.Equal(350, ServiceFabricSheetType.MinorLapSpliceLength(Doc, type), 9);
        }

        [Fact]
        public void SpanSymbolTagsTheSheetInTheViewAtThePoint()
        {
            var sheet = ServiceFabricSheet.Create(Doc, model.Host, ServiceFabricSheetType.CreateDefaultFabricSheetType(Doc));
            var symbol = new Element(Doc);
            // The tag is placed in the plan view by id, on the sheet, at (500,250,0) mm, with the
            // given element as its type. Its head position is read back in feet and converted.
            var tag = ServiceFabricReinSpanSymbol.Create(Doc, model.View.Id, sheet, Model.Point(500, 250, 0), symbol);
            Assert.Equal(model.View.Id, tag.OwnerViewId);
            Assert.Equal(sheet.Id, tag.TaggedElementId);
            Assert.Equal(symbol.Id, tag.GetTypeId());
            Assert.Equal(500, Mm(tag.TagHeadPosition.X), 9);
            Assert.Equal(250, Mm(tag.TagHeadPosition.Y), 9);
            Assert.Same(tag, Doc.GetElement(tag.Id));
        }

        [Fact]
        public void PathReinforcementFollowsItsPathAndReleasesItsBars()
        {
            // Creates a new PathReinforcementType and returns its id, following the same pattern
            // as the other default types.
            ElementId pathTypeId = ServicePathReinforcementType.CreateDefaultPathReinforcementType(Doc);
            Assert.IsType<PathReinforcementType>(Doc.GetElement(pathTypeId));
            DS.Curve[] path = { Model.Line(0, 0, 0, 3000, 0, 0), Model.Line(3000, 0, 0, 3000, 2000, 0) };
            // The path is two lines, 3000 mm along X then 2000 mm along Y, passed as a list of
            // objects with flip set to false.
            var pathReinforcement = ServicePathReinforcement.Create(Doc, model.Host, path.Cast<object>().ToList(), false, pathTypeId, model.BarType, model.HookType, null);

            AssertSameCurves(path, ServicePathReinforcement.GetCurves(Doc, pathReinforcement));

            ServicePathReinforcement.SetSolidInView(Doc, pathReinforcement, model.View3D, true);
            ServicePathReinforcement.SetUnobscuredInView(Doc, pathReinforcement.Id, model.View, true);
            Assert.True(pathReinforcement.IsSolidInView(model.View3D));
            Assert.True(pathReinforcement.IsUnobscuredInView(model.View));

            // The additional offset is set and read in millimetres.
            ServicePathReinforcement.AdditionalOffset(Doc, pathReinforcement, 30);
            Assert.Equal(30, ServicePathReinforcement.AdditionalOffset(Doc, pathReinforcement), 9);

            // Before anything is set, the primary and alternating bar shapes are one and the same
            // RebarShape instance.
            var straight = Assert.IsType<RebarShape>(ServicePathReinforcement.PrimaryBarShape(Doc, pathReinforcement));
            Assert.Same(straight, ServicePathReinforcement.AlternatingBarShape(Doc, pathReinforcement));
            RebarShape alternating = RebarShape.Create(Doc);
            // The primary shape is set by element and the alternating shape by id. Both setters
            // keep the exact instances given.
            ServicePathReinforcement.PrimaryBarShape(Doc, pathReinforcement, model.Shape);
            ServicePathReinforcement.AlternatingBarShape(Doc, pathReinforcement, alternating.Id);
            Assert.Same(model.Shape, ServicePathReinforcement.PrimaryBarShape(Doc, pathReinforcement));
            Assert.Same(alternating, ServicePathReinforcement.AlternatingBarShape(Doc, pathReinforcement));

            // The path gives a single RebarInSystem. It carries the hook type at end 0 and has no
            // hook at end 1.
            var bars = Assert.IsType<RebarInSystem>(ServicePathReinforcement.GetRebarInSystem(Doc, pathReinforcement).Single());
            Assert.Equal(model.HookType.Id, bars.GetHookTypeId(0));
            Assert.Equal(ElementId.InvalidElementId, bars.GetHookTypeId(1));

            // Releasing the system yields one standalone Rebar of the bar type, and deletes both
            // the path reinforcement and its RebarInSystem.
            var rebar = Assert.IsType<Rebar>(ServicePathReinforcement.RemovePathReinforcementSystem(Doc, pathReinforcement).Single());
            Assert.Equal(model.BarType.Id, rebar.GetTypeId());
            Assert.Null(Doc.GetElement(pathReinforcement.Id));
            Assert.Null(Doc.GetElement(bars.Id));
        }

        [Fact]
        public void RebarIsCreatedFreeFormFromCurvesFromCurvesAndShapeAndFromAShape()
        {
            DS.Curve[] u = { Model.Line(0, 500, 0, 0, 0, 0), Model.Line(0, 0, 0, 1000, 0, 0), Model.Line(1000, 0, 0, 1000, 500, 0) };
            DS.Curve[] beside = { Model.Line(0, 800, 0, 1000, 800, 0) };
            // Each curve loop becomes one bar position. The three-line U gives position 0 and the
            // line at Y = 800 mm gives position 1.
            var freeForm = ServiceRebar.CreateFreeForm(Doc, model.BarType, model.Host,
                new List<CurveLoopWrapper> { ServiceCurveLoopWrapper.FromListOfCurves(Doc, u), ServiceCurveLoopWrapper.FromListOfCurves(Doc, beside) });
            Assert.Equal(2, freeForm.NumberOfBarPositions);
            // GetCenterlineCurves returns internal feet, so Mm converts the coordinates before
            // they are compared in millimetres.
            IList<Curve> freeCurves = freeForm.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 0);
            Assert.Equal(3, freeCurves.Count);
            Assert.Equal(1000, Mm(freeCurves[1].GetEndPoint(1).X), 6);
            Assert.Equal(500, Mm(freeCurves[2].GetEndPoint(1).Y), 6);
            Curve besideCurve = freeForm.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 1).Single();
            Assert.Equal(800, Mm(besideCurve.GetEndPoint(0).Y), 6);
            Assert.Equal(1000, Mm(besideCurve.GetEndPoint(1).X), 6);

            var normal = DS.Vector.ByCoordinates(0, 1, 0);
            // The style is given by name, the bar type by id, and the hook type at the start with
            // none at the end. The start orientation is given as an enum and the end orientation
            // as a lower-case string.
            var fromCurves = ServiceRebar.CreateFromCurves(Doc, "StirrupTie", model.BarType.Id, model.HookType, null, model.Host, normal,
                new List<object> { Model.Line(0, 0, 0, 1000, 0, 0), Model.Line(1000, 0, 0, 1000, 0, 400) }, RebarHookOrientation.Left, "right");
            Assert.Equal(400, Mm(fromCurves.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 0)[1].GetEndPoint(1).Z), 6);
            RebarBendData bend = fromCurves.GetBendData();
            // The hooked start has a 90° hook angle and the unhooked end has 0. The end
            // orientation still comes back as Right from the string "right".
            Assert.Equal(90, bend.HookAngle0);
            Assert.Equal(0, bend.HookAngle1);
            Assert.Equal(RebarHookOrientation.Right, bend.HookOrient1);

            var loop = ServiceCurveLoopWrapper.FromListOfCurves(Doc, new List<DS.Curve> { Model.Line(0, 0, 300, 1200, 0, 300) });
            // Here the start hook is null and the end hook is given by id. So the bar has a hook
            // at end 1 and none at end 0.
            var fromShape = ServiceRebar.CreateFromCurvesAndShape(Doc, model.Shape, model.BarType, null, model.HookType.Id, model.Host, normal, loop, 0, 1);
            Curve shaped = fromShape.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 0).Single();
            Assert.Equal(1200, Mm(shaped.GetEndPoint(1).X), 6);
            Assert.Equal(model.HookType.Id, fromShape.GetHookTypeId(1));
            Assert.Equal(ElementId.InvalidElementId, fromShape.GetHookTypeId(0));

            // The shape is placed at origin (100,200,300) mm with X and Y as its axes. The bar
            // starts at the origin and its end keeps Y = 200, so it runs along X.
            var placed = ServiceRebar.CreateFromRebarShape(Doc, model.Shape.Id, model.BarType, model.Host, Model.Point(100, 200, 300),
                DS.Vector.ByCoordinates(1, 0, 0), DS.Vector.ByCoordinates(0, 1, 0));
            Curve placedLine = placed.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 0).Single();
            Assert.Equal(100, Mm(placedLine.GetEndPoint(0).X), 6);
            Assert.Equal(200, Mm(placedLine.GetEndPoint(0).Y), 6);
            Assert.Equal(300, Mm(placedLine.GetEndPoint(0).Z), 6);
            Assert.Equal(200, Mm(placedLine.GetEndPoint(1).Y), 6);
        }
    }
}
