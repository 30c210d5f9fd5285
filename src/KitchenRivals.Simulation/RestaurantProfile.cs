/*
 * Defines the serializable save data for one restaurant and the stateless helpers that read and
 * update it. RestaurantProfile holds coins, day, layout, staff, menu and reputation.
 * RestaurantZoning stores only the floor cells that have a zone. RivalRanking moves rival scores
 * each day, ranks every restaurant and writes the player's place into neighborhoodRank. RunOutcome
 * turns that rank and the coin balance into victory, game over or continued play.
 */
using System;
using System.Collections.Generic;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class RestaurantProfile
    {
        /// <summary>
        /// Copied into schemaVersion for every new profile.
        /// </summary>
        public const int CurrentSchemaVersion = 6;

        public int schemaVersion = CurrentSchemaVersion;
        /// <summary>
        /// Each new profile gets a fresh id, a GUID in "N" format (32 hex digits with no hyphens).
        /// RivalRanking.Build breaks score ties by this id.
        /// </summary>
        public string profileId = Guid.NewGuid().ToString("N");
        public string restaurantName = RestaurantBranding.DefaultRestaurantName;
        /// <summary>
        /// Uses the default name when the stored name is blank; otherwise returns it trimmed.
        /// </summary>
        public string DisplayName => string.IsNullOrWhiteSpace(restaurantName) ? RestaurantBranding.DefaultRestaurantName : restaurantName.Trim();
        public RestaurantBrandingState branding = new RestaurantBrandingState();
        /// <summary>
        /// These brand properties are computed from branding through RestaurantBranding on every
        /// read and are not stored. A null branding passes null to the normalizers.
        /// </summary>
        public string BrandColorKey => RestaurantBranding.NormalizeKey(branding?.colorKey);
        public UnityEngine.Color BrandColor => RestaurantBranding.Color(BrandColorKey);
        public string BrandMonogram => RestaurantBranding.Monogram(DisplayName);
        public string BrandLogoKey => RestaurantBranding.NormalizeLogoKey(branding?.logoKey);
        public int BrandLogoIndex => RestaurantBranding.LogoIndexOf(BrandLogoKey);
        public int currentDay = 1;
        public int coins = 500;
        public LocationPerksState locationPerks;
        public string selectedLocationId = string.Empty;
        /// <summary>
        /// The starting rank until RivalRanking.Build overwrites it. RunOutcome treats rank 1 as
        /// victory.
        /// </summary>
        public int neighborhoodRank = 10;
        public List<string> unlockedRecipeIds = new List<string>();
        public List<string> ownedEquipmentIds = new List<string>();
        public List<string> ownedUpgradeIds = new List<string>();
        /// <summary>
        /// Placed items refer to equipment definitions by equipmentId and are told apart by
        /// instanceId.
        /// </summary>
        public List<PlacedEquipmentState> placedEquipment = new List<PlacedEquipmentState>();
        /// <summary>
        /// Only zoned cells have an entry; a cell without one has no zone.
        /// </summary>
        public List<LayoutZoneState> layoutZones = new List<LayoutZoneState>();
        public int layoutGridVersion;
        public string floorThemeId = "classic-tile";
        public string wallThemeId = "classic-warm";
        public List<EmployeeState> employees = new List<EmployeeState>();
        public List<MenuItemState> menu = new List<MenuItemState>();
        public List<string> completedTutorialSteps = new List<string>();
        public GameSettingsState settings = new GameSettingsState();
        public float culinaryPrestige;
        public float citizenPreference;
        public int michelinStars;
    }

    [Serializable]
    public sealed class LocationPerksState
    {
        public string locationId;
        public string displayName;
        public string districtName;
        public int socialTier;
        public int definitionRevision;
        public float populationMultiplier = 1f;
        public int maxConcurrentOrders = 4;
        public float tipMultiplier = 1f;
        public float patienceMultiplier = 1f;
        public List<LocationRushWaveState> rushWaves = new List<LocationRushWaveState>();
    }

    [Serializable]
    public sealed class LocationRushWaveState
    {
        public float startTimeNormalized;
        public float durationSeconds;
        public float orderRateMultiplier;
    }

    [Serializable]
    public sealed class PlacedEquipmentState
    {
        public string instanceId;
        public string equipmentId;
        public int gridX;
        public int gridY;
        public int quarterTurns;
    }

    [Serializable]
    public sealed class LayoutZoneState
    {
        public int gridX;
        public int gridY;
        public LayoutZoneType type;
    }

    [Serializable]
    public sealed class MenuItemState
    {
        public string recipeId;
        public int price;
        public bool enabled;
    }

    public static class RestaurantZoning
    {
        /// <summary>
        /// Restores a null zone list and empty theme ids to the same defaults a new profile starts
        /// with.
        /// </summary>
        public static void EnsureDefaults(RestaurantProfile profile)
        {
            if (profile.layoutZones == null) profile.layoutZones = new List<LayoutZoneState>();
            if (string.IsNullOrEmpty(profile.floorThemeId)) profile.floorThemeId = "classic-tile";
            if (string.IsNullOrEmpty(profile.wallThemeId)) profile.wallThemeId = "classic-warm";
        }

        /// <summary>
        /// Returns false for a null profile or an unzoned cell, and type is then Kitchen, so
        /// callers must check the return value.
        /// </summary>
        public static bool TryGetZone(RestaurantProfile profile, int x, int y, out LayoutZoneType type)
        {
            var zone = profile?.layoutZones?.Find(item => item != null && item.gridX == x && item.gridY == y);
            type = zone?.type ?? LayoutZoneType.Kitchen;
            return zone != null && IsZoneType(type);
        }

        /// <summary>
        /// Returns true only when something changed. It returns false for a null argument, an
        /// unknown type, an out-of-bounds cell or a cell that already has that type. Setting a zone
        /// updates an existing entry or appends one, so each cell keeps at most one entry.
        /// </summary>
        public static bool TrySetZone(
            RestaurantProfile profile, RestaurantLayoutConfig config,
            int x, int y, LayoutZoneType type)
        {
            if (profile == null || config == null || !IsZoneType(type)
                || x < 0 || y < 0 || x >= config.width || y >= config.height) return false;
            EnsureDefaults(profile);
            var zone = profile.layoutZones.Find(item => item != null && item.gridX == x && item.gridY == y);
            if (zone != null) { if (zone.type == type) return false; zone.type = type; }
            else profile.layoutZones.Add(new LayoutZoneState { gridX = x, gridY = y, type = type });
            return true;
        }

        /// <summary>
        /// Never returns null; a profile without zones gives an empty list.
        /// </summary>
        public static List<GridCell> GetCellsOfType(RestaurantProfile profile, LayoutZoneType type)
        {
            var cells = new List<GridCell>();
            if (profile?.layoutZones == null) return cells;
            foreach (var zone in profile.layoutZones)
                if (zone != null && zone.type == type) cells.Add(new GridCell(zone.gridX, zone.gridY));
            return cells;
        }

        private static bool IsZoneType(LayoutZoneType type)
        {
            return type == LayoutZoneType.Kitchen || type == LayoutZoneType.Dining
                || type == LayoutZoneType.CustomerQueue;
        }
    }

    [Serializable]
    public sealed class RivalRestaurantState
    {
        public string id;
        public string displayName;
        public float culinaryPrestige;
        public float citizenPreference;
        public float dailyGrowth;
    }

    [Serializable]
    public sealed class RankingEntry
    {
        public string id;
        public string displayName;
        public float culinaryPrestige;
        public float citizenPreference;
        public float rankingScore;
        public int rank;
        public bool isPlayer;
    }

    public static class RivalRanking
    {
        /// <summary>
        /// The same seed and day always produce the same changes. Days below 1 are mixed into the
        /// seed as 1.
        /// </summary>
        public static void AdvanceRivals(IReadOnlyList<RivalRestaurantState> rivals, int dayNumber, int seed)
        {
            if (rivals == null) return;
            var random = new System.Random(seed ^ Math.Max(1, dayNumber));
            foreach (var rival in rivals)
            {
                if (rival == null) continue;
                // Noise lies in [-0.04, 0.04). For example, dailyGrowth 0.03 with noise 0.01 gives
                // growth 0.04, and growth is always clamped to -0.02..0.08.
                float noise = ((float)random.NextDouble() - 0.5f) * 0.08f;
                float growth = Math.Max(-0.02f, Math.Min(0.08f, rival.dailyGrowth + noise));
                rival.culinaryPrestige = Clamp01(rival.culinaryPrestige + growth);
                // Preference also gets half the noise again, so the two stats drift apart
                // slightly.
                rival.citizenPreference = Clamp01(rival.citizenPreference + growth + noise * 0.5f);
            }
        }

        /// <summary>
        /// Adds the player and every non-null rival, sorts them, assigns ranks starting at 1 and
        /// stores the player's rank in player.neighborhoodRank.
        /// </summary>
        public static List<RankingEntry> Build(RestaurantProfile player, IReadOnlyList<RivalRestaurantState> rivals)
        {
            if (player == null) throw new ArgumentNullException(nameof(player));
            var entries = new List<RankingEntry>();
            entries.Add(Create(player.profileId, player.DisplayName, player.culinaryPrestige, player.citizenPreference, true));
            if (rivals != null)
                foreach (var rival in rivals)
                    if (rival != null) entries.Add(Create(rival.id, rival.displayName, rival.culinaryPrestige, rival.citizenPreference, false));

            entries.Sort((left, right) =>
            {
                // Higher scores come first. Equal scores are ordered by id with ordinal
                // comparison, so the same data always yields the same order.
                int score = right.rankingScore.CompareTo(left.rankingScore);
                return score != 0 ? score : string.Compare(left.id, right.id, StringComparison.Ordinal);
            });

            for (int index = 0; index < entries.Count; index++)
            {
                entries[index].rank = index + 1;
                if (entries[index].isPlayer) player.neighborhoodRank = entries[index].rank;
            }
            return entries;
        }

        /// <summary>
        /// The average of the two clamped values, so 0.6 and 1.4 score (0.6 + 1) / 2 = 0.8.
        /// </summary>
        public static float ScoreFor(float culinaryPrestige, float citizenPreference)
        {
            return (Clamp01(culinaryPrestige) + Clamp01(citizenPreference)) * 0.5f;
        }

        private static RankingEntry Create(string id, string name, float prestige, float preference, bool isPlayer)
        {
            return new RankingEntry
            {
                id = id,
                displayName = name,
                culinaryPrestige = Clamp01(prestige),
                citizenPreference = Clamp01(preference),
                rankingScore = ScoreFor(prestige, preference),
                isPlayer = isPlayer,
            };
        }

        private static float Clamp01(float value) { return Math.Max(0f, Math.Min(1f, value)); }
    }

    public enum GameRunState
    {
        MainMenu,
        Playing,
        Paused,
        Victory,
        GameOver,
    }

    public static class RunOutcome
    {
        /// <summary>
        /// Rank 1 wins even with zero coins because rank is tested before the balance; otherwise
        /// zero or fewer coins ends the run. A null profile counts as still playing.
        /// </summary>
        public static GameRunState Evaluate(RestaurantProfile profile)
        {
            if (profile == null) return GameRunState.Playing;
            if (profile.neighborhoodRank == 1) return GameRunState.Victory;
            return profile.coins <= 0 ? GameRunState.GameOver : GameRunState.Playing;
        }
    }
}
