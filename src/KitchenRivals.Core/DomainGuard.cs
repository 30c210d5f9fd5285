using System;

namespace KitchenRivals.Core
{
    /// <summary>
    /// Argument checks shared by the definitions' Validate methods; each throws on a bad value.
    /// </summary>
    public static class DomainGuard
    {
        /// <summary>
        /// Returns the value unchanged, so callers can assign the checked result.
        /// </summary>
        public static string Required(string value, string name)
        {
            if (string.IsNullOrWhiteSpace(value))
            { throw new ArgumentException($"A value for '{name}' is required.", name); }
            return value;
        }

        public static void NonNegative(int value, string name)
        {
            if (value < 0)
            { throw new ArgumentOutOfRangeException(name, value, $"'{name}' cannot be negative."); }
        }

        /// <summary>
        /// Both bounds are allowed values.
        /// </summary>
        public static void InRange(float value, float minimum, float maximum, string name)
        {
            if (value < minimum || value > maximum)
            { throw new ArgumentOutOfRangeException(name, value, $"'{name}' must be between {minimum} and {maximum}."); }
        }
    }
}
