/*
 * Supplies the four RebarPresentationMode values and converts an enum object to an int through a
 * static EnumDescriptive. ServiceRebarContainerItem.SetPresentationMode casts that int back to
 * RebarPresentationMode, so the cast relies on it matching the enum's underlying value.
 */
using Autodesk.Revit.DB.Structure;

namespace ServiceReinforcement
{
    internal static class ServiceRebarPresentationMode
    {
        public static EnumDescriptive EnumDescriptive = EnumDescriptive.Create(typeof(RebarPresentationMode));

        public static int GetValue(object enumValue) => EnumDescriptive.GetValue(enumValue);

        public static RebarPresentationMode RebarPresentationMode_All() => Autodesk.Revit.DB.Structure.RebarPresentationMode.All;

        public static RebarPresentationMode RebarPresentationMode_FirstLast() => Autodesk.Revit.DB.Structure.RebarPresentationMode.FirstLast;

        public static RebarPresentationMode RebarPresentationMode_Middle() => Autodesk.Revit.DB.Structure.RebarPresentationMode.Middle;

        public static RebarPresentationMode RebarPresentationMode_Select() => Autodesk.Revit.DB.Structure.RebarPresentationMode.Select;
    }
}
