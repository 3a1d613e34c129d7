using System;
using System.Linq;

namespace ServiceReinforcement
{
    /// <summary>
    /// Maps a node's enum choice to the enum's integer value, which the services cast back to
    /// the Revit enum.
    /// </summary>
    public class EnumDescriptive
    {
        private readonly Type enumType;

        private EnumDescriptive(Type enumType)
        {
            this.enumType = enumType;
        }

        public static EnumDescriptive Create(Type enumType)
        {
            if (!enumType.IsEnum) throw new ArgumentException(enumType.Name + " is not an enum type.");
            return new EnumDescriptive(enumType);
        }

        /// <summary>
        /// Takes the enum value itself, its name in any case, or a number; anything else is
        /// rejected with an exception that lists the enum's names.
        /// </summary>
        public int GetValue(object enumValue)
        {
            switch (enumValue)
            {
                case Enum value when value.GetType() == enumType:
                    return Convert.ToInt32(value);
                case string name when Enum.GetNames(enumType).Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)):
                    return Convert.ToInt32(Enum.Parse(enumType, name, true));
                case int _:
                case long _:
                case double _:
                    return Convert.ToInt32(enumValue);
                default:
                    throw new ArgumentException("'" + enumValue + "' is not a " + enumType.Name + "; expected one of: " + string.Join(", ", Enum.GetNames(enumType)) + ".");
            }
        }
    }
}
