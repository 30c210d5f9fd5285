/*
 * Tests for restaurant branding. They cover name cleaning, monograms, palette and logo keys with
 * their labels and colours, and fallbacks when the profile's branding is missing or unknown. The
 * profile's Brand properties are read after EnsureDefaults and the key setters have run, so the
 * tests check what the profile reports as well as the static helpers.
 */
using KitchenRivals.Simulation;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class BrandingTests
    {
        [Fact]
        public void Branding_SanitisesNamesAndGivesMonogramsAndKeys()
        {
            var name = RestaurantBranding.SanitizeName("  Blue   Fork!! <b>  ");
            // Branding starts as null, so EnsureDefaults must create it before the keys can be
            // set.
            var profile = new RestaurantProfile { restaurantName = name, branding = null };
            RestaurantBranding.EnsureDefaults(profile);
            profile.branding.colorKey = RestaurantBranding.PaletteKey(3);
            profile.branding.logoKey = RestaurantBranding.LogoKey(4);

            Assert.Equal("Blue Fork!! b", profile.DisplayName);
            Assert.Equal("BF", profile.BrandMonogram);
            // Logo index 4 gives key "logo5", so logo keys and labels count from one while indexes
            // count from zero.
            Assert.Equal(("ruby", "logo5", 4), (profile.BrandColorKey, profile.BrandLogoKey, profile.BrandLogoIndex));
            Assert.Equal(0.937f, profile.BrandColor.r);
            // PaletteIndexOf ignores surrounding spaces and letter case, so " Ruby " finds the
            // same entry as "ruby".
            Assert.Equal("RUBY", RestaurantBranding.PaletteLabel(RestaurantBranding.PaletteIndexOf(" Ruby ")));
            Assert.Equal("LOGO 5", RestaurantBranding.LogoLabel(profile.BrandLogoIndex));
            Assert.Equal((6, 5), (RestaurantBranding.PaletteCount, RestaurantBranding.LogoCount));
        }

        [Fact]
        public void SanitizeName_KeepsTwentyFourCharactersAndNeverEndsInASpace()
        {
            // A 26-letter name is cut to its first 24 characters.
            Assert.Equal("abcdefghijklmnopqrstuvwx", RestaurantBranding.SanitizeName("abcdefghijklmnopqrstuvwxyz"));
            // Cutting at 24 characters leaves a trailing space, which is trimmed, giving 23
            // characters.
            Assert.Equal("abcdefghijklmnopqrstuvw", RestaurantBranding.SanitizeName("abcdefghijklmnopqrstuvw yz"));
            Assert.Equal(string.Empty, RestaurantBranding.SanitizeName(" \t "));
        }

        /// <summary>
        /// Two words give their first letters, one word gives its first two letters in capitals,
        /// and an empty name falls back to "KR". The apostrophe in "Jo's" starts a new word, which
        /// is why that case gives "JS".
        /// </summary>
        [Theory]
        [InlineData("Ramen", "RA")]
        [InlineData("Jo's Diner", "JS")]
        [InlineData("x", "X")]
        [InlineData("?? !! Later", "KR")]
        [InlineData("   ", "KR")]
        public void Monogram_UsesTwoWordsOrTwoLettersOrFallsBack(string restaurantName, string monogram)
        {
            Assert.Equal(monogram, RestaurantBranding.Monogram(restaurantName));
        }

        [Fact]
        public void UnknownKeys_FallBackToTheDefaults()
        {
            // A known colour key in capitals is lowered and kept, while the unknown logo key is
            // replaced. A blank name reads as "My Restaurant".
            var profile = new RestaurantProfile { restaurantName = " ", branding = new RestaurantBrandingState { colorKey = "EMERALD", logoKey = "logo9" } };
            RestaurantBranding.EnsureDefaults(profile);

            Assert.Equal(("emerald", "logo2"), (profile.branding.colorKey, profile.branding.logoKey));
            Assert.Equal(("My Restaurant", "MR"), (profile.DisplayName, profile.BrandMonogram));
            // Out-of-range indexes do not throw. PaletteKey(6) is one past the last of six
            // palettes, and LogoKey(-1) falls back to "logo2".
            Assert.Equal(("flame", "logo2"), (RestaurantBranding.PaletteKey(6), RestaurantBranding.LogoKey(-1)));
            Assert.Equal(0, RestaurantBranding.PaletteIndexOf("teal"));
            Assert.Equal(RestaurantBranding.LogoIndexOf(RestaurantBranding.DefaultLogoKey), RestaurantBranding.LogoIndexOf("teal"));
            // A null key gets the same colour as palette index 0.
            Assert.Equal(RestaurantBranding.PaletteColor(0).g, RestaurantBranding.Color(null).g);
        }
    }
}
