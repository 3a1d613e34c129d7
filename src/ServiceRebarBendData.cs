/*
 * Wraps Revit RebarBendData for callers that pass loosely typed objects, and supplies enum helpers
 * for RebarStyle, RebarDeformationType and RebarHookOrientation. Create resolves the bar type and
 * both hook types as elements, turns style and orientations into ints through the helpers'
 * GetValue and casts them back, and then constructs the bend data inside Transact.Using. Each
 * getter and setter first resolves the bend data through ConvertingDataFactory.TryGetRevitElement
 * with the document, then reads or writes one property. Lengths and radii cross in millimetres and
 * angles in degrees, and none of the setters call Transact.Using. Members suffixed 0 and 1 come in
 * matching pairs that differ only in the property they touch.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;
using BLSystemReinforcement.RevitWrappers;
using System;

namespace ServiceReinforcement
{
    /// <summary>
    /// Stateless static methods that resolve their bend data argument again on every call.
    /// </summary>
    class ServiceRebarBendData
    {
        #region Methods

        /// <summary>
        /// Runs the parameterless RebarBendData constructor inside Transact.Using; the document is
        /// used only to open that call. The object assigned in the lambda is returned, or null if
        /// the lambda did not run.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarBendData CreateDefault(Autodesk.Revit.DB.Document doc)
        {
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = null;
            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                dbRebarBendData = new Autodesk.Revit.DB.Structure.RebarBendData();
            });
            return dbRebarBendData;
        }

        /// <summary>
        /// Builds bend data from six loosely typed inputs. Element-like inputs are resolved through
        /// the document, and enum-like inputs go through their helper's GetValue, before the
        /// constructor runs.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarBendData Create(Autodesk.Revit.DB.Document doc, object rebarBarType, object rebarHookType0, object rebarHookType1, object rebarStyle, object rebarHookOrientation0, object rebarHookOrientation1)
        {
            // The bar type and both hook types are resolved as elements, not ids, because the
            // constructor takes the type objects themselves.
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBarType> rebarBarTypeW = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBarType>(rebarBarType, doc);
            Autodesk.Revit.DB.Structure.RebarBarType dbrebarBarType = rebarBarTypeW.Element;

            oRevitElement<Autodesk.Revit.DB.Structure.RebarHookType> RebarHookType0 = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(rebarHookType0, doc);
            Autodesk.Revit.DB.Structure.RebarHookType dbRebarHookType0 = RebarHookType0.Element;

            oRevitElement<Autodesk.Revit.DB.Structure.RebarHookType> RebarHookType1 = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarHookType>(rebarHookType1, doc);
            Autodesk.Revit.DB.Structure.RebarHookType dbRebarHookType1 = RebarHookType1.Element;

            // Each enum input becomes an int through its helper and is cast back to the Revit
            // enum. Style uses ServiceRebarStyle, and both orientations use
            // ServiceRebarHookOrientation. An int that names no member still casts without error.
            Autodesk.Revit.DB.Structure.RebarStyle dbRebarStyle = (Autodesk.Revit.DB.Structure.RebarStyle)ServiceRebarStyle.GetValue(rebarStyle);
            Autodesk.Revit.DB.Structure.RebarHookOrientation dbRebarHookOrientation0 = (Autodesk.Revit.DB.Structure.RebarHookOrientation)ServiceRebarHookOrientation.GetValue(rebarHookOrientation0);
            Autodesk.Revit.DB.Structure.RebarHookOrientation dbRebarHookOrientation1 = (Autodesk.Revit.DB.Structure.RebarHookOrientation)ServiceRebarHookOrientation.GetValue(rebarHookOrientation1);
            // Seeded with null because assignment inside the lambda does not satisfy definite
            // assignment for the return.
            Autodesk.Revit.DB.Structure.RebarBendData rebarBendData = null;
            BLSystemReinforcement.Transact.Using(doc, () =>
            {
                // Argument order matters: bar type, start hook type, end hook type, style, then
                // start and end orientation, so swapping the hook pairs would swap the ends.
                rebarBendData = new Autodesk.Revit.DB.Structure.RebarBendData(dbrebarBarType, dbRebarHookType0, dbRebarHookType1, dbRebarStyle, dbRebarHookOrientation0, dbRebarHookOrientation1);
            });
            return rebarBendData;
        }

        /// <summary>
        /// Reads BarDiameter, which is held in internal units, and converts it to millimetres for
        /// the caller.
        /// </summary>
        public static double GetBarDiameterInMM(Autodesk.Revit.DB.Document doc, object rebarBendData)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Result
            return ConvertingDataFactory.ConvertFromInternalInMM(dbRebarBendData.BarDiameter);
        }

        /// <summary>
        /// Converts the millimetre input to internal units and assigns it straight to the resolved
        /// object, without calling Transact.Using, unlike the creation methods above.
        /// </summary>
        public static void SetBarDiameterInMM(Autodesk.Revit.DB.Document doc, object rebarBendData, double BarDiameterInMM)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Set Variable to Element
            dbRebarBendData.BarDiameter = ConvertingDataFactory.ConvertToInternalInMM(BarDiameterInMM);
        }

        /// <summary>
        /// Reads BendRadius and returns it in millimetres through the same conversion as the
        /// diameter getter.
        /// </summary>
        public static double GetBendRadiusInMM(Autodesk.Revit.DB.Document doc, object rebarBendData)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Result
            return ConvertingDataFactory.ConvertFromInternalInMM(dbRebarBendData.BendRadius);
        }

        /// <summary>
        /// Writes BendRadius after converting from millimetres, and, like the other setters here,
        /// without calling Transact.Using.
        /// </summary>
        public static void SetBendRadiusInMM(Autodesk.Revit.DB.Document doc, object rebarBendData, double bendRadiusInMM)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Set Variable to Element
            dbRebarBendData.BendRadius = ConvertingDataFactory.ConvertToInternalInMM(bendRadiusInMM);
        }

        /// <summary>
        /// Returns the start hook angle in whole degrees, as it is stored.
        /// </summary>
        public static double GetHookAngle0(Autodesk.Revit.DB.Document doc, object rebarBendData)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Result
            return dbRebarBendData.HookAngle0;
        }

        /// <summary>
        /// Stores the start hook angle in degrees. The value is rounded to the nearest whole
        /// number and then cast to an int, because the property is an integer.
        /// </summary>
        public static void SetHookAngle0(Autodesk.Revit.DB.Document doc, object rebarBendData, double angleInDegrees)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Set Variable to Element
            // Math.Round with zero digits uses banker's rounding here, so a value of 2.5
            // becomes 2 and 3.5 becomes 4.
            dbRebarBendData.HookAngle0 = (int)Math.Round(angleInDegrees, 0);
        }

        /// <summary>
        /// Returns the end hook angle as it is stored, like the start hook angle.
        /// </summary>
        public static double GetHookAngle1(Autodesk.Revit.DB.Document doc, object rebarBendData)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Result
            return dbRebarBendData.HookAngle1;
        }

        /// <summary>
        /// Uses the same rounding as SetHookAngle0 before the int cast, so 89.7 stores 90 and 44.5
        /// stores 44.
        /// </summary>
        public static void SetHookAngle1(Autodesk.Revit.DB.Document doc, object rebarBendData, double angleInDegrees)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Set Variable to Element
            dbRebarBendData.HookAngle1 = (int)Math.Round(angleInDegrees, 0);
        }

        /// <summary>
        /// Reads HookBendRadius and converts it from internal units to millimetres; the name
        /// carries no unit suffix, but the result is in millimetres all the same.
        /// </summary>
        public static double GetHookBendRadius(Autodesk.Revit.DB.Document doc, object rebarBendData)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Result
            return ConvertingDataFactory.ConvertFromInternalInMM(dbRebarBendData.HookBendRadius);
        }

        /// <summary>
        /// Takes millimetres, converts them to internal units and assigns them to HookBendRadius.
        /// </summary>
        public static void SetHookBendRadius(Autodesk.Revit.DB.Document doc, object rebarBendData, double valueInMm)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Set Variable to Element
            dbRebarBendData.HookBendRadius = ConvertingDataFactory.ConvertToInternalInMM(valueInMm);
        }

        /// <summary>
        /// Reads the start hook length and returns it in millimetres.
        /// </summary>
        public static double GetHookLength0(Autodesk.Revit.DB.Document doc, object rebarBendData)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Result
            return ConvertingDataFactory.ConvertFromInternalInMM(dbRebarBendData.HookLength0);
        }

        /// <summary>
        /// Writes the start hook length from millimetres. Only HookLength0 changes, and the end
        /// hook length is left as it was.
        /// </summary>
        public static void SetHookLength0(Autodesk.Revit.DB.Document doc, object rebarBendData, double valueInMm)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Set Variable to Element
            dbRebarBendData.HookLength0 = ConvertingDataFactory.ConvertToInternalInMM(valueInMm);
        }

        /// <summary>
        /// Reads the end hook length in millimetres, matching GetHookLength0.
        /// </summary>
        public static double GetHookLength1(Autodesk.Revit.DB.Document doc, object rebarBendData)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Result
            return ConvertingDataFactory.ConvertFromInternalInMM(dbRebarBendData.HookLength1);
        }

        /// <summary>
        /// Writes HookLength1 from millimetres, matching SetHookLength0.
        /// </summary>
        public static void SetHookLength1(Autodesk.Revit.DB.Document doc, object rebarBendData, double valueInMm)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Set Variable to Element
            dbRebarBendData.HookLength1 = ConvertingDataFactory.ConvertToInternalInMM(valueInMm);
        }

        /// <summary>
        /// Returns the Revit enum value directly, while the matching setter accepts any object and
        /// converts it, so the read and write types differ.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarHookOrientation GetRebarHookOrientation0(Autodesk.Revit.DB.Document doc, object rebarBendData)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Result
            return dbRebarBendData.HookOrient0;
        }

        /// <summary>
        /// The input goes through ServiceRebarHookOrientation.GetValue to an int and is then cast
        /// to RebarHookOrientation before assignment to HookOrient0.
        /// </summary>
        public static void SetRebarHookOrientation0(Autodesk.Revit.DB.Document doc, object rebarBendData, object rebarHookOrientation)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Set Variable to Element
            dbRebarBendData.HookOrient0 = (Autodesk.Revit.DB.Structure.RebarHookOrientation)ServiceRebarHookOrientation.GetValue(rebarHookOrientation);
        }

        /// <summary>
        /// End-side counterpart of GetRebarHookOrientation0, reading HookOrient1.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarHookOrientation GetRebarHookOrientation1(Autodesk.Revit.DB.Document doc, object rebarBendData)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Result
            return dbRebarBendData.HookOrient1;
        }

        /// <summary>
        /// End-side counterpart of SetRebarHookOrientation0, converting through the same helper and
        /// writing HookOrient1.
        /// </summary>
        public static void SetRebarHookOrientation1(Autodesk.Revit.DB.Document doc, object rebarBendData, object rebarHookOrientation)
        {
            //Element
            oRevitElement<Autodesk.Revit.DB.Structure.RebarBendData> RebarBendData = ConvertingDataFactory.TryGetRevitElement<Autodesk.Revit.DB.Structure.RebarBendData>(rebarBendData, doc);
            Autodesk.Revit.DB.Structure.RebarBendData dbRebarBendData = RebarBendData.Element;

            //Set Variable to Element
            dbRebarBendData.HookOrient1 = (Autodesk.Revit.DB.Structure.RebarHookOrientation)ServiceRebarHookOrientation.GetValue(rebarHookOrientation);
        }

        #endregion
    }

    /// <summary>
    /// Enum helper for RebarStyle; its GetValue is what Create uses for the style argument.
    /// </summary>
    class ServiceRebarStyle
    {
        #region Static Fields

        /// <summary>
        /// Descriptor built from the RebarStyle type before the class's static members are first
        /// used, and shared by every GetValue call.
        /// </summary>
        static public EnumDescriptive EnumDescriptive = EnumDescriptive.Create(typeof(Autodesk.Revit.DB.Structure.RebarStyle));

        #endregion
        #region Methods

        /// <summary>
        /// Converts an object to the RebarStyle int through the shared descriptor.
        /// </summary>
        public static int GetValue(object enumValue) => EnumDescriptive.GetValue(enumValue);

        /// <summary>
        /// Returns the Standard member unchanged; StirrupTie below does the same for its member.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarStyle Standard()
        {
            return Autodesk.Revit.DB.Structure.RebarStyle.Standard;
        }

        public static Autodesk.Revit.DB.Structure.RebarStyle StirrupTie()
        {
            return Autodesk.Revit.DB.Structure.RebarStyle.StirrupTie;
        }

        #endregion
    }

    /// <summary>
    /// Enum helper for RebarDeformationType, with the same layout as the style helper.
    /// </summary>
    class ServiceRebarDeformationType
    {
        #region Static Fields

        /// <summary>
        /// Descriptor for RebarDeformationType, built once and used by GetValue.
        /// </summary>
        static public EnumDescriptive EnumDescriptive = EnumDescriptive.Create(typeof(Autodesk.Revit.DB.Structure.RebarDeformationType));

        #endregion

        #region Methods

        /// <summary>
        /// Converts an object to the deformation type's int value.
        /// </summary>
        public static int GetValue(object enumValue) => EnumDescriptive.GetValue(enumValue);

        /// <summary>
        /// Returns Deformed unchanged; Plain below does the same for its member.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarDeformationType Deformed()
        {
            return Autodesk.Revit.DB.Structure.RebarDeformationType.Deformed;
        }

        public static Autodesk.Revit.DB.Structure.RebarDeformationType Plain()
        {
            return Autodesk.Revit.DB.Structure.RebarDeformationType.Plain;
        }
        #endregion

    }

    /// <summary>
    /// Enum helper for RebarHookOrientation, used by Create and both orientation setters.
    /// </summary>
    class ServiceRebarHookOrientation
    {
        #region Static Fields

        /// <summary>
        /// Descriptor for RebarHookOrientation shared by every conversion in this file.
        /// </summary>
        static public EnumDescriptive EnumDescriptive = EnumDescriptive.Create(typeof(Autodesk.Revit.DB.Structure.RebarHookOrientation));

        #endregion

        #region Methods
        /// <summary>
        /// Converts an object to the orientation's int, which the callers above cast back to
        /// RebarHookOrientation.
        /// </summary>
        public static int GetValue(object enumValue) => EnumDescriptive.GetValue(enumValue);
        /// <summary>
        /// Returns Left unchanged; Right below does the same for its member.
        /// </summary>
        public static Autodesk.Revit.DB.Structure.RebarHookOrientation Left() => Autodesk.Revit.DB.Structure.RebarHookOrientation.Left;
        public static Autodesk.Revit.DB.Structure.RebarHookOrientation Right() => Autodesk.Revit.DB.Structure.RebarHookOrientation.Right;
        #endregion
    }

}
