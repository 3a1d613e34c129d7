/*
 * Exposes Revit's MultiplanarOption enum to callers. One EnumDescriptive built from the enum type
 * is shared by GetValue to map incoming values, and two helpers return the
 * IncludeAllMultiplanarCurves and IncludeOnlyPlanarCurves members directly.
 */
using BLSystemReinforcement;
using BLSystemReinforcement.BLSystem;

namespace ServiceReinforcement
{
    internal class ServiceMultiplanarOption
    {
        public static EnumDescriptive EnumDescriptive =
            EnumDescriptive.Create(typeof(Autodesk.Revit.DB.Structure.MultiplanarOption));

        public static int GetValue(object enumValue) => EnumDescriptive.GetValue(enumValue);

        public static Autodesk.Revit.DB.Structure.MultiplanarOption MultiplanarOption_IncludeAllMultiplanarCurves() =>
            Autodesk.Revit.DB.Structure.MultiplanarOption.IncludeAllMultiplanarCurves;

        public static Autodesk.Revit.DB.Structure.MultiplanarOption MultiplanarOption_IncludeOnlyPlanarCurves() =>
            Autodesk.Revit.DB.Structure.MultiplanarOption.IncludeOnlyPlanarCurves;
    }
}
