/*
 * Tests ProfileRepository against a temporary folder. Saving should write an envelope of schema
 * version, checksum and profile, keep the previous file as .bak and leave no .tmp behind. Loading
 * should return the saved profile field for field, turn to the backup when the primary is damaged,
 * and call the factory only when nothing valid is on disk. FilledProfile sets non-default values,
 * and Checksum gives the expected Base64 SHA-256 of UTF-8 text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using KitchenRivals.Persistence;
using KitchenRivals.Simulation;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class ProfileRepositoryTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, which
        /// Dispose removes.
        /// </summary>
        private readonly TempFolder folder = new TempFolder();

        public void Dispose() => folder.Dispose();

        private static RestaurantProfile FilledProfile()
        {
            // 0.123456 checks that float precision survives the round trip.
            var profile = new RestaurantProfile { restaurantName = "Blue Fork", coins = 733, currentDay = 5, culinaryPrestige = 0.123456f };
            profile.branding.colorKey = "sky";
            profile.unlockedRecipeIds.Add("soup");
            profile.placedEquipment.Add(new PlacedEquipmentState { instanceId = "stove-1", equipmentId = "stove", gridX = 3, quarterTurns = 1 });
            profile.layoutZones.Add(new LayoutZoneState { gridX = 1, gridY = 2, type = LayoutZoneType.Dining });
            profile.menu.Add(new MenuItemState { recipeId = "soup", price = 12, enabled = true });
            profile.settings.musicVolume = 0.35f;
            return profile;
        }

        internal static string Checksum(string json) =>
            Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));

        [Fact]
        public void Save_WritesEnvelopeAndKeepsThePreviousSaveAsBackup()
        {
            var repository = new ProfileRepository(folder.Path);
            var profile = FilledProfile();
            // Starts below the current version; Save is expected to stamp 6 onto both the file and
            // this in-memory object.
            profile.schemaVersion = 2;
            repository.Save(profile);
            profile.coins = 10;
            // The second save turns the first file, the one with 733 coins, into the backup.
            repository.Save(profile);

            var envelope = JObject.Parse(File.ReadAllText(folder.File("restaurant-profile.json")));
            Assert.Equal(6, (int)envelope["schemaVersion"]);
            Assert.Equal(6, profile.schemaVersion);
            // The checksum covers the compact JsonUtility text, while the file itself is indented,
            // as the spaced patterns in later tests show.
            Assert.Equal(Checksum(JsonUtility.ToJson(profile)), (string)envelope["checksum"]);
            var saved = (JObject)envelope["profile"];
            Assert.Equal(10, (int)saved["coins"]);
            // Only serialized fields are written; properties such as BrandColorKey, which is read
            // back later, stay out of the file.
            Assert.Null(saved["DisplayName"]);
            Assert.DoesNotContain(saved.Properties(), property => property.Name.StartsWith("Brand"));
            Assert.Equal(733, (int)JObject.Parse(File.ReadAllText(folder.File("restaurant-profile.json.bak")))["profile"]["coins"]);
            Assert.False(File.Exists(folder.File("restaurant-profile.json.tmp")));
            Assert.Equal(repository.ExportJson(profile), File.ReadAllText(folder.File("restaurant-profile.json")));
        }

        [Fact]
        public void LoadOrCreate_ReturnsTheSavedProfileFieldForField()
        {
            var profile = FilledProfile();
            new ProfileRepository(folder.Path).Save(profile);

            // A throwing factory proves the profile came from disk.
            var repository = new ProfileRepository(folder.Path, createProfile: () => throw new InvalidOperationException());
            Assert.True(repository.HasSavedProfile);
            var loaded = repository.LoadOrCreate();
            Assert.Equal(JsonUtility.ToJson(profile), JsonUtility.ToJson(loaded));
            Assert.Equal(0.123456f, loaded.culinaryPrestige);
            Assert.Equal(LayoutZoneType.Dining, loaded.layoutZones[0].type);
            Assert.True(ProfileRepository.TryLoadJson(repository.ExportJson(profile), out var fromJson));
            Assert.Equal("sky", fromJson.BrandColorKey);
        }

        [Theory]
        [InlineData("cut short")]
        [InlineData("edited by hand")]
        public void LoadOrCreate_FallsBackToTheBackupWhenThePrimaryIsDamaged(string damage)
        {
            var repository = new ProfileRepository(folder.Path);
            var profile = FilledProfile();
            repository.Save(profile);
            profile.coins = 99;
            repository.Save(profile);
            var primary = folder.File("restaurant-profile.json");
            var text = File.ReadAllText(primary);
            // Halving the text breaks the JSON. The replacement keeps the JSON valid but changes
            // coins, so the checksum no longer matches; its pattern has a space after the colon to
            // match the indented file.
            File.WriteAllText(primary, damage == "cut short" ? text.Substring(0, text.Length / 2) : text.Replace("\"coins\": 99", "\"coins\": 99999"));

            // 733 comes from the first save, now in the backup, and a readable backup still counts
            // as a saved profile.
            Assert.Equal(733, repository.LoadOrCreate().coins);
            Assert.True(repository.HasSavedProfile);
        }

        [Fact]
        public void LoadOrCreate_WithNoSaveReturnsTheFactoryProfileAndWritesNothing()
        {
            var created = new RestaurantProfile { restaurantName = "Fresh" };
            var repository = new ProfileRepository(folder.Path, createProfile: () => created);

            Assert.False(repository.HasSavedProfile);
            Assert.Same(created, repository.LoadOrCreate());
            // The default factory gives a profile at the current schema version, and neither load
            // creates the folder.
            Assert.Equal(RestaurantProfile.CurrentSchemaVersion, new ProfileRepository(folder.Path).LoadOrCreate().schemaVersion);
            Assert.False(Directory.Exists(folder.Path));
        }

        [Fact]
        public void HasSavedProfile_IsFalseForACorruptFile()
        {
            Directory.CreateDirectory(folder.Path);
            File.WriteAllText(folder.File("restaurant-profile.json"), "{\"schemaVersion\":6,\"checksum\":");

            var repository = new ProfileRepository(folder.Path);
            Assert.False(repository.HasSavedProfile);
            // With no valid file, the default factory's profile is returned, and it starts with
            // 500 coins.
            Assert.Equal(500, repository.LoadOrCreate().coins);
        }

        [Fact]
        public void TryLoadJson_RefusesAFutureSchemaVersion()
        {
            // Replace changes every match in the indented export, so the version read is 7, which
            // is refused as newer than the current one.
            var json = new ProfileRepository(folder.Path).ExportJson(FilledProfile()).Replace("\"schemaVersion\": 6", "\"schemaVersion\": 7");

            Assert.False(ProfileRepository.TryLoadJson(json, out var profile));
            Assert.Null(profile);
            Assert.False(ProfileRepository.TryLoadJson(string.Empty, out _));
        }
    }
}
