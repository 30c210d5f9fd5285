/*
 * Checks the day scores from ProgressionCalculator, how ApplyDayResult moves a profile's ratings,
 * coins and day, and the order of checks in TryBuyUpgrade. Inputs of 2 and −1 lie outside 0 to 1.
 */
using KitchenRivals.Simulation;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class ProgressionTests
    {
        [Fact]
        public void DayResult_WeighsPrestigeAndPreferenceAndMovesTheProfileOn()
        {
            var progression = ProgressionCalculator.Calculate(new ProgressionInput
            {
                averageFoodQuality = 1f,
                recipeDifficulty = 0.5f,
                consistency = 2f,
                valueRating = 0.4f,
                tasteAlignment = 1f,
                serviceRating = 0.5f,
                atmosphereRating = -1f
            });
            Assert.Equal(0.9f, progression.culinaryPrestige, 5);
            Assert.Equal(0.55f, progression.citizenPreference, 5);
            // 0.725 = (0.9 + 0.55) / 2, an even average of the two scores.
            Assert.Equal(0.725f, progression.rankingScore, 5);

            var profile = new RestaurantProfile { culinaryPrestige = 0.4f, citizenPreference = 0.3f, coins = 100, currentDay = 2 };
            var ledger = new DayLedger();
            ledger.RecordOrder(50, 10, 1f, 1f);
            RestaurantEconomy.ApplyDayResult(profile, ledger, progression);

            // Both ratings move a fifth of the way toward the day's values: 0.4 + 0.2 × (0.9 −
            // 0.4) = 0.5 and 0.3 + 0.2 × (0.55 − 0.3) = 0.35. Coins gain 50 − 10 = 40 from the one
            // order, and the day advances.
            Assert.Equal(0.5f, profile.culinaryPrestige, 5);
            Assert.Equal(0.35f, profile.citizenPreference, 5);
            Assert.Equal((140, 3), (profile.coins, profile.currentDay));
        }

        [Fact]
        public void ApplyDayResult_NeverTakesCoinsBelowZero()
        {
            var profile = new RestaurantProfile { coins = 5 };
            var ledger = new DayLedger();
            ledger.RecordWages(50);
            // Wages of 50 against 5 coins would leave −45; coins stop at 0, prestige stays 0, and
            // zero coins end the run.
            RestaurantEconomy.ApplyDayResult(profile, ledger, new ProgressionResult(), 4f);

            Assert.Equal(0, profile.coins);
            Assert.Equal(0f, profile.culinaryPrestige);
            Assert.Equal(GameRunState.GameOver, RunOutcome.Evaluate(profile));
        }

        [Fact]
        public void TryBuyUpgrade_ChecksOwnershipThenPrerequisiteThenCoins()
        {
            var profile = new RestaurantProfile { coins = 50 };
            var oven = new UpgradeDefinition { id = "oven", displayName = "Oven", price = 40 };
            var grill = new UpgradeDefinition { id = "grill", displayName = "Grill", price = 80, prerequisiteId = "oven" };

            // Grill also lacks its prerequisite here, yet ownership is reported first.
            Assert.Equal("Upgrade is already owned.", RestaurantEconomy.TryBuyUpgrade(new RestaurantProfile { ownedUpgradeIds = { "grill" } }, grill).reason);
            Assert.Equal("Required prerequisite is not owned.", RestaurantEconomy.TryBuyUpgrade(profile, grill).reason);
            var bought = RestaurantEconomy.TryBuyUpgrade(profile, oven);
            Assert.True(bought.succeeded);
            Assert.Equal(10, bought.remainingCoins);
            Assert.Equal("Upgrade is already owned.", RestaurantEconomy.TryBuyUpgrade(profile, oven).reason);
            // Oven is now owned, so grill's only remaining failure is 10 coins against a price of
            // 80; refusals leave coins and ownership unchanged.
            Assert.Equal("Not enough coins.", RestaurantEconomy.TryBuyUpgrade(profile, grill).reason);
            Assert.Equal((10, 1), (profile.coins, profile.ownedUpgradeIds.Count));
        }
    }
}
