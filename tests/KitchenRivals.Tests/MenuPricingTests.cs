/*
 * Tests for MenuPricing.Validate. Only enabled items are counted and priced, every problem found
 * is listed in order, and the average price uses integer division. A null menu counts as invalid,
 * while minimum and maximum counts the wrong way round throw.
 */
using System;
using System.Collections.Generic;
using KitchenRivals.Simulation;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class MenuPricingTests
    {
        private static readonly Dictionary<string, RecipeDefinition> Recipes = new Dictionary<string, RecipeDefinition>
        {
            ["ramen"] = OrderTests.Recipe("ramen"),
            ["soup"] = OrderTests.Recipe("soup")
        };

        [Fact]
        public void Validate_PricesAValidMenu()
        {
            var menu = new[]
            {
                new MenuItemState { recipeId = "ramen", price = 12, enabled = true },
                new MenuItemState { recipeId = "soup", price = 13, enabled = true },
                new MenuItemState { recipeId = "soup", price = 99, enabled = false }
            };

            // The disabled soup priced at 99 is ignored, so the average is (12 + 13) / 2 = 12 in
            // integer division.
            var result = MenuPricing.Validate(menu, Recipes, new[] { "ramen", "soup" }, 1, 3);
            Assert.True(result.isValid, string.Join("; ", result.errors));
            Assert.Equal(12, result.averagePrice);
            Assert.Equal(8, result.totalIngredientCost);
        }

        [Fact]
        public void Validate_ListsEveryProblem()
        {
            var menu = new[]
            {
                new MenuItemState { recipeId = "ramen", price = 3, enabled = true },
                new MenuItemState { recipeId = "ramen", price = 12, enabled = true },
                new MenuItemState { recipeId = "soup", price = 31, enabled = true },
                new MenuItemState { recipeId = "locked", price = 10, enabled = true },
                new MenuItemState { recipeId = "ghost", price = 10, enabled = true }
            };

            var result = MenuPricing.Validate(menu, Recipes, new[] { "ramen", "soup", "ghost" }, 1, 4);
            Assert.False(result.isValid);
            // Item errors come first, in the order of the menu, and the item-count error comes
            // last, since there are five enabled items against a maximum of 4.
            Assert.Equal(new[]
            {
                "Recipe 'ramen' is priced below ingredient cost.",
                "Every enabled menu item must be unique.",
                "Recipe 'soup' exceeds its configured price ceiling.",
                "Recipe 'locked' is not unlocked.",
                "Recipe 'ghost' does not exist.",
                "Select between 1 and 4 menu items."
            }, result.errors);
            // The expected 34 / 5 is integer division, giving 6.
            Assert.Equal(34 / 5, result.averagePrice);
            Assert.False(MenuPricing.Validate(null, Recipes, new string[0], 1, 1).isValid);
            // A minimum of 3 above a maximum of 2 throws instead of returning an invalid result.
            Assert.Throws<ArgumentException>(() => MenuPricing.Validate(menu, Recipes, new string[0], 3, 2));
        }
    }
}
