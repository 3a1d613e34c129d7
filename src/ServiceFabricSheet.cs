/*
 * Exposes Revit fabric sheet operations to callers that pass loosely typed objects. Every method
 * first resolves its object arguments against the given document through ConvertingDataFactory, as
 * elements or as element ids, and then calls the matching FabricSheet member. Curves come back as
 * Dynamo geometry through ConvertToDsCurves, and loops come back wrapped in a new
 * CurveLoopWrapper. Creation and setters run their Revit call inside a lambda passed to
 * Transact.Using with the same document, while getters read directly. Lengths cross in millimetres
 * and are converted at each call, and the two small classes at the end map layout pattern and
 * alignment enums to ints.
 */
using Autodesk.DesignScript.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.RevitWrappers;
using System;
using System.Collections.Generic;

namespace ServiceReinforcement
{
    /// <summary>
    /// Stateless holder of static methods; each call resolves its own inputs again, so no element
    /// is cached between calls.
    /// </summary>
    class ServiceFabricSheet
    {
        #region Methods

        /// <summary>
        /// Builds a sheet on a host given as an element. The host is resolved as a full Element,
        /// but the sheet type is resolved only to an ElementId, because the Revit call takes the
        /// type by id.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.FabricSheet Create(Autodesk.Revit.DB.Document doc, object hostElement, object fabricSheetType)
        {
            // Both arguments are resolved before Transact.Using is entered, so only the Revit call
            // itself runs inside the lambda.
            oRevitElement<Autodesk.Revit.DB.Element> hostElement_ = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Element>(hostElement, doc);
            Autodesk.Revit.DB.Element hostElementDb = hostElement_.Element;

            oRevitElement<Autodesk.Revit.DB.ElementId> fabricSheetType_ = ConvertingDataFactory.TryGetElementId(fabricSheetType, false);
            Autodesk.Revit.DB.ElementId fabricSheetTypeId = fabricSheetType_.Id;


            // Seeded with null because an assignment inside a lambda does not count as definite
            // assignment for the return below; the method returns whatever the lambda stored, or
            // null if it never ran.
            Autodesk.Revit.DB.Structure.FabricSheet fabricSheet = null;
            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                // The Revit factory call is placed inside the lambda given to Transact.Using, so
                // the new sheet is created within that call rather than directly against the
                // document.
                fabricSheet = Autodesk.Revit.DB.Structure.FabricSheet.Create(doc, hostElementDb, fabricSheetTypeId);
            });

            return fabricSheet;
        }

        /// <summary>
        /// Overload that takes the host only as an id, plus an outline loop. Both the host and the
        /// type go through TryGetElementId with the same false flag, so neither is loaded as an
        /// element here.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.FabricSheet Create(Autodesk.Revit.DB.Document doc, object concreteHostElementId, object fabricSheetType, BLSystemReinforcement.RevitWrappers.CurveLoopWrapper curveLoopWrapper)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.ElementId> concreteHostElementId_ = ConvertingDataFactory.TryGetElementId(concreteHostElementId, false);
            Autodesk.Revit.DB.ElementId concreteHostElementIdDb = concreteHostElementId_.Id;

            oRevitElement<Autodesk.Revit.DB.ElementId> fabricSheetType_ = ConvertingDataFactory.TryGetElementId(fabricSheetType, false);
            Autodesk.Revit.DB.ElementId fabricSheetTypeId = fabricSheetType_.Id;

            //Actual method
            Autodesk.Revit.DB.Structure.FabricSheet fabricSheet = null;
            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                // GetLoop is evaluated as an argument inside the lambda, so the loop is produced
                // only once Transact.Using runs the creation.
                fabricSheet = Autodesk.Revit.DB.Structure.FabricSheet.Create(
                doc,
                concreteHostElementIdDb,
                fabricSheetTypeId,
                curveLoopWrapper.GetLoop()
                );
            });

            return fabricSheet;
        }

        /// <summary>
        /// Read-only, so there is no Transact.Using call; each call builds a fresh CurveLoopWrapper
        /// around the loop Revit returns.
        /// </summary>
        public static BLSystemReinforcement.RevitWrappers.CurveLoopWrapper GetBendProfile(Autodesk.Revit.DB.Document doc, object FabricSheet)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.FabricSheet> FabricSheet_ = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.FabricSheet>(FabricSheet, doc);
            Autodesk.Revit.DB.Structure.FabricSheet FabricSheetDb = FabricSheet_.Element;

            //Actual
            Autodesk.Revit.DB.CurveLoop BendProfile = FabricSheetDb.GetBendProfile();

            //Result
            return new CurveLoopWrapper(BendProfile);
        }

        /// <summary>
        /// Same path as GetBendProfile and differs only in calling GetBendProfileWithFillets, the
        /// loop that includes fillets.
        /// </summary>
        public static BLSystemReinforcement.RevitWrappers.CurveLoopWrapper GetBendProfileWithFillets(Autodesk.Revit.DB.Document doc, object FabricSheet)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.FabricSheet> FabricSheet_ = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.FabricSheet>(FabricSheet, doc);
            Autodesk.Revit.DB.Structure.FabricSheet FabricSheetDb = FabricSheet_.Element;

            //Actual
            Autodesk.Revit.DB.CurveLoop BendProfileWithFillets = FabricSheetDb.GetBendProfileWithFillets();

            //Result
            return new CurveLoopWrapper(BendProfileWithFillets);
        }

        /// <summary>
        /// Returns the centrelines for the sheet without a direction filter; the Revit curve list
        /// is converted item by item into Dynamo curves before it is returned.
        /// </summary>
        public static IList<Autodesk.DesignScript.Geometry.Curve> GetWireCenterlines(Autodesk.Revit.DB.Document doc, object FabricSheet)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.FabricSheet> FabricSheet_ = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.FabricSheet>(FabricSheet, doc);
            Autodesk.Revit.DB.Structure.FabricSheet FabricSheetDb = FabricSheet_.Element;

            //Actual
            IList<Autodesk.Revit.DB.Curve> WireCenterlines = FabricSheetDb.GetWireCenterlines();

            //Return to Dynamo
            IList<Autodesk.DesignScript.Geometry.Curve> Results = ConvertingDataFactory.ConvertToDsCurves(WireCenterlines);

            //Result
            return Results;
        }

        /// <summary>
        /// The direction arrives as any object and is turned into an int by
        /// ServiceWireDistributionDirection.GetValue, then cast to WireDistributionDirection. A C#
        /// enum cast accepts any int, so a value that names no member is passed on to Revit
        /// unchanged.
        /// </summary>
        public static IList<Autodesk.DesignScript.Geometry.Curve> GetWireCenterlines(Autodesk.Revit.DB.Document doc, object FabricSheet, object wireDistributionDirection)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.FabricSheet> FabricSheet_ = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.FabricSheet>(FabricSheet, doc);
            Autodesk.Revit.DB.Structure.FabricSheet FabricSheetDb = FabricSheet_.Element;

            //Convert wireDistributionDirection: int
            int wireDistributionDirectionInt = ServiceWireDistributionDirection.GetValue(wireDistributionDirection);

            //Actual
            IList<Autodesk.Revit.DB.Curve> WireCenterlines = FabricSheetDb.GetWireCenterlines((WireDistributionDirection)wireDistributionDirectionInt);

            //Return to Dynamo
            IList<Autodesk.DesignScript.Geometry.Curve> Results = ConvertingDataFactory.ConvertToDsCurves(WireCenterlines);

            //Result
            return Results;
        }

        /// <summary>
        /// Replaces the bend profile with the wrapped loop inside a transaction.
        /// </summary>
        public static void SetBendProfile(Autodesk.Revit.DB.Document doc, object FabricSheet, BLSystemReinforcement.RevitWrappers.CurveLoopWrapper curveLoopWrapper)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.FabricSheet> FabricSheet_ = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.FabricSheet>(FabricSheet, doc);
            Autodesk.Revit.DB.Structure.FabricSheet FabricSheetDb = FabricSheet_.Element;

            //Actual Method
            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                // GetLoop is called inside the lambda, so the replacement loop is built while the
                // change is being applied.
                FabricSheetDb.SetBendProfile(curveLoopWrapper.GetLoop());
            });
        }

        /// <summary>
        /// The two overloads named BentFabricLongitudinalCutLength are told apart by parameter
        /// count: this one with two arguments reads the property, and the one with a length writes
        /// it. The stored internal value is converted to millimetres on the way out.
        /// </summary>
        public static double BentFabricLongitudinalCutLength(Autodesk.Revit.DB.Document doc, object FabricSheet)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.FabricSheet> FabricSheet_ = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.FabricSheet>(FabricSheet, doc);
            Autodesk.Revit.DB.Structure.FabricSheet FabricSheetDb = FabricSheet_.Element;

            //Result
            return ConvertingDataFactory.ConvertFromInternalInMM(FabricSheetDb.BentFabricLongitudinalCutLength);
        }

        /// <summary>
        /// Writes the cut length from millimetres inside a transaction.
        /// </summary>
        public static void BentFabricLongitudinalCutLength(Autodesk.Revit.DB.Document doc, object FabricSheet, double lengthMM)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.FabricSheet> FabricSheet_ = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.FabricSheet>(FabricSheet, doc);
            Autodesk.Revit.DB.Structure.FabricSheet FabricSheetDb = FabricSheet_.Element;

            //Actual
            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                // The millimetre input is converted to internal units inside the lambda, just
                // before assignment, mirroring the conversion in the reading overload.
                FabricSheetDb.BentFabricLongitudinalCutLength = ConvertingDataFactory.ConvertToInternalInMM(lengthMM);
            });

        }

        /// <summary>
        /// Reads the cover offset and converts it from internal units to millimetres; no
        /// Transact.Using call is made for the read.
        /// </summary>
        public static double CoverOffset(Autodesk.Revit.DB.Document doc, object FabricSheet)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.FabricSheet> FabricSheet_ = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.FabricSheet>(FabricSheet, doc);
            Autodesk.Revit.DB.Structure.FabricSheet FabricSheetDb = FabricSheet_.Element;

            //Result
            return ConvertingDataFactory.ConvertFromInternalInMM(FabricSheetDb.CoverOffset);

        }
        /// <summary>
        /// Writing overload of CoverOffset: it takes millimetres, converts them to internal units
        /// and assigns the property inside Transact.Using.
        /// </summary>
        public static void CoverOffset(Autodesk.Revit.DB.Document doc, object FabricSheet, double lengthMM)
        {
            //Get Element
            oRevitElement<Autodesk.Revit.DB.Structure.FabricSheet> FabricSheet_ = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.FabricSheet>(FabricSheet, doc);
            Autodesk.Revit.DB.Structure.FabricSheet FabricSheetDb = FabricSheet_.Element;

            //Actual
            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                FabricSheetDb.CoverOffset = ConvertingDataFactory.ConvertToInternalInMM(lengthMM);
            });
        }

        #endregion
    }

    /// <summary>
    /// Maps FabricSheetLayoutPattern values for callers that cannot name the enum directly.
    /// </summary>
    class ServiceFabricSheetLayoutPattern
    {
        #region Static Fields

        /// <summary>
        /// Static descriptor built from the enum type before the class's static members are first
        /// used, and consulted by every GetValue call.
        /// </summary>
        static public EnumDescriptive EnumDescriptive = EnumDescriptive.Create(typeof(Autodesk.Revit.DB.Structure.FabricSheetLayoutPattern));

        #endregion

        #region Methods

        /// <summary>
        /// Turns an arbitrary object into the enum's integer value through the shared descriptor;
        /// callers cast the int back to the enum.
        /// </summary>
        public static int GetValue(object enumValue) => EnumDescriptive.GetValue(enumValue);

        /// <summary>
        /// This member and the four below each return one enum member unchanged, so a caller can
        /// pick a value by calling a method.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.FabricSheetLayoutPattern ActualSpacing() => Autodesk.Revit.DB.Structure.FabricSheetLayoutPattern.ActualSpacing;
        public static Autodesk.Revit.DB.Structure.FabricSheetLayoutPattern FixedNumber() => Autodesk.Revit.DB.Structure.FabricSheetLayoutPattern.FixedNumber;
        public static Autodesk.Revit.DB.Structure.FabricSheetLayoutPattern MaximumSpacing() => Autodesk.Revit.DB.Structure.FabricSheetLayoutPattern.MaximumSpacing;
        public static Autodesk.Revit.DB.Structure.FabricSheetLayoutPattern NumberWithSpacing() => Autodesk.Revit.DB.Structure.FabricSheetLayoutPattern.NumberWithSpacing;
        public static Autodesk.Revit.DB.Structure.FabricSheetLayoutPattern QuantitativeSpacing() => Autodesk.Revit.DB.Structure.FabricSheetLayoutPattern.QuantitativeSpacing;
        #endregion
    }

    /// <summary>
    /// Same pattern as the layout pattern helper, applied to FabricSheetAlignment.
    /// </summary>
    class ServiceFabricSheetAlignment
    {
        #region Static Fields

        /// <summary>
        /// Descriptor for FabricSheetAlignment, built once and shared by GetValue.
        /// </summary>
        static public EnumDescriptive EnumDescriptive = EnumDescriptive.Create(typeof(Autodesk.Revit.DB.Structure.FabricSheetAlignment));

        #endregion 
        
        #region Methods
        /// <summary>
        /// Converts an object to the alignment's int value through the shared descriptor.
        /// </summary>
        public static int GetValue(object enumValue) => EnumDescriptive.GetValue(enumValue);
        /// <summary>
        /// This member and the three below each return one alignment member unchanged.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.FabricSheetAlignment NullAlignment() => Autodesk.Revit.DB.Structure.FabricSheetAlignment.NullAlignment;
        public static Autodesk.Revit.DB.Structure.FabricSheetAlignment StartingEdgeAlignment() => Autodesk.Revit.DB.Structure.FabricSheetAlignment.StartingEdgeAlignment;
        public static Autodesk.Revit.DB.Structure.FabricSheetAlignment EndingEdgeAlignment() => Autodesk.Revit.DB.Structure.FabricSheetAlignment.EndingEdgeAlignment;
        public static Autodesk.Revit.DB.Structure.FabricSheetAlignment BothEdgesAlignment() => Autodesk.Revit.DB.Structure.FabricSheetAlignment.BothEdgesAlignment;
        #endregion
    }
}
