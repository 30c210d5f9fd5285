/*
 * Stores one restaurant profile on disk as a JSON envelope that holds a schema version, a SHA-256
 * checksum and the profile, with a backup copy kept beside it. Save builds the envelope through
 * ExportJson and writes it to a temporary file. It then copies the old primary file to the backup
 * and copies the new file over the primary. LoadOrCreate tries the primary, then the backup, then
 * the profile factory. Each file goes through TryLoadJson, which reads the envelope's version;
 * files of versions 1 to 5 go to loaders that check the checksum against that version's field
 * layout and then upgrade the result. A file loads only when its stored checksum matches the
 * profile's re-serialized JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using KitchenRivals.Simulation;
using UnityEngine;

namespace KitchenRivals.Persistence
{
    /// <summary>
    /// Holds no open files. Each call opens, reads or writes the paths again, so two instances on
    /// the same directory see each other's saves.
    /// </summary>
    public sealed class ProfileRepository : IProfileRepository
    {
        /// <summary>
        /// Used when neither file gives a valid profile. LoadOrCreate returns its result without
        /// saving it.
        /// </summary>
        private readonly Func<RestaurantProfile> createProfile;
        private readonly string primaryPath;
        private readonly string backupPath;
        private readonly string temporaryPath;

        public ProfileRepository(
            string directoryPath,
            string fileName = "restaurant-profile.json",
            Func<RestaurantProfile> createProfile = null)
        {
            // Only the directory is checked. A null, empty or whitespace path throws before any
            // field is set.
            if (string.IsNullOrWhiteSpace(directoryPath))
            {
                throw new ArgumentException("A save directory is required.", nameof(directoryPath));
            }

            // Without a factory, a new RestaurantProfile with its own initial values is created.
            this.createProfile = createProfile ?? (() => new RestaurantProfile());
            primaryPath = Path.Combine(directoryPath, fileName);
            // The backup and temporary files use the primary's folder and name plus a suffix, e.g.
            // restaurant-profile.json.bak and restaurant-profile.json.tmp, so Save only copies
            // files within one directory.
            backupPath = primaryPath + ".bak";
            temporaryPath = primaryPath + ".tmp";
        }

        /// <summary>
        /// Uses Unity's per-user persistent data folder and the standard file name. To use any
        /// other directory, call the constructor.
        /// </summary>
        public static ProfileRepository CreateDefault(Func<RestaurantProfile> createProfile = null)
        {
            return new ProfileRepository(
                Application.persistentDataPath,
                "restaurant-profile.json",
                createProfile);
        }

        public RestaurantProfile LoadOrCreate()
        {
            // The backup is tried only when the primary is missing, unreadable or fails
            // validation, so the previous save can still be found after a damaged write.
            if (TryLoad(primaryPath, out RestaurantProfile profile) ||
                TryLoad(backupPath, out profile))
            {
                return profile;
            }

            // Nothing is written here. The new profile reaches disk only when a caller saves it.
            return createProfile();
        }

        /// <summary>
        /// Runs the full read, parse and checksum check on each access. It costs a file load and
        /// reports false when both files exist but fail validation.
        /// </summary>
        public bool HasSavedProfile
        {
            get
            {
                return TryLoad(primaryPath, out _) ||
                       TryLoad(backupPath, out _);
            }
        }

        public void Save(RestaurantProfile profile)
        {
            if (profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }

            // Creates the save folder if it is missing, so the first save on a fresh install does
            // not fail on the write below.
            Directory.CreateDirectory(Path.GetDirectoryName(primaryPath));
            // The whole envelope goes to the temporary file first, so if serializing or writing
            // fails, the primary and backup stay as they were. UTF-8 without a byte-order mark
            // keeps the file as plain JSON text.
            File.WriteAllText(
                temporaryPath,
                ExportJson(profile),
                new UTF8Encoding(false));

            // On the first save there is no primary, so no backup is made. After that, the backup
            // holds the save that came before this one.
            if (File.Exists(primaryPath))
            {
                File.Copy(primaryPath, backupPath, true);
            }

            // Copying instead of moving keeps the temporary file until the primary is written. If
            // this copy is cut short, a primary that fails to parse or verify makes LoadOrCreate
            // fall back to the backup made just above.
            File.Copy(temporaryPath, primaryPath, true);
            File.Delete(temporaryPath);
        }

        /// <summary>
        /// Builds the exact text Save writes. It can also be called alone to export a profile as a
        /// string that TryLoadJson accepts.
        /// </summary>
        public string ExportJson(RestaurantProfile profile)
        {
            if (profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }

            // Stamps the caller's profile with the current version before hashing, so the
            // profile's version and the envelope's version agree. The change stays on the caller's
            // object.
            profile.schemaVersion = RestaurantProfile.CurrentSchemaVersion;
            // The checksum covers only this compact serialization of the profile, not the
            // envelope. Loaders rebuild the same string by re-serializing the parsed profile, so
            // whitespace or field order in the file does not change the result, but any changed
            // value does.
            string profileJson = JsonUtility.ToJson(profile);
            string checksum = ComputeChecksum(profileJson);
            var envelope = new SaveEnvelope
            {
                schemaVersion = RestaurantProfile.CurrentSchemaVersion,
                checksum = checksum,
                profile = profile
            };

            // Pretty-printed for the file. The indentation is not part of the hashed text.
            return JsonUtility.ToJson(envelope, true);
        }

        /// <summary>
        /// Turns a missing file, or a read failure from I/O, permissions or a bad path, into false
        /// instead of an exception. Other exception types still propagate.
        /// </summary>
        private static bool TryLoad(string path, out RestaurantProfile profile)
        {
            profile = null;
            if (!File.Exists(path))
            {
                return false;
            }

            string json;
            try
            {
                json = File.ReadAllText(path);
            }
            catch (Exception exception) when (
                exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException)
            {
                return false;
            }

            return TryLoadJson(json, out profile);
        }

        /// <summary>
        /// Public so an exported string can be checked without touching disk. It parses the text
        /// once as the current envelope only to read its version, then either hands the whole text
        /// to a legacy loader or validates it as the current format.
        /// </summary>
        public static bool TryLoadJson(string json, out RestaurantProfile profile)
        {
            profile = null;
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }

            try
            {
                SaveEnvelope envelope = JsonUtility.FromJson<SaveEnvelope>(json);
                // Legacy versions are matched by the constants on their old profile classes (5, 4,
                // 3, 2), then the literal 1. A file with any of these versions never reaches the
                // current-version check below.
                if (envelope != null && envelope.schemaVersion ==
                    BeforeStarsProfile.CurrentSchemaVersion)
                {
                    return TryLoadBeforeStars(json, out profile);
                }

                if (envelope != null && envelope.schemaVersion ==
                    BeforeLogoProfile.CurrentSchemaVersion)
                {
                    return TryLoadBeforeLogo(json, out profile);
                }

                if (envelope != null && envelope.schemaVersion ==
                    BeforeBrandingProfile.CurrentSchemaVersion)
                {
                    return TryLoadBeforeBranding(json, out profile);
                }

                if (envelope != null && envelope.schemaVersion ==
                    BeforeLocationPerksProfile.CurrentSchemaVersion)
                {
                    return TryLoadBeforeLocationPerks(json, out profile);
                }

                if (envelope != null && envelope.schemaVersion == 1)
                {
                    return TryLoadBeforeZoning(json, out profile);
                }

                // Apart from the legacy versions, a file is accepted only when it has a profile
                // and both the envelope and the embedded profile carry the current version. A file
                // with a version this build does not know is rejected instead of partly read.
                if (envelope?.profile == null ||
                    envelope.schemaVersion != RestaurantProfile.CurrentSchemaVersion ||
                    envelope.profile.schemaVersion != RestaurantProfile.CurrentSchemaVersion)
                {
                    return false;
                }

                // Re-serializing the parsed profile reproduces the string ExportJson hashed, as
                // long as no field value in the file was changed.
                string profileJson = JsonUtility.ToJson(envelope.profile);
                // A missing checksum also fails here, because FixedTimeEquals treats null as a
                // mismatch.
                if (!FixedTimeEquals(envelope.checksum, ComputeChecksum(profileJson)))
                {
                    return false;
                }

                profile = envelope.profile;
                // Every successful load path, current or legacy, runs both EnsureDefaults calls
                // before returning the profile.
                RestaurantZoning.EnsureDefaults(profile);
                RestaurantBranding.EnsureDefaults(profile);
                return true;
            }
            catch (Exception exception) when (
                exception is IOException ||
                exception is UnauthorizedAccessException ||
                exception is ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Version 5 loader. The hash is checked against JSON rebuilt with that version's own field
        /// set, not RestaurantProfile's, so the rebuilt text matches what was hashed when the file
        /// was written.
        /// </summary>
        private static bool TryLoadBeforeStars(string json, out RestaurantProfile profile)
        {
            profile = null;
            BeforeStarsEnvelope envelope = JsonUtility.FromJson<BeforeStarsEnvelope>(json);
            if (envelope?.profile == null ||
                envelope.profile.schemaVersion != BeforeStarsProfile.CurrentSchemaVersion)
            {
                return false;
            }

            string profileJson = JsonUtility.ToJson(envelope.profile);
            if (!FixedTimeEquals(envelope.checksum, ComputeChecksum(profileJson)))
            {
                return false;
            }

            // The verified legacy JSON is parsed into a fresh RestaurantProfile. Fields the old
            // shape lacks keep RestaurantProfile's initial values, because JsonUtility leaves
            // fields absent from the JSON untouched.
            profile = JsonUtility.FromJson<RestaurantProfile>(profileJson);
            // Only the in-memory copy is upgraded. The file keeps its old version until the next
            // Save rewrites it.
            profile.schemaVersion = RestaurantProfile.CurrentSchemaVersion;
            RestaurantZoning.EnsureDefaults(profile);
            RestaurantBranding.EnsureDefaults(profile);
            return true;
        }

        /// <summary>
        /// Version 4 loader. It takes the same steps as the version 5 loader but uses the older
        /// branding shape.
        /// </summary>
        private static bool TryLoadBeforeLogo(string json, out RestaurantProfile profile)
        {
            profile = null;
            BeforeLogoEnvelope envelope = JsonUtility.FromJson<BeforeLogoEnvelope>(json);
            if (envelope?.profile == null ||
                envelope.profile.schemaVersion != BeforeLogoProfile.CurrentSchemaVersion)
            {
                return false;
            }

            string profileJson = JsonUtility.ToJson(envelope.profile);
            if (!FixedTimeEquals(envelope.checksum, ComputeChecksum(profileJson)))
            {
                return false;
            }

            // The old branding object's colorKey reaches RestaurantProfile only by field-name
            // matching, which is how JsonUtility maps values.
            profile = JsonUtility.FromJson<RestaurantProfile>(profileJson);
            profile.schemaVersion = RestaurantProfile.CurrentSchemaVersion;
            RestaurantZoning.EnsureDefaults(profile);
            RestaurantBranding.EnsureDefaults(profile);
            return true;
        }

        /// <summary>
        /// Envelope shape of version 4 files, used only to parse and hash them.
        /// </summary>
        [Serializable]
        private sealed class BeforeLogoEnvelope
        {
            public int schemaVersion;
            public string checksum;
            public BeforeLogoProfile profile;
        }

        /// <summary>
        /// Branding as stored in version 4 files, with a single color key.
        /// </summary>
        [Serializable]
        private sealed class BrandingStateBeforeLogo
        {
            public string colorKey = "flame";
        }

        /// <summary>
        /// Field set of version 4 profiles. Its serialization must match what those files hashed,
        /// so adding, removing, renaming or reordering fields here would make existing version 4
        /// saves fail their check.
        /// </summary>
        [Serializable]
        private sealed class BeforeLogoProfile
        {
            public const int CurrentSchemaVersion = 4;

            public int schemaVersion = CurrentSchemaVersion;
            public string profileId = Guid.NewGuid().ToString("N");
            public string restaurantName = "My Restaurant";
            public BrandingStateBeforeLogo branding =
                new BrandingStateBeforeLogo();
            public int currentDay = 1;
            public int coins = 500;
            public string selectedLocationId = string.Empty;
            public int neighborhoodRank = 10;
            public List<string> unlockedRecipeIds = new();
            public List<string> ownedEquipmentIds = new();
            public List<string> ownedUpgradeIds = new();
            public List<PlacedEquipmentState> placedEquipment = new();
            public List<LayoutZoneState> layoutZones = new();
            public string floorThemeId = "classic-tile";
            public string wallThemeId = "classic-warm";
            public LocationPerksState locationPerks;
            public float culinaryPrestige;
            public float citizenPreference;
            public int layoutGridVersion;
            public List<EmployeeState> employees = new();
            public List<MenuItemState> menu = new();
            public List<string> completedTutorialSteps = new();
            public GameSettingsState settings = new();
        }

        /// <summary>
        /// Version 3 loader. This shape has no branding object, so branding comes only from
        /// RestaurantProfile's initial values and RestaurantBranding.EnsureDefaults.
        /// </summary>
        private static bool TryLoadBeforeBranding(string json, out RestaurantProfile profile)
        {
            profile = null;
            BeforeBrandingEnvelope envelope = JsonUtility.FromJson<BeforeBrandingEnvelope>(json);
            if (envelope?.profile == null ||
                envelope.profile.schemaVersion != BeforeBrandingProfile.CurrentSchemaVersion)
            {
                return false;
            }

            string profileJson = JsonUtility.ToJson(envelope.profile);
            if (!FixedTimeEquals(envelope.checksum, ComputeChecksum(profileJson)))
            {
                return false;
            }

            profile = JsonUtility.FromJson<RestaurantProfile>(profileJson);
            profile.schemaVersion = RestaurantProfile.CurrentSchemaVersion;
            RestaurantZoning.EnsureDefaults(profile);
            RestaurantBranding.EnsureDefaults(profile);
            return true;
        }

        /// <summary>
        /// Envelope shape of version 3 files, used only to parse and hash them.
        /// </summary>
        [Serializable]
        private sealed class BeforeBrandingEnvelope
        {
            public int schemaVersion;
            public string checksum;
            public BeforeBrandingProfile profile;
        }

        /// <summary>
        /// Field set of version 3 profiles: the version 4 set without branding. The same rule about
        /// changing fields applies.
        /// </summary>
        [Serializable]
        private sealed class BeforeBrandingProfile
        {
            public const int CurrentSchemaVersion = 3;

            public int schemaVersion = CurrentSchemaVersion;
            public string profileId = Guid.NewGuid().ToString("N");
            public string restaurantName = "My Restaurant";
            public int currentDay = 1;
            public int coins = 500;
            public string selectedLocationId = string.Empty;
            public int neighborhoodRank = 10;
            public List<string> unlockedRecipeIds = new();
            public List<string> ownedEquipmentIds = new();
            public List<string> ownedUpgradeIds = new();
            public List<PlacedEquipmentState> placedEquipment = new();
            public List<LayoutZoneState> layoutZones = new();
            public string floorThemeId = "classic-tile";
            public string wallThemeId = "classic-warm";
            public LocationPerksState locationPerks;
            public float culinaryPrestige;
            public float citizenPreference;
            public int layoutGridVersion;
            public List<EmployeeState> employees = new();
            public List<MenuItemState> menu = new();
            public List<string> completedTutorialSteps = new();
            public GameSettingsState settings = new();
        }

        /// <summary>
        /// Version 2 loader. This shape also lacks locationPerks.
        /// </summary>
        private static bool TryLoadBeforeLocationPerks(string json, out RestaurantProfile profile)
        {
            profile = null;
            BeforeLocationPerksEnvelope envelope = JsonUtility.FromJson<BeforeLocationPerksEnvelope>(json);
            if (envelope?.profile == null ||
                envelope.profile.schemaVersion != BeforeLocationPerksProfile.CurrentSchemaVersion)
            {
                return false;
            }

            string profileJson = JsonUtility.ToJson(envelope.profile);
            if (!FixedTimeEquals(envelope.checksum, ComputeChecksum(profileJson)))
            {
                return false;
            }

            profile = JsonUtility.FromJson<RestaurantProfile>(profileJson);
            profile.schemaVersion = RestaurantProfile.CurrentSchemaVersion;
            RestaurantZoning.EnsureDefaults(profile);
            RestaurantBranding.EnsureDefaults(profile);
            return true;
        }

        /// <summary>
        /// Envelope shape of version 2 files. The version 1 loader also uses it to hash version 1
        /// files against this field set.
        /// </summary>
        [Serializable]
        private sealed class BeforeLocationPerksEnvelope
        {
            public int schemaVersion;
            public string checksum;
            public BeforeLocationPerksProfile profile;
        }

        /// <summary>
        /// Field set of version 2 profiles: the version 3 set without locationPerks.
        /// </summary>
        [Serializable]
        private sealed class BeforeLocationPerksProfile
        {
            public const int CurrentSchemaVersion = 2;

            public int schemaVersion = CurrentSchemaVersion;
            public string profileId = Guid.NewGuid().ToString("N");
            public string restaurantName = "My Restaurant";
            public int currentDay = 1;
            public int coins = 500;
            public string selectedLocationId = string.Empty;
            public int neighborhoodRank = 10;
            public List<string> unlockedRecipeIds = new();
            public List<string> ownedEquipmentIds = new();
            public List<string> ownedUpgradeIds = new();
            public List<PlacedEquipmentState> placedEquipment = new();
            public List<LayoutZoneState> layoutZones = new();
            public string floorThemeId = "classic-tile";
            public string wallThemeId = "classic-warm";
            public float culinaryPrestige;
            public float citizenPreference;
            public int layoutGridVersion;
            public List<EmployeeState> employees = new();
            public List<MenuItemState> menu = new();
            public List<string> completedTutorialSteps = new();
            public GameSettingsState settings = new();
        }

        /// <summary>
        /// A version 1 file is tried against three field sets in turn: the current
        /// RestaurantProfile, the version 2 shape and the oldest shape. The first set whose rebuilt
        /// JSON matches the stored checksum wins, and each attempt parses the text again.
        /// </summary>
        private static bool TryLoadBeforeZoning(string json, out RestaurantProfile profile)
        {
            profile = null;
            // First attempt hashes the profile in the current shape. On a match, the parsed object
            // itself is returned, not a re-parsed copy.
            SaveEnvelope envelope = JsonUtility.FromJson<SaveEnvelope>(json);
            if (envelope?.profile != null &&
                envelope.profile.schemaVersion == 1 &&
                FixedTimeEquals(envelope.checksum, ComputeChecksum(JsonUtility.ToJson(envelope.profile))))
            {
                profile = envelope.profile;
                RestaurantZoning.EnsureDefaults(profile);
                RestaurantBranding.EnsureDefaults(profile);
                profile.schemaVersion = RestaurantProfile.CurrentSchemaVersion;
                return true;
            }

            // Second attempt uses the version 2 field set with an embedded version of 1.
            BeforeLocationPerksEnvelope upgraded = JsonUtility.FromJson<BeforeLocationPerksEnvelope>(json);
            if (upgraded?.profile != null &&
                upgraded.profile.schemaVersion == 1 &&
                FixedTimeEquals(upgraded.checksum, ComputeChecksum(JsonUtility.ToJson(upgraded.profile))))
            {
                profile = JsonUtility.FromJson<RestaurantProfile>(JsonUtility.ToJson(upgraded.profile));
                RestaurantZoning.EnsureDefaults(profile);
                RestaurantBranding.EnsureDefaults(profile);
                profile.schemaVersion = RestaurantProfile.CurrentSchemaVersion;
                return true;
            }

            // Last attempt uses the oldest shape and also requires the envelope's own version to
            // be 1.
            BeforeZoningEnvelope beforeZoning = JsonUtility.FromJson<BeforeZoningEnvelope>(json);
            if (beforeZoning?.profile == null ||
                beforeZoning.schemaVersion != 1 ||
                beforeZoning.profile.schemaVersion != 1)
            {
                return false;
            }

            string beforeZoningJson = JsonUtility.ToJson(beforeZoning.profile);
            if (!FixedTimeEquals(beforeZoning.checksum, ComputeChecksum(beforeZoningJson)))
            {
                return false;
            }

            // Any RestaurantProfile field missing from this shape, such as selectedLocationId,
            // layoutZones or the theme ids, keeps its initial value before EnsureDefaults runs.
            profile = JsonUtility.FromJson<RestaurantProfile>(beforeZoningJson);
            RestaurantZoning.EnsureDefaults(profile);
            RestaurantBranding.EnsureDefaults(profile);
            profile.schemaVersion = RestaurantProfile.CurrentSchemaVersion;
            return true;
        }

        /// <summary>
        /// Base64 of a SHA-256 digest of the UTF-8 bytes. The 32 digest bytes always encode to 44
        /// characters ending in one '='.
        /// </summary>
        private static string ComputeChecksum(string value)
        {
            using SHA256 sha256 = SHA256.Create();
            byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(value));
            return Convert.ToBase64String(hash);
        }

        /// <summary>
        /// Null on either side counts as a mismatch. Inputs of equal length are compared in time
        /// that does not depend on where they differ; inputs of different lengths return false at
        /// once.
        /// </summary>
        private static bool FixedTimeEquals(string left, string right)
        {
            if (left == null || right == null)
            {
                return false;
            }

            byte[] leftBytes = Encoding.UTF8.GetBytes(left);
            byte[] rightBytes = Encoding.UTF8.GetBytes(right);
            return leftBytes.Length == rightBytes.Length &&
                   CryptographicOperations.FixedTimeEquals(leftBytes, rightBytes);
        }

        /// <summary>
        /// Envelope of the oldest version 1 files. Their profile has no selectedLocationId,
        /// layoutZones or theme ids.
        /// </summary>
        [Serializable]
        private sealed class BeforeZoningEnvelope
        {
            public int schemaVersion;
            public string checksum;
            public BeforeZoningProfile profile;
        }

        /// <summary>
        /// Field set of the oldest version 1 profiles. Its serialization must keep matching what
        /// those files hashed.
        /// </summary>
        [Serializable]
        private sealed class BeforeZoningProfile
        {
            public int schemaVersion = 1;
            public string profileId = Guid.NewGuid().ToString("N");
            public string restaurantName = "My Restaurant";
            public int currentDay = 1;
            public int coins = 500;
            public int neighborhoodRank = 10;
            public List<string> unlockedRecipeIds = new();
            public List<string> ownedEquipmentIds = new();
            public List<string> ownedUpgradeIds = new();
            public List<PlacedEquipmentState> placedEquipment = new();
            public float culinaryPrestige;
            public float citizenPreference;
            public int layoutGridVersion;
            public List<EmployeeState> employees = new();
            public List<MenuItemState> menu = new();
            public List<string> completedTutorialSteps = new();
            public GameSettingsState settings = new();
        }

        /// <summary>
        /// Envelope shape of version 5 files, used only to parse and hash them.
        /// </summary>
        [Serializable]
        private sealed class BeforeStarsEnvelope
        {
            public int schemaVersion;
            public string checksum;
            public BeforeStarsProfile profile;
        }

        /// <summary>
        /// Field set of version 5 profiles. Unlike version 4, its branding uses the current
        /// RestaurantBrandingState type.
        /// </summary>
        [Serializable]
        private sealed class BeforeStarsProfile
        {
            public const int CurrentSchemaVersion = 5;

            public int schemaVersion = CurrentSchemaVersion;
            public string profileId = Guid.NewGuid().ToString("N");
            public string restaurantName = "My Restaurant";
            public RestaurantBrandingState branding = new RestaurantBrandingState();
            public int currentDay = 1;
            public int coins = 500;
            public string selectedLocationId = string.Empty;
            public int neighborhoodRank = 10;
            public List<string> unlockedRecipeIds = new();
            public List<string> ownedEquipmentIds = new();
            public List<string> ownedUpgradeIds = new();
            public List<PlacedEquipmentState> placedEquipment = new();
            public List<LayoutZoneState> layoutZones = new();
            public string floorThemeId = "classic-tile";
            public string wallThemeId = "classic-warm";
            public LocationPerksState locationPerks;
            public float culinaryPrestige;
            public float citizenPreference;
            public int layoutGridVersion;
            public List<EmployeeState> employees = new();
            public List<MenuItemState> menu = new();
            public List<string> completedTutorialSteps = new();
            public GameSettingsState settings = new();
        }
    }

    /// <summary>
    /// Current on-disk format, written by ExportJson. TryLoadJson also uses it to read the version
    /// of any file before choosing how to load it.
    /// </summary>
    [Serializable]
    internal sealed class SaveEnvelope
    {
        public int schemaVersion;
        public string checksum;
        public RestaurantProfile profile;
    }
}
