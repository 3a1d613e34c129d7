/*
 * Lets callers that hold loosely typed objects work with a Revit FabricSheetType. Each method
 * first resolves the object to the element through ConvertingDataFactory.TryGetRevitElement, then
 * either reads a property or makes a change. Lengths enter and leave in millimetres:
 * ConvertToInternalInMM converts them on the way in and ConvertFromInternalInMM on the way out,
 * while reinforcement areas use the square conversion. Every change, from creating a default type
 * to the layout and lap splice setters, runs inside Transact.Using, whereas reads touch the
 * element directly without a transaction. No state is kept between calls.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;
using Document = Autodesk.Revit.DB.Document;

namespace ServiceReinforcement
{
    /// <summary>
    /// Holds only static helpers, and every method takes the Document so the sheet type object can
    /// be resolved against it.
    /// </summary>
    internal class ServiceFabricSheetType
    {
        /// <summary>
        /// Creates a default sheet type; the new id leaves the Transact.Using lambda through the
        /// captured local, so the value returned is whatever the lambda assigned.
        /// </summary>
        public static ElementId CreateDefaultFabricSheetType(Document doc)
        {
            ElementId fabricSheetTypeId = null;
            Transact.Using(doc, () =>
            {
                fabricSheetTypeId = FabricSheetType.CreateDefaultFabricSheetType(doc);
            });
            return fabricSheetTypeId;
        }

        /// <summary>
        /// Returns the Revit IsCustom flag boxed as object rather than bool; it is only a read, so
        /// no transaction is opened.
        /// </summary>
        public static object IsCustom(Document document, object fabricSheetType)
        {
            var fabricSheetTypeDb = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, document).Element;
            return fabricSheetTypeDb.IsCustom();
        }

        /// <summary>
        /// Looks up a single wire: ServiceWireDistributionDirection.GetValue maps the direction
        /// argument, and the result is cast to the Revit WireDistributionDirection enum. wireIndex
        /// goes through unchanged, so its valid range is whatever the sheet type holds in that
        /// direction. No transaction is opened for this read.
        /// </summary>
        public static object GetWireItem(Document doc, object fabricSheetType, int wireIndex, object wireDistributionDirection)
        {
            var fabricSheetTypeDb = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element;
            var wireDistributionDirectionDb = ServiceWireDistributionDirection.GetValue(wireDistributionDirection);
            return fabricSheetTypeDb.GetWireItem(wireIndex, (WireDistributionDirection)wireDistributionDirectionDb);
        }

        /// <summary>
        /// In this major-direction layout by actual spacing, the overhang argument belongs to the
        /// minor direction, matching the order FabricSheetType.SetMajorLayoutAsActualSpacing
        /// expects. For example, overallWidthMM 2400, minorStartOverhangMM 25 and spacingMM 150
        /// each go through ConvertToInternalInMM separately and are then handed to Revit together.
        /// </summary>
        public static void SetMajorLayoutAsActualSpacing(Document doc, object fabricSheetType, double overallWidthMM, double minorStartOverhangMM, double spacingMM)
        {
            var fst = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element;
            double overallWidth = ConvertingDataFactory.ConvertToInternalInMM(overallWidthMM);
            double minorStartOverhang = ConvertingDataFactory.ConvertToInternalInMM(minorStartOverhangMM);
            double spacing = ConvertingDataFactory.ConvertToInternalInMM(spacingMM);
            // Only the Revit setter runs inside the transaction; resolution and conversion happen
            // before it, so a failure there throws before any change is attempted.
            Transact.Using(doc, () =>
            {
                fst.SetMajorLayoutAsActualSpacing(overallWidth, minorStartOverhang, spacing);
            });
        }

        /// <summary>
        /// This fixed-count variant converts both minor overhangs and passes numberOfWires as a
        /// plain count without conversion; no spacing is supplied.
        /// </summary>
        public static void SetMajorLayoutAsFixedNumber(Document doc, object fabricSheetType, double overallWidthMM, double minorStartOverhangMM, double minorEndOverhangMM, int numberOfWires)
        {
            double overallWidth = ConvertingDataFactory.ConvertToInternalInMM(overallWidthMM);
            double minorStartOverhang = ConvertingDataFactory.ConvertToInternalInMM(minorStartOverhangMM);
            double minorEndOverhang = ConvertingDataFactory.ConvertToInternalInMM(minorEndOverhangMM);
            var fst = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element;
            Transact.Using(doc, () =>
            {
                fst.SetMajorLayoutAsFixedNumber(overallWidth, minorStartOverhang, minorEndOverhang, numberOfWires);
            });
        }

        /// <summary>
        /// The maximum-spacing variant takes both minor overhangs and a spacing, four lengths in
        /// all, each converted from millimetres before the transaction opens.
        /// </summary>
        public static void SetMajorLayoutAsMaximumSpacing(Document doc, object fabricSheetType, double overallWidthMM, double minorStartOverhangMM, double minorEndOverhangMM, double spacingMM)
        {
            double overallWidth = ConvertingDataFactory.ConvertToInternalInMM(overallWidthMM);
            double minorStartOverhang = ConvertingDataFactory.ConvertToInternalInMM(minorStartOverhangMM);
            double minorEndOverhang = ConvertingDataFactory.ConvertToInternalInMM(minorEndOverhangMM);
            double spacing = ConvertingDataFactory.ConvertToInternalInMM(spacingMM);
            var fst = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element;
            Transact.Using(doc, () =>
            {
                fst.SetMajorLayoutAsMaximumSpacing(overallWidth, minorStartOverhang, minorEndOverhang, spacing);
            });
        }

        /// <summary>
        /// The count-with-spacing variant takes only the minor start overhang, together with the
        /// integer wire count and a millimetre spacing.
        /// </summary>
        public static void SetMajorLayoutAsNumberWithSpacing(Document doc, object fabricSheetType, double overallWidthMM, double minorStartOverhangMM, int numberOfWires, double spacingMM)
        {
            double overallWidth = ConvertingDataFactory.ConvertToInternalInMM(overallWidthMM);
            double minorStartOverhang = ConvertingDataFactory.ConvertToInternalInMM(minorStartOverhangMM);
            double spacing = ConvertingDataFactory.ConvertToInternalInMM(spacingMM);
            var fst = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element;
            Transact.Using(doc, () =>
            {
                fst.SetMajorLayoutAsNumberWithSpacing(overallWidth, minorStartOverhang, numberOfWires, spacing);
            });
        }

        /// <summary>
        /// The minor-direction setters mirror the major ones, but their overhang arguments are the
        /// major-direction overhangs, again in the order FabricSheetType expects. Conversion comes
        /// before the element lookup and the transaction.
        /// </summary>
        public static void SetMinorLayoutAsActualSpacing(Document doc, object fabricSheetType, double overallWidthMM, double majorStartOverhangMM, double spacingMM)
        {
            double overallWidth = ConvertingDataFactory.ConvertToInternalInMM(overallWidthMM);
            double majorStartOverhang = ConvertingDataFactory.ConvertToInternalInMM(majorStartOverhangMM);
            double spacing = ConvertingDataFactory.ConvertToInternalInMM(spacingMM);
            var fst = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element;
            Transact.Using(doc, () =>
            {
                fst.SetMinorLayoutAsActualSpacing(overallWidth, majorStartOverhang, spacing);
            });
        }

        /// <summary>
        /// This fixed-count minor layout converts the major start and end overhangs and passes
        /// numberOfWires through as is.
        /// </summary>
        public static void SetMinorLayoutAsFixedNumber(Document doc, object fabricSheetType, double overallWidthMM, double majorStartOverhangMM, double majorEndOverhangMM, int numberOfWires)
        {
            double overallWidth = ConvertingDataFactory.ConvertToInternalInMM(overallWidthMM);
            double majorStartOverhang = ConvertingDataFactory.ConvertToInternalInMM(majorStartOverhangMM);
            double majorEndOverhang = ConvertingDataFactory.ConvertToInternalInMM(majorEndOverhangMM);
            var fst = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element;
            Transact.Using(doc, () =>
            {
                fst.SetMinorLayoutAsFixedNumber(overallWidth, majorStartOverhang, majorEndOverhang, numberOfWires);
            });
        }

        /// <summary>
        /// This maximum-spacing minor layout takes both major overhangs and a spacing, all
        /// converted from millimetres.
        /// </summary>
        public static void SetMinorLayoutAsMaximumSpacing(Document doc, object fabricSheetType, double overallWidthMM, double majorStartOverhangMM, double majorEndOverhangMM, double spacingMM)
        {
            double overallWidth = ConvertingDataFactory.ConvertToInternalInMM(overallWidthMM);
            double majorStartOverhang = ConvertingDataFactory.ConvertToInternalInMM(majorStartOverhangMM);
            double majorEndOverhang = ConvertingDataFactory.ConvertToInternalInMM(majorEndOverhangMM);
            double spacing = ConvertingDataFactory.ConvertToInternalInMM(spacingMM);
            var fst = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element;
            Transact.Using(doc, () =>
            {
                fst.SetMinorLayoutAsMaximumSpacing(overallWidth, majorStartOverhang, majorEndOverhang, spacing);
            });
        }

        /// <summary>
        /// This count-with-spacing minor layout takes one major start overhang, an unconverted wire
        /// count and a millimetre spacing.
        /// </summary>
        public static void SetMinorLayoutAsNumberWithSpacing(Document doc, object fabricSheetType, double overallWidthMM, double majorStartOverhangMM, int numberOfWires, double spacingMM)
        {
            double overallWidth = ConvertingDataFactory.ConvertToInternalInMM(overallWidthMM);
            double majorStartOverhang = ConvertingDataFactory.ConvertToInternalInMM(majorStartOverhangMM);
            double spacing = ConvertingDataFactory.ConvertToInternalInMM(spacingMM);
            var fst = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element;
            Transact.Using(doc, () =>
            {
                fst.SetMinorLayoutAsNumberWithSpacing(overallWidth, majorStartOverhang, numberOfWires, spacing);
            });
        }

        /// <summary>
        /// The getters from here on read straight from the resolved element with no transaction and
        /// convert each length back to millimetres, the same unit the setters take.
        /// </summary>
        public static double MajorEndOverhang(Document doc, object fabricSheetType)
        {
            var val = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MajorEndOverhang;
            return ConvertingDataFactory.ConvertFromInternalInMM(val);
        }

        /// <summary>
        /// Returns the major lap splice length in millimetres; the overload further down with a
        /// value parameter writes it.
        /// </summary>
        public static double MajorLapSpliceLength(Document doc, object fabricSheetType)
        {
            var val = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MajorLapSpliceLength;
            return ConvertingDataFactory.ConvertFromInternalInMM(val);
        }

        /// <summary>
        /// Wire counts are integers and are returned without unit conversion.
        /// </summary>
        public static int MajorNumberOfWires(Document doc, object fabricSheetType)
        {
            return ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MajorNumberOfWires;
        }

        /// <summary>
        /// Areas use ConvertFromInternalInMMSQ, a square-unit conversion, instead of the length
        /// conversion the other getters use.
        /// </summary>
        public static double MajorReinforcementArea(Document doc, object fabricSheetType)
        {
            var val = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MajorReinforcementArea;
            return ConvertingDataFactory.ConvertFromInternalInMMSQ(val);
        }

        public static double MajorSpacing(Document doc, object fabricSheetType)
        {
            var val = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MajorSpacing;
            return ConvertingDataFactory.ConvertFromInternalInMM(val);
        }

        public static double MajorStartOverhang(Document doc, object fabricSheetType)
        {
            var val = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MajorStartOverhang;
            return ConvertingDataFactory.ConvertFromInternalInMM(val);
        }

        /// <summary>
        /// The minor-direction getters follow the same pattern as the major ones: resolve, read,
        /// and convert lengths to millimetres.
        /// </summary>
        public static double MinorEndOverhang(Document doc, object fabricSheetType)
        {
            var val = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MinorEndOverhang;
            return ConvertingDataFactory.ConvertFromInternalInMM(val);
        }

        public static double MinorLapSpliceLength(Document doc, object fabricSheetType)
        {
            var val = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MinorLapSpliceLength;
            return ConvertingDataFactory.ConvertFromInternalInMM(val);
        }

        public static int MinorNumberOfWires(Document doc, object fabricSheetType)
        {
            return ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MinorNumberOfWires;
        }

        /// <summary>
        /// The minor reinforcement area is converted with the square-unit helper, like the major
        /// one.
        /// </summary>
        public static double MinorReinforcementArea(Document doc, object fabricSheetType)
        {
            var val = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MinorReinforcementArea;
            return ConvertingDataFactory.ConvertFromInternalInMMSQ(val);
        }

        public static double MinorSpacing(Document doc, object fabricSheetType)
        {
            var val = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MinorSpacing;
            return ConvertingDataFactory.ConvertFromInternalInMM(val);
        }

        public static double MinorStartOverhang(Document doc, object fabricSheetType)
        {
            var val = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MinorStartOverhang;
            return ConvertingDataFactory.ConvertFromInternalInMM(val);
        }

        /// <summary>
        /// Overall sheet dimensions are read and converted to millimetres like the other lengths.
        /// </summary>
        public static double OverallLength(Document doc, object fabricSheetType)
        {
            var val = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.OverallLength;
            return ConvertingDataFactory.ConvertFromInternalInMM(val);
        }

        public static double OverallWidth(Document doc, object fabricSheetType)
        {
            var val = ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.OverallWidth;
            return ConvertingDataFactory.ConvertFromInternalInMM(val);
        }

        /// <summary>
        /// These lap splice setters write inside a transaction, like the layout setters.
        /// </summary>
        public static void MajorLapSpliceLength(Document doc, object fabricSheetType, double value)
        {
            // This overload of the getter above is told apart by the extra value parameter. Unlike
            // the layout setters, it resolves the sheet type inside the Transact.Using lambda
            // rather than before it, and converts only the millimetre value beforehand.
            double internalVal = ConvertingDataFactory.ConvertToInternalInMM(value);
            Transact.Using(doc, () =>
            {
                ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MajorLapSpliceLength = internalVal;
            });
        }

        /// <summary>
        /// The minor counterpart of the setter above converts the value before the transaction and
        /// looks up the element inside it.
        /// </summary>
        public static void MinorLapSpliceLength(Document doc, object fabricSheetType, double value)
        {
            double internalVal = ConvertingDataFactory.ConvertToInternalInMM(value);
            Transact.Using(doc, () =>
            {
                ConvertingDataFactory.TryGetRevitElement<FabricSheetType>(fabricSheetType, doc).Element.MinorLapSpliceLength = internalVal;
            });
        }
    }
}
