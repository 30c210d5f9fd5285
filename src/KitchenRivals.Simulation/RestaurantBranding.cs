/*
 * Maps stored branding choices to palette colors and logos, and cleans up restaurant names. Color
 * and logo keys are normalized to one of the fixed entries or to the defaults. Index lookups fall
 * back to a default entry, so unknown or out-of-range values resolve instead of throwing. The key,
 * label and color arrays are parallel: one index selects matching entries in each, so they must
 * keep the same order and length. SanitizeName limits what players type, and Monogram derives up
 * to two initials from a name.
 */
using System;
using System.Text;
using UnityEngine;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class RestaurantBrandingState
    {
        /// <summary>
        /// A new state starts on the default color and logo keys.
        /// </summary>
        public string colorKey = RestaurantBranding.DefaultKey;
        public string logoKey = RestaurantBranding.DefaultLogoKey;
    }

    public static class RestaurantBranding
    {
        public const string CityName = "Marisol";
        public const string DefaultRestaurantName = "My Restaurant";
        public const string DefaultKey = "flame";
        public const string DefaultLogoKey = "logo2";
        public const int NameCharacterLimit = 24;

        private static readonly string[] Keys =
        { "flame", "amber", "emerald", "ruby", "sky", "plum" };
        private static readonly string[] Labels =
        { "FLAME", "AMBER", "EMERALD", "RUBY", "SKY", "PLUM" };
        private static readonly Color[] Colors =
        {
            new Color(0.976f, 0.451f, 0.086f, 1f),
            new Color(0.961f, 0.620f, 0.071f, 1f),
            new Color(0.063f, 0.725f, 0.506f, 1f),
            new Color(0.937f, 0.267f, 0.267f, 1f),
            new Color(0.220f, 0.741f, 0.973f, 1f),
            new Color(0.659f, 0.333f, 0.969f, 1f)
        };

        private static readonly string[] LogoKeys =
        { "logo1", "logo2", "logo3", "logo4", "logo5" };
        private static readonly string[] LogoLabels =
        { "LOGO 1", "LOGO 2", "LOGO 3", "LOGO 4", "LOGO 5" };

        /// <summary>
        /// The count comes from the key array, so the label and color arrays need the same length.
        /// </summary>
        public static int PaletteCount => Keys.Length;

        public static string PaletteKey(int index)
        {
            return index >= 0 && index < Keys.Length ? Keys[index] : DefaultKey;
        }

        public static string PaletteLabel(int index)
        {
            return index >= 0 && index < Labels.Length ? Labels[index] : Labels[0];
        }

        public static Color PaletteColor(int index)
        {
            return index >= 0 && index < Colors.Length ? Colors[index] : Colors[0];
        }

        public static int PaletteIndexOf(string colorKey)
        {
            // Normalizing first makes the lookup ignore case and surrounding spaces: ' Ruby '
            // resolves to index 3, and an unknown key becomes 'flame' at index 0.
            var normalized = NormalizeKey(colorKey);
            for (var i = 0; i < Keys.Length; i++)
            { if (Keys[i] == normalized) { return i; } }
            return 0;
        }

        public static Color Color(string colorKey)
        {
            return PaletteColor(PaletteIndexOf(colorKey));
        }

        public static int LogoCount => LogoKeys.Length;

        public static string LogoKey(int index)
        {
            return index >= 0 && index < LogoKeys.Length ? LogoKeys[index] : DefaultLogoKey;
        }

        public static string LogoLabel(int index)
        {
            return index >= 0 && index < LogoLabels.Length ? LogoLabels[index] : LogoLabels[0];
        }

        public static int LogoIndexOf(string logoKey)
        {
            // An unknown logo key normalizes to the default 'logo2', so unrecognized input returns
            // index 1.
            var normalized = NormalizeLogoKey(logoKey);
            for (var i = 0; i < LogoKeys.Length; i++)
            { if (LogoKeys[i] == normalized) { return i; } }
            return 0;
        }

        public static string NormalizeLogoKey(string logoKey)
        {
            if (string.IsNullOrWhiteSpace(logoKey)) { return DefaultLogoKey; }
            var value = logoKey.Trim();
            for (var i = 0; i < LogoKeys.Length; i++)
            { if (string.Equals(LogoKeys[i], value, StringComparison.OrdinalIgnoreCase)) { return LogoKeys[i]; } }
            return DefaultLogoKey;
        }

        public static string NormalizeKey(string colorKey)
        {
            if (string.IsNullOrWhiteSpace(colorKey)) { return DefaultKey; }
            var value = colorKey.Trim();
            // Matching ignores case but returns the stored spelling, so 'EMERALD' is saved as
            // 'emerald'.
            for (var i = 0; i < Keys.Length; i++)
            { if (string.Equals(Keys[i], value, StringComparison.OrdinalIgnoreCase)) { return Keys[i]; } }
            return DefaultKey;
        }

        public static bool IsNameCharacter(char c)
        {
            return char.IsLetterOrDigit(c) || c == '-' || c == '\'' || c == '&' || c == '.' ||
                   c == '!';
        }

        /// <summary>
        /// Keeps letters, digits and the allowed punctuation, collapses whitespace runs into one
        /// space, trims both ends and stops at 24 characters. Example: '  Big   Pot! ' becomes 'Big
        /// Pot!'.
        /// </summary>
        public static string SanitizeName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) { return string.Empty; }

            var sanitized = new StringBuilder(NameCharacterLimit);
            var pendingSpace = false;
            foreach (var rawCharacter in name)
            {
                if (char.IsWhiteSpace(rawCharacter))
                {
                    // A space is queued only after some text, so leading whitespace is dropped. A
                    // space is written only before the next kept character, so trailing whitespace
                    // never appears.
                    pendingSpace = sanitized.Length > 0;
                    continue;
                }

                if (!IsNameCharacter(rawCharacter)) { continue; }
                if (pendingSpace)
                {
                    // A queued space needs room for itself and one more character, so a cut-off
                    // name never ends in a space.
                    if (sanitized.Length + 2 > NameCharacterLimit) { break; }
                    sanitized.Append(' ');
                    pendingSpace = false;
                }
                else if (sanitized.Length + 1 > NameCharacterLimit) { break; }
                sanitized.Append(rawCharacter);
            }
            return sanitized.ToString();
        }

        public static void EnsureDefaults(RestaurantProfile profile)
        {
            if (profile == null) { return; }
            // Creates missing branding, then rewrites both keys to their stored spelling so later
            // lookups match directly.
            profile.branding ??= new RestaurantBrandingState();
            profile.branding.colorKey = NormalizeKey(profile.branding.colorKey);
            profile.branding.logoKey = NormalizeLogoKey(profile.branding.logoKey);
        }

        /// <summary>
        /// Splits on spaces, tabs and name punctuation. One word gives its first two letters or
        /// digits; more words give the first letter of each of the first two. 'Blue Fork' gives
        /// 'BF', 'Bistro' gives 'BI', and a blank name gives 'KR'. A word with no letters or digits
        /// adds nothing, so the result can be one letter.
        /// </summary>
        public static string Monogram(string restaurantName)
        {
            if (string.IsNullOrWhiteSpace(restaurantName)) { return "KR"; }
            var words = restaurantName.Split(
                new[] { ' ', '\t', '-', '\'', '’', '&', '.' },
                StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) { return "KR"; }
            if (words.Length == 1)
            {
                var only = Letters(words[0]);
                if (only.Length == 0) { return "KR"; }
                return (only.Length == 1 ? only : only.Substring(0, 2)).ToUpperInvariant();
            }

            var first = FirstLetter(words[0]);
            var second = FirstLetter(words[1]);
            var combined = first + second;
            return combined.Length == 0 ? "KR" : combined.ToUpperInvariant();
        }

        private static string Letters(string word)
        {
            return Filter(word);
        }

        private static string FirstLetter(string word)
        {
            var filtered = Filter(word);
            return filtered.Length > 0 ? filtered.Substring(0, 1) : string.Empty;
        }

        /// <summary>
        /// Keeps only letters and digits, so characters the split leaves inside a word, such as
        /// '!', are dropped.
        /// </summary>
        private static string Filter(string word)
        {
            var builder = new StringBuilder();
            foreach (var character in word)
            { if (char.IsLetterOrDigit(character)) { builder.Append(character); } }
            return builder.ToString();
        }
    }
}
