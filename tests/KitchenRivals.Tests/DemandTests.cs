/*
 * Tests for CustomerDemandEvaluator. They cover how the taste, value, trend and service inputs
 * become the taste, value, demand and satisfaction figures, and the reason texts the evaluator
 * lists.
 */
using System.Collections.Generic;
using KitchenRivals.Simulation;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class DemandTests
    {
        /// <summary>
        /// The liked tag is in capitals while recipe tags are lower case. The "Matches preferred
        /// food" reason shows that tags are compared without regard to case.
        /// </summary>
        private static CustomerArchetype Customer(int budget = 10) => new CustomerArchetype
        {
            id = "student",
            displayName = "Student",
            budget = budget,
            likedTags = new List<string> { "NOODLES" },
            dislikedTags = new List<string> { "spicy" }
        };

        private static RecipeDefinition Recipe(params string[] tags)
        {
            var recipe = OrderTests.Recipe("ramen");
            recipe.cuisineTags.AddRange(tags);
            return recipe;
        }

        [Fact]
        public void Evaluate_WeighsTasteValueTrendAndService()
        {
            var trend = new CityTrend { id = "noodle-week", displayName = "Noodle week", favoredTag = "noodles" };
            // Price 12 against a budget of 10 drops the value rating to 0.3 and adds "Price
            // exceeds budget".
            var result = CustomerDemandEvaluator.Evaluate(Customer(), Recipe("noodles"), 12, trend, 0.8f, 2f);

            Assert.Equal(0.9f, result.tasteAlignment, 5);
            Assert.Equal(0.3f, result.valueRating, 5);
            Assert.Equal(0.7875f, result.demandScore, 5);
            // In this case satisfaction weighs taste 0.35, value 0.25 and the 0.8 patience input
            // 0.25, plus 0.15.
            Assert.Equal(0.9f * 0.35f + 0.3f * 0.25f + 0.8f * 0.25f + 0.15f, result.satisfaction, 5);
            Assert.Equal(new[] { "Matches preferred food", "Matches today's city trend", "Price exceeds budget" }, result.reasons);
        }

        [Fact]
        public void Evaluate_NetsConflictingTastesAndGivesNoValueOnAZeroBudget()
        {
            // The liked tag and the disliked "Spicy" cancel part of each other, giving a taste of
            // 0.3 instead of 0.9. A zero budget gives a value rating of 0 even though price 0
            // "fits".
            var result = CustomerDemandEvaluator.Evaluate(Customer(0), Recipe("noodles", "Spicy"), 0, null, 0f, 0f);

            Assert.Equal(0.3f, result.tasteAlignment, 5);
            Assert.Equal(0f, result.valueRating);
            Assert.Equal(new[] { "Matches preferred food", "Conflicts with food preference", "Price fits budget" }, result.reasons);
            // Price 5 on a budget of 10 gets the full value rating of 1.
            Assert.Equal(1f, CustomerDemandEvaluator.Evaluate(Customer(), Recipe(), 5, null, 0f, 0f).valueRating);
        }
    }
}
