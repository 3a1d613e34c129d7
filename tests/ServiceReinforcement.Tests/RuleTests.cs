/*
 * These tests cover the shared rules the services rely on. Transact scopes changes in a
 * transaction. ConvertingDataFactory resolves elements and ids and converts millimetres to and
 * from internal feet. The curve extension methods convert between DesignScript and Revit,
 * EnumDescriptive maps enum values, names and numbers, and the Maybe iterators run on one item or
 * on each item of a list. The error-path tests check both the exception type and message and that
 * the document is left without an open transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLGeometry;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.BLSystem.Iterator;
using BLSystemReinforcement.RevitWrappers;
using Xunit;
using DS = Autodesk.DesignScript.Geometry;

namespace ServiceReinforcement.Tests
{
    /// <summary>
    /// The rules and error paths the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        private readonly Model model = new Model();

        private Document Doc => model.Doc;

        [Fact]
        public void TransactRunsInsideAnOpenTransactionWithoutStartingAnother()
        {
            // The caller's transaction is already open when Transact.Using runs. The document
            // stays modifiable afterwards, and rolling back the outer transaction removes the
            // element. So Using neither committed nor closed a transaction of its own.
            var outer = new Transaction(Doc, "caller");
            outer.Start();
            Element added = null;
            Transact.Using(Doc, () => added = new Element(Doc));
            Assert.True(Doc.IsModifiable);
            outer.RollBack();
            Assert.Null(Doc.GetElement(added.Id));
        }

        [Fact]
        public void TransactRollsBackAndRethrowsWhenTheActionThrows()
        {
            Element added = null;
            // The action's own exception reaches the caller with its message. The element it added
            // is gone, and the document is not modifiable, so the transaction was rolled back and
            // closed.
            var thrown = Assert.Throws<InvalidOperationException>(() => Transact.Using(Doc, () =>
            {
                added = new Element(Doc);
                throw new InvalidOperationException("failed inside");
            }));
            Assert.Equal("failed inside", thrown.Message);
            Assert.Null(Doc.GetElement(added.Id));
            Assert.False(Doc.IsModifiable);
        }

        [Fact]
        public void TryGetRevitElementRejectsWhatIsNotAnElementOfTheExpectedTypeInThisDocument()
        {
            // A second Model gives an element from another document. Each bad input is rejected
            // with an ArgumentException that names the problem. A missing id shows the number, a
            // wrong type names both the found and the wanted class, and a string is echoed. A null
            // input gives an ArgumentNullException instead.
            var other = new Model();
            Assert.Contains("another document", Assert.Throws<ArgumentException>(() => ConvertingDataFactory.TryGetRevitElement<RebarBarType>(other.BarType, Doc)).Message);
            Assert.Contains("9999", Assert.Throws<ArgumentException>(() => ConvertingDataFactory.TryGetRevitElement<Element>(new ElementId(9999), Doc)).Message);
            var wrongType = Assert.Throws<ArgumentException>(() => ConvertingDataFactory.TryGetRevitElement<RebarBarType>(model.Shape.Id, Doc));
            Assert.Contains("RebarShape", wrongType.Message);
            Assert.Contains("RebarBarType", wrongType.Message);
            Assert.Contains("text", Assert.Throws<ArgumentException>(() => ConvertingDataFactory.TryGetRevitElement<Element>("text", Doc)).Message);
            Assert.Throws<ArgumentNullException>(() => ConvertingDataFactory.TryGetRevitElement<Element>(null, Doc));
        }

        [Fact]
        public void IntegerIdsResolveToTheirElement()
        {
            // Both int and long ids resolve to the same element object through the result's
            // Element property.
            Assert.Same(model.BarType, ConvertingDataFactory.TryGetRevitElement<RebarBarType>((int)model.BarType.Id.Value, Doc).Element);
            Assert.Same(model.BarType, ConvertingDataFactory.TryGetRevitElement<RebarBarType>(model.BarType.Id.Value, Doc).Element);
            Assert.Equal(model.Shape.Id, ConvertingDataFactory.TryGetElementId((int)model.Shape.Id.Value).Id);
        }

        [Fact]
        public void NullIdGivesNullOnlyWhenAllowed()
        {
            // Passing true as the second argument lets a null id give null. Leaving the flag out
            // behaves like false and throws.
            Assert.Null(ConvertingDataFactory.TryGetElementId(null, true));
            Assert.Throws<ArgumentNullException>(() => ConvertingDataFactory.TryGetElementId(null, false));
            Assert.Throws<ArgumentNullException>(() => ConvertingDataFactory.TryGetElementId(null));
        }

        [Fact]
        public void AreaReinforcementWithoutDirectionIsRejected()
        {
            var areaTypeId = ServiceAreaReinforcementType.CreateDefaultAreaReinforcementType(Doc);
            // A null direction fails with a plain Exception whose message is exactly "Invalid
            // direction".
            var thrown = Assert.Throws<Exception>(() => ServiceAreaReinforcement.Create(Doc, model.Host, null, areaTypeId, model.BarType, model.HookType));
            Assert.Equal("Invalid direction", thrown.Message);
        }

        [Fact]
        public void UnitConversionsUseMillimetresAndSquareMillimetres()
        {
            // One foot is 304.8 mm and one square foot is 304.8² = 92903.04 mm², so 152.4 mm
            // converts to 0.5 ft.
            Assert.Equal(304.8, ConvertingDataFactory.ConvertFromInternalInMM(1.0), 9);
            Assert.Equal(0.5, ConvertingDataFactory.ConvertToInternalInMM(152.4), 9);
            Assert.Equal(92903.04, ConvertingDataFactory.ConvertFromInternalInMMSQ(1.0), 6);
            // Points are scaled into feet, so 304.8 → 1 and 609.6 → 2. A vector keeps its length:
            // Z = 5 stays 5.
            var point = ConvertingDataFactory.TryGetOrSetDbXYZ(Model.Point(304.8, 609.6, 0)).XYZ;
            Assert.Equal(1, point.X, 9);
            Assert.Equal(2, point.Y, 9);
            var direction = ConvertingDataFactory.TryGetOrSetDbXYZ(DS.Vector.ByCoordinates(0, 0, 5)).XYZ;
            Assert.Equal(5, direction.Z, 9);
        }

        [Fact]
        public void LinesAndArcsRoundTripWithUnitScaling()
        {
            // With true, a 304.8 mm line becomes a 1 ft Revit line. BL_ToProtoType scales it back
            // to millimetres.
            var line = (Line)Model.Line(0, 0, 0, 304.8, 0, 0).BL_ToRevitType(true);
            Assert.Equal(1, line.GetEndPoint(1).X, 9);
            var lineBack = (DS.Line)line.BL_ToProtoType();
            Assert.Equal(304.8, lineBack.EndPoint.X, 9);

            // These three points give a half circle of radius 1000 mm, which is 1000/304.8 ft in
            // Revit. Back in DesignScript the midpoint is at Y = 1000 and the end at X = −1000, so
            // the sweep direction survives the round trip.
            var dsArc = DS.Arc.ByThreePoints(Model.Point(1000, 0, 0), Model.Point(0, 1000, 0), Model.Point(-1000, 0, 0));
            var arc = (Arc)dsArc.BL_ToRevitType(true);
            Assert.Equal(1000 / 304.8, arc.Radius, 9);
            var arcBack = (DS.Arc)arc.BL_ToProtoType();
            Assert.Equal(1000, arcBack.PointAtParameter(0.5).Y, 6);
            Assert.Equal(-1000, arcBack.EndPoint.X, 6);
        }

        /// <summary>
        /// A curve subclass that is neither a line nor an arc, used to reach the converter's error
        /// path for unknown curve kinds.
        /// </summary>
        private class Spline : DS.Curve
        {
            public override DS.Point StartPoint => Model.Point(0, 0, 0);
            public override DS.Point EndPoint => Model.Point(1, 1, 0);
            public override double Length => 2;
            public override DS.Point PointAtParameter(double param) => Model.Point(param, param * param, 0);
        }

        [Fact]
        public void AnUnsupportedCurveKindIsRejectedByName()
        {
            // The error message names the curve's type, so "Spline" appears in it.
            Assert.Contains("Spline", Assert.Throws<ArgumentException>(() => new Spline().BL_ToRevitType(true)).Message);
        }

        [Fact]
        public void EnumDescriptiveTakesValueNameOrNumberAndListsNamesOnError()
        {
            // GetValue accepts the enum value, its name in any case, or a long number. An unknown
            // name fails with a message that lists the valid names. A value from another enum type
            // is rejected.
            var descriptive = EnumDescriptive.Create(typeof(RebarLayoutRule));
            Assert.Equal((int)RebarLayoutRule.MaximumSpacing, descriptive.GetValue(RebarLayoutRule.MaximumSpacing));
            Assert.Equal((int)RebarLayoutRule.FixedNumber, descriptive.GetValue("fixednumber"));
            Assert.Equal(3, descriptive.GetValue(3L));
            var thrown = Assert.Throws<ArgumentException>(() => descriptive.GetValue("Diagonal"));
            Assert.Contains("MinimumClearSpacing", thrown.Message);
            Assert.Throws<ArgumentException>(() => descriptive.GetValue(RebarStyle.Standard));
        }

        [Fact]
        public void MaybeRunsOnOneItemOrEachItemOfAList()
        {
            var seen = new List<int>();
            // A single item is transformed and passed to the action once. A list is handled item
            // by item in order, so seen fills as 40, then 10, 20.
            Maybe.MaybeOneListNoReturn(4).ApplyActionsOnArgument(o => (int)o * 10).DefineAction(seen.Add).Iterate();
            Maybe.MaybeOneListNoReturn(new List<object> { 1, 2 }).ApplyActionsOnArgument(o => (int)o * 10).DefineAction(seen.Add).Iterate();
            Assert.Equal(new[] { 40, 10, 20 }, seen);
        }

        [Fact]
        public void MaybeTwoListPairsByPositionOrOneItemWithEach()
        {
            // Two single values give one sum, and two lists are paired by position. A single value
            // is combined with each list item in turn. Lists of unequal length fail.
            object Sum(object a, object b) => Maybe.MaybeTwoList<object, object, object>(a, b)
                .AlterArgument0(o => Convert.ToInt32(o)).AlterArgument1(o => Convert.ToInt32(o))
                .CallOnItem((x, y) => x + y).Iterate();
            Assert.Equal(3, Sum(1, 2));
            Assert.Equal(new List<object> { 11, 22 }, Sum(new List<object> { 1, 2 }, new List<object> { 10, 20 }));
            Assert.Equal(new List<object> { 101, 102 }, Sum(100, new List<object> { 1, 2 }));
            Assert.Throws<ArgumentException>(() => Sum(new List<object> { 1 }, new List<object> { 1, 2 }));
        }

        [Fact]
        public void FreeFormRebarWithABrokenLoopFailsNamingTheResult()
        {
            // An empty loop fails validation. The exception message is the validation result's
            // name, and no transaction is left open afterwards.
            var thrown = Assert.Throws<Exception>(() => ServiceRebar.CreateFreeForm(Doc, model.BarType, model.Host, new List<CurveLoopWrapper> { new CurveLoopWrapper() }));
            Assert.Equal(RebarFreeFormValidationResult.EmptyCurveLoop.ToString(), thrown.Message);
            Assert.False(Doc.IsModifiable);
        }

        [Fact]
        public void ContainerWithFewerNormalsThanLoopsFailsAndAddsNoItem()
        {
            // Two loops with only one normal fail with ArgumentOutOfRangeException, and the
            // container keeps no item from the loop that could be built.
            var container = ServiceRebarContainer.Create(Doc, model.Host);
            var loops = new CurveLoopWrapperCollection();
            loops.Append(ServiceCurveLoopWrapper.FromListOfCurves(Doc, new List<DS.Curve> { Model.Line(0, 0, 0, 1000, 0, 0) }));
            loops.Append(ServiceCurveLoopWrapper.FromListOfCurves(Doc, new List<DS.Curve> { Model.Line(0, 0, 200, 1000, 0, 200) }));
            var normals = ServiceNormalCollection.FromListOfNormals(new List<DS.Vector> { DS.Vector.ByCoordinates(0, 1, 0) });
            Assert.Throws<ArgumentOutOfRangeException>(() => ServiceRebarContainer.AppendItemFromCurvesAndShape(Doc, container, model.Shape, model.BarType, null, null, normals, loops, "Left", "Right"));
            Assert.Equal(0, ServiceRebarContainer.ItemsCount(Doc, container));
        }

        [Fact]
        public void ContainerGivesOneItemPerCurveForASingleCurveAndForCollections()
        {
            var container = ServiceRebarContainer.Create(Doc, model.Host);
            var normal = DS.Vector.ByCoordinates(0, 1, 0);
            // A single curve passed as an object adds exactly one item.
            ServiceRebarContainer.AppendItemFromCurvesAndShape(Doc, container, model.Shape, model.BarType, null, null, normal, (object)Model.Line(0, 0, 0, 1000, 0, 0), "Left", "Right");
            Assert.Equal(1, ServiceRebarContainer.ItemsCount(Doc, container));

            // Rectangle gives four curves, so first holds two and second holds three. One item per
            // curve adds 2 + 3 = 5, which makes 6 with the earlier one.
            var first = ServiceCurveCollection.FromListOfCurves(Doc, Model.Rectangle(1000, 500).Take(2).ToList());
            var second = ServiceCurveCollection.FromListOfCurves(Doc, Model.Rectangle(1000, 500).Skip(1).ToList());
            var collections = ServiceCurveCollectionCollection.Create(new List<CurveCollection> { first, second });
            ServiceRebarContainer.AppendItemFromCurvesAndShape(Doc, container, model.Shape, model.BarType, null, null, normal, collections, "Left", "Right");
            Assert.Equal(6, ServiceRebarContainer.ItemsCount(Doc, container));
        }

        [Fact]
        public void HookAnglesAreWholeDegrees()
        {
            // Hook angles are stored as whole degrees. 134.6 is rounded to 135, not cut to 134,
            // and 90 stays 90.
            var bendData = ServiceRebarBendData.CreateDefault(Doc);
            ServiceRebarBendData.SetHookAngle0(Doc, bendData, 90);
            ServiceRebarBendData.SetHookAngle1(Doc, bendData, 134.6);
            Assert.Equal(90, bendData.HookAngle0);
            Assert.Equal(90, ServiceRebarBendData.GetHookAngle0(Doc, bendData));
            Assert.Equal(135, ServiceRebarBendData.GetHookAngle1(Doc, bendData));
        }

        [Fact]
        public void AreaReinforcementInsideCurvesKeepsTheCallersType()
        {
            // When an area type is passed together with boundary curves, the new element keeps
            // exactly that type id.
            var areaTypeId = ServiceAreaReinforcementType.CreateDefaultAreaReinforcementType(Doc);
            var area = ServiceAreaReinforcement.Create(Doc, model.Host, Model.Rectangle(3000, 2000), areaTypeId, DS.Vector.ByCoordinates(1, 0, 0), model.BarType, model.HookType);
            Assert.Equal(areaTypeId, area.GetTypeId());
        }
    }
}
