/*
 * Returns the Major and Minor WireDistributionDirection values, and maps an enum given as object
 * to an int through an EnumDescriptive built once from that enum type.
 */
using Autodesk.Revit.DB.Structure;

namespace ServiceReinforcement
{
    internal class ServiceWireDistributionDirection
    {
        public static EnumDescriptive EnumDescriptive = EnumDescriptive.Create(typeof(WireDistributionDirection));

        public static int GetValue(object enumValue) => EnumDescriptive.GetValue(enumValue);

        public static WireDistributionDirection Major() => WireDistributionDirection.Major;

        public static WireDistributionDirection Minor() => WireDistributionDirection.Minor;
    }
}
