/*
 * Exercises OrderQueue and RecipeMatcher. Recipe builds a test recipe of one cooked noodle and two
 * cut onions, and Plate turns tuples into a plate snapshot. Picks fills a twelve-slot queue from a
 * seed and reads back which recipes were drawn. The tests cover repeatable weighted picks,
 * capacity, patience expiry, completion against the order's own recipe and refusal of bad weights.
 */
using System.Collections.Generic;
using System.Linq;
using KitchenRivals.Simulation;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class OrderTests
    {
        /// <summary>
        /// The noodle's amount is left unset; the plate that completes an order in the first test
        /// gives it amount 1.
        /// </summary>
        internal static RecipeDefinition Recipe(string id, float patience = 90f) => new RecipeDefinition
        {
            id = id,
            displayName = id,
            basePrice = 10,
            ingredientCost = 4,
            patienceSeconds = patience,
            ingredients =
            {
                new IngredientRequirement { ingredientId = "noodle", requiredState = PreparationState.Cooked },
                new IngredientRequirement { ingredientId = "onion", requiredState = PreparationState.Cut, amount = 2 }
            }
        };

        private static PlateSnapshot Plate(params (string id, PreparationState state, int amount)[] portions) => new PlateSnapshot
        {
            ingredients = portions.Select(p => new IngredientPortion { ingredientId = p.id, state = p.state, amount = p.amount }).ToList()
        };

        private static List<string> Picks(int seed, IReadOnlyList<RecipeDefinition> recipes, IReadOnlyList<float> weights)
        {
            // Capacity equals the number of adds, so every TryAdd must succeed.
            var queue = new OrderQueue(12, seed);
            for (var i = 0; i < 12; i++) { Assert.True(queue.TryAdd(recipes, weights)); }
            return queue.ActiveOrders.Select(order => order.recipeId).ToList();
        }

        [Fact]
        public void Orders_RepeatForASeedExpireAndCompleteOnlyWithTheExactPlate()
        {
            var recipes = new[] { Recipe("ramen", 30f), Recipe("soup", 60f), Recipe("never") };
            // Weights pair with recipes by index, and the zero weight must never be drawn.
            var weights = new[] { 1f, 3f, 0f };
            var picks = Picks(17, recipes, weights);
            Assert.Equal(picks, Picks(17, recipes, weights));
            Assert.Contains("ramen", picks);
            Assert.Contains("soup", picks);
            Assert.DoesNotContain("never", picks);

            var queue = new OrderQueue(2, 17);
            var expired = new List<ActiveOrder>();
            queue.OrderExpired += expired.Add;
            // Single-recipe lists force the choice: ramen with 30 s of patience gets sequence 1
            // and soup with 60 s gets 2. The third add then fails because both slots are full.
            queue.TryAdd(new[] { recipes[0] }, new[] { 1f });
            queue.TryAdd(new[] { recipes[1] }, new[] { 1f });
            Assert.False(queue.TryAdd(recipes, weights));
            // This uses up ramen's 30 s exactly, so expiry must fire at zero remaining; soup keeps
            // 60 − 30 = 30 s.
            queue.Advance(30f);

            var ramen = Assert.Single(expired);
            Assert.Equal(1, ramen.sequence);
            var soup = Assert.Single(queue.ActiveOrders);
            Assert.Equal(30f, soup.remainingPatienceSeconds);
            // The onions come as two portions of 1, in a different order from the recipe, yet the
            // plate still completes below, so portions are summed per ingredient whatever their
            // order.
            var plate = Plate(("onion", PreparationState.Cut, 1), ("noodle", PreparationState.Cooked, 1), ("onion", PreparationState.Cut, 1));
            // Ramen lists the same ingredients as soup, so this refusal comes from the recipe not
            // matching the order, and the order stays open for the next call.
            Assert.False(queue.TryComplete(soup.sequence, recipes[0], plate));
            Assert.True(queue.TryComplete(soup.sequence, recipes[1], plate));
            Assert.Empty(queue.ActiveOrders);
        }

        [Theory]
        [InlineData("extra")]
        [InlineData("missing")]
        [InlineData("short")]
        [InlineData("burned")]
        [InlineData("wrong state")]
        public void IsExactMatch_RefusesAnyPlateThatIsNotTheRecipe(string fault)
        {
            // Starts as the exact recipe, and each case changes one thing; "burned" keeps the
            // cooked noodle and adds a burned one, so it is also an extra portion.
            var plate = Plate(("noodle", PreparationState.Cooked, 1), ("onion", PreparationState.Cut, 2));
            switch (fault)
            {
                case "extra": plate.ingredients.Add(new IngredientPortion { ingredientId = "egg", state = PreparationState.Cooked }); break;
                case "missing": plate.ingredients.RemoveAt(0); break;
                case "short": plate.ingredients[1].amount = 1; break;
                case "burned": plate.ingredients.Add(new IngredientPortion { ingredientId = "noodle", state = PreparationState.Burned }); break;
                case "wrong state": plate.ingredients[1].state = PreparationState.Raw; break;
            }

            Assert.False(RecipeMatcher.IsExactMatch(Recipe("ramen"), plate));
        }

        [Fact]
        public void TryAdd_RefusesMismatchedWeightsAndAllZeroWeights()
        {
            var queue = new OrderQueue(3, 1);
            var recipes = new[] { Recipe("ramen"), Recipe("soup") };

            // Unequal lengths throw, while weights that are all zero or negative only make TryAdd
            // return false and add nothing.
            Assert.Throws<System.ArgumentException>(() => queue.TryAdd(recipes, new[] { 1f }));
            Assert.False(queue.TryAdd(recipes, new[] { 0f, -2f }));
            Assert.Empty(queue.ActiveOrders);
        }
    }
}
