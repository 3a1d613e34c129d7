/*
 * Exposes Revit's DistributionType values, and GetValue maps an enum passed as object to an int
 * through an EnumDescriptive built once from DistributionType.
 */
using Autodesk.Revit.DB.Structure;

namespace ServiceReinforcement
{
    internal class ServiceDistributionType
    {
        public static EnumDescriptive EnumDescriptive = EnumDescriptive.Create(typeof(DistributionType));

        public static int GetValue(object enumValue) => EnumDescriptive.GetValue(enumValue);

        public static DistributionType Uniform() => DistributionType.Uniform;

        public static DistributionType VaryingLength() => DistributionType.VaryingLength;
    }
}
