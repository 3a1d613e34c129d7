/*
 * Gives callers the two FabricLocation values, and GetValue turns an enum passed as object into an
 * int through an EnumDescriptive created once from FabricLocation's type.
 */
using Autodesk.Revit.DB.Structure;

namespace ServiceReinforcement
{
    internal class ServiceFabricLocation
    {
        public static EnumDescriptive EnumDescriptive = EnumDescriptive.Create(typeof(FabricLocation));

        public static int GetValue(object enumValue) => EnumDescriptive.GetValue(enumValue);

        public static FabricLocation BottomOrInternal() => FabricLocation.BottomOrInternal;

        public static FabricLocation TopOrExternal() => FabricLocation.TopOrExternal;
    }
}
