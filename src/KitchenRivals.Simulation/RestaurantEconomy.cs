/*
 * Handles spending and end-of-day bookkeeping for a RestaurantProfile. An upgrade purchase checks
 * ownership, the prerequisite and the balance before any coins move, so a failed attempt leaves
 * the profile unchanged. A day result adds the ledger's profit to coins, moves prestige and
 * preference part of the way toward the progression values, and advances the day.
 */
using System;
using System.Collections.Generic;
using KitchenRivals.Core;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class UpgradeDefinition
    {
        public string id;
        public string displayName;
        public int price;
        public string prerequisiteId;
        public float culinaryBonus;
        public float citizenBonus;

        /// <summary>
        /// Rejects a blank id or name, a negative price, and either bonus outside 0 to 1, through
        /// DomainGuard.
        /// </summary>
        public void Validate()
        {
            DomainGuard.Required(id, nameof(id));
            DomainGuard.Required(displayName, nameof(displayName));
            DomainGuard.NonNegative(price, nameof(price));
            DomainGuard.InRange(culinaryBonus, 0f, 1f, nameof(culinaryBonus));
            DomainGuard.InRange(citizenBonus, 0f, 1f, nameof(citizenBonus));
        }
    }

    [Serializable]
    public sealed class PurchaseResult
    {
        public bool succeeded;
        public string reason;
        /// <summary>
        /// The balance after the attempt; a failure reports the unchanged balance.
        /// </summary>
        public int remainingCoins;
    }

    public static class RestaurantEconomy
    {
        public static PurchaseResult TryBuyUpgrade(RestaurantProfile profile, UpgradeDefinition upgrade)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            if (upgrade == null) throw new ArgumentNullException(nameof(upgrade));
            // The definition is checked before ownership, so a malformed upgrade is caught by
            // Validate rather than returned as a failed result.
            upgrade.Validate();
            profile.ownedUpgradeIds ??= new List<string>();
            if (profile.ownedUpgradeIds.Contains(upgrade.id))
                return Failure("Upgrade is already owned.", profile.coins);
            // A blank prerequisiteId means the upgrade has no prerequisite.
            if (!string.IsNullOrWhiteSpace(upgrade.prerequisiteId) &&
                !profile.ownedUpgradeIds.Contains(upgrade.prerequisiteId))
                return Failure("Required prerequisite is not owned.", profile.coins);
            if (profile.coins < upgrade.price)
                return Failure("Not enough coins.", profile.coins);

            // Coins are deducted and the id is recorded only after every check has passed.
            profile.coins -= upgrade.price;
            profile.ownedUpgradeIds.Add(upgrade.id);
            return new PurchaseResult { succeeded = true, reason = "Purchased", remainingCoins = profile.coins };
        }

        public static void ApplyDayResult(
            RestaurantProfile profile, DayLedger ledger, ProgressionResult progression,
            float progressionBlend = .2f)
        {
            if (profile == null || ledger == null || progression == null)
                throw new ArgumentNullException("Profile, ledger, and progression are required.");
            // The blend is clamped to 0..1. With the default .2, prestige 0.5 and a target of 1.0
            // give 0.5 + 0.5 * 0.2 = 0.6.
            float blend = Math.Max(0f, Math.Min(1f, progressionBlend));
            // A loss larger than the balance leaves coins at zero instead of going negative.
            profile.coins = Math.Max(0, profile.coins + ledger.NetProfit);
            profile.culinaryPrestige = Lerp(profile.culinaryPrestige, progression.culinaryPrestige, blend);
            profile.citizenPreference = Lerp(profile.citizenPreference, progression.citizenPreference, blend);
            // The day advances by one, and Max keeps it at least 1 even when the stored day is
            // zero or negative.
            profile.currentDay = Math.Max(1, profile.currentDay + 1);
        }

        private static PurchaseResult Failure(string reason, int coins)
        {
            return new PurchaseResult { succeeded = false, reason = reason, remainingCoins = coins };
        }

        private static float Lerp(float current, float target, float amount)
        {
            return current + (target - current) * amount;
        }
    }
}
