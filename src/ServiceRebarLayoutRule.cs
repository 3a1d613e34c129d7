using Autodesk.Revit.DB.Structure;

namespace ServiceReinforcement
{
    /// <summary>
    /// Gives nodes selectable RebarLayoutRule values, which each of the layout setters above
    /// matches.
    /// </summary>
    internal static class ServiceRebarLayoutRule
    {
        public static EnumDescriptive EnumDescriptive = EnumDescriptive.Create(typeof(RebarLayoutRule));

        /// <summary>
        /// Turns a node's enum choice into its integer value so callers can cast it back to
        /// RebarLayoutRule.
        /// </summary>
        public static int GetValue(object enumValue) => EnumDescriptive.GetValue(enumValue);

        /// <summary>
        /// Only one position will always be used.
        /// </summary>
        public static object Single() => RebarLayoutRule.Single;

        /// <summary>
        /// A fixed number of bar positions. Any spacing will be disregarded.
        /// </summary>
        public static object FixedNumber() => RebarLayoutRule.FixedNumber;

        /// <summary>
        /// The maximum spacing of the bars shall be given.
        /// </summary>
        public static object MaximumSpacing() => RebarLayoutRule.MaximumSpacing;

        /// <summary>
        /// A fixed number of bar positions with equal spacing between them.
        /// </summary>
        public static object NumberWithSpacing() => RebarLayoutRule.NumberWithSpacing;

        /// <summary>
        /// The minimum clear spacing of the bars shall be given.
        /// </summary>
        public static object MinimumClearSpacing() => RebarLayoutRule.MinimumClearSpacing;
    }
}
