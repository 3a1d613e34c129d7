/*
 * Wraps ReinforcementBarOrientation: four static methods return its values, and GetValue turns an
 * enum passed as object into an int using an EnumDescriptive built once from the enum's type.
 */
using Autodesk.Revit.DB.Structure;

namespace ServiceReinforcement
{
  internal class ServiceReinforcementBarOrientation
  {
    public static EnumDescriptive EnumDescriptive = EnumDescriptive.Create(typeof(ReinforcementBarOrientation));

    public static int GetValue(object enumValue) => EnumDescriptive.GetValue(enumValue);

    public static ReinforcementBarOrientation BottomOrInterior() => ReinforcementBarOrientation.BottomOrInterior;

    public static ReinforcementBarOrientation FarSide() => ReinforcementBarOrientation.FarSide;

    public static ReinforcementBarOrientation NearSide() => ReinforcementBarOrientation.NearSide;

    public static ReinforcementBarOrientation TopOrExterior() => ReinforcementBarOrientation.TopOrExterior;
  }  
}
