/*
 * Checks that TryLoadJson upgrades saves from schema versions 1 to 5 to version 6, keeping the
 * shared fields and filling defaults where a version lacked them. ProfileJson builds one version's
 * profile text, and SaveFile wraps it with a checksum that ProfileRepositoryTests.Checksum
 * computes over that exact text. Each theory runs once per entry in Versions. The second theory
 * edits the profile after hashing, to show that a mismatched checksum is refused at every version.
 */
using KitchenRivals.Persistence;
using Xunit;

namespace KitchenRivals.Tests
{
    /// <summary>
    /// Each file is written as its schema version wrote it: that version's fields in their order, as
    /// compact JSON, hashed, inside the envelope.
    /// </summary>
    public sealed class OlderSaveTests
    {
        /// <summary>
        /// Identical for every version and spliced in as literal text, so the checksum covers
        /// exactly these characters.
        /// </summary>
        private const string Settings =
            "\"settings\":{\"masterVolume\":1.0,\"musicVolume\":0.8,\"soundEffectsVolume\":1.0,\"textScale\":1.0," +
            "\"subtitlesEnabled\":true,\"screenShakeEnabled\":true,\"reducedMotion\":false,\"colorVisionMode\":0,\"tutorialEnabled\":true}";

        /// <summary>
        /// Version 6, the target of the upgrade, is not among them.
        /// </summary>
        public static readonly TheoryData<int> Versions = new TheoryData<int> { 5, 4, 3, 2, 1 };

        private static string ProfileJson(int version)
        {
            // Version 5 carries both branding keys, version 4 only the color and versions 1 to 3
            // none; the first theory expects the gaps to come back as "flame" and "logo2".
            var branding = version == 5 ? ",\"branding\":{\"colorKey\":\"ruby\",\"logoKey\":\"logo4\"}"
                : version == 4 ? ",\"branding\":{\"colorKey\":\"ruby\"}" : string.Empty;
            // Fields are joined in a fixed order with no whitespace, and the checksum is taken
            // over this string, so any change of order or spacing needs a new hash. Version 2 adds
            // the location, zones and themes; version 3 adds a null locationPerks.
            return "{\"schemaVersion\":" + version + ",\"profileId\":\"old\",\"restaurantName\":\"Old Diner\"" + branding +
                   ",\"currentDay\":4,\"coins\":321" + (version >= 2 ? ",\"selectedLocationId\":\"harbor\"" : string.Empty) +
                   ",\"neighborhoodRank\":7,\"unlockedRecipeIds\":[\"soup\"],\"ownedEquipmentIds\":[\"stove\"],\"ownedUpgradeIds\":[]," +
                   "\"placedEquipment\":[{\"instanceId\":\"stove-1\",\"equipmentId\":\"stove\",\"gridX\":2,\"gridY\":3,\"quarterTurns\":1}]" +
                   (version >= 2 ? ",\"layoutZones\":[{\"gridX\":1,\"gridY\":1,\"type\":1}],\"floorThemeId\":\"marble\",\"wallThemeId\":\"brick\"" : string.Empty) +
                   (version >= 3 ? ",\"locationPerks\":null" : string.Empty) +
                   ",\"culinaryPrestige\":0.25,\"citizenPreference\":0.5,\"layoutGridVersion\":2,\"employees\":[]," +
                   "\"menu\":[{\"recipeId\":\"soup\",\"price\":12,\"enabled\":true}],\"completedTutorialSteps\":[]," + Settings + "}";
        }

        private static string SaveFile(int version, string profileJson, string checksum) =>
            "{\"schemaVersion\":" + version + ",\"checksum\":\"" + checksum + "\",\"profile\":" + profileJson + "}";

        [Theory]
        [MemberData(nameof(Versions))]
        public void TryLoadJson_UpgradesEachOlderSchema(int version)
        {
            var json = ProfileJson(version);

            Assert.True(ProfileRepository.TryLoadJson(SaveFile(version, json, ProfileRepositoryTests.Checksum(json)), out var profile));
            Assert.Equal(6, profile.schemaVersion);
            Assert.Equal(("Old Diner", 4, 321, 7), (profile.restaurantName, profile.currentDay, profile.coins, profile.neighborhoodRank));
            Assert.Equal((0.25f, 0.5f, 2), (profile.culinaryPrestige, profile.citizenPreference, profile.layoutGridVersion));
            Assert.Equal(1, Assert.Single(profile.placedEquipment).quarterTurns);
            Assert.Equal(12, Assert.Single(profile.menu).price);
            // Fields missing from version 1 come back as defaults: an empty location, no zones and
            // the "classic-warm" wall theme. From version 2 on, the saved values survive the
            // upgrade.
            Assert.Equal(version >= 2 ? "harbor" : string.Empty, profile.selectedLocationId);
            Assert.Equal(version >= 2 ? 1 : 0, profile.layoutZones.Count);
            Assert.Equal(version >= 2 ? "brick" : "classic-warm", profile.wallThemeId);
            Assert.Equal(version >= 4 ? "ruby" : "flame", profile.branding.colorKey);
            Assert.Equal(version == 5 ? "logo4" : "logo2", profile.branding.logoKey);
        }

        [Theory]
        [MemberData(nameof(Versions))]
        public void TryLoadJson_RefusesAnOlderSaveWithAWrongChecksum(int version)
        {
            var json = ProfileJson(version);
            // Only the coins change while the checksum still hashes the unedited text, so the
            // mismatch is the sole reason for refusal.
            var edited = json.Replace("\"coins\":321", "\"coins\":9999");

            Assert.False(ProfileRepository.TryLoadJson(SaveFile(version, edited, ProfileRepositoryTests.Checksum(json)), out var profile));
            Assert.Null(profile);
        }
    }
}
