/*
 * Checks a player's menu against the recipe catalog and the unlocks, collecting each problem as a
 * readable error instead of stopping at the first. Disabled and null items are skipped. Each
 * enabled item is checked for uniqueness, unlock status, existence and price bounds. Only items
 * that pass the first three checks add to the cost and price totals. Invalid size bounds throw,
 * while missing inputs return an invalid result with one error.
 */
using System;
using System.Collections.Generic;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class MenuValidationResult
    {
        public bool isValid;
        public int totalIngredientCost;
        public int averagePrice;
        public List<string> errors = new List<string>();
    }

    public static class MenuPricing
    {
        public static MenuValidationResult Validate(
            IReadOnlyList<MenuItemState> menu,
            IReadOnlyDictionary<string, RecipeDefinition> recipes,
            IReadOnlyCollection<string> unlockedRecipeIds,
            int minimumItems,
            int maximumItems)
        {
            if (minimumItems <= 0 || maximumItems < minimumItems)
            { throw new ArgumentException("Menu bounds are invalid."); }

            var result = new MenuValidationResult();
            if (menu == null || recipes == null || unlockedRecipeIds == null)
            {
                result.errors.Add("Menu, recipe catalog, and unlocks are required.");
                return result;
            }

            var unlocked = new HashSet<string>(unlockedRecipeIds, StringComparer.Ordinal);
            var selected = new HashSet<string>(StringComparer.Ordinal);
            var enabledCount = 0;
            var priceTotal = 0;
            foreach (var item in menu)
            {
                if (item == null || !item.enabled) { continue; }
                // The count happens before any check, so an enabled item that fails a later check
                // still counts toward the minimum and maximum.
                enabledCount++;
                // Duplicates compare recipe ids ordinally and case-sensitively, so 'soup' and
                // 'Soup' count as different items.
                if (string.IsNullOrWhiteSpace(item.recipeId) || !selected.Add(item.recipeId))
                { result.errors.Add("Every enabled menu item must be unique."); continue; }
                if (!unlocked.Contains(item.recipeId))
                { result.errors.Add($"Recipe '{item.recipeId}' is not unlocked."); continue; }
                if (!recipes.TryGetValue(item.recipeId, out var recipe) || recipe == null)
                { result.errors.Add($"Recipe '{item.recipeId}' does not exist."); continue; }

                recipe.Validate();
                if (item.price < recipe.ingredientCost)
                { result.errors.Add($"Recipe '{item.recipeId}' is priced below ingredient cost."); }
                // The ceiling is three times the larger of base price and ingredient cost, so base
                // 10 and cost 4 allow prices 4 through 30. Price errors do not skip the item's
                // totals.
                var ceiling = Math.Max(recipe.basePrice, recipe.ingredientCost) * 3;
                if (item.price > ceiling)
                { result.errors.Add($"Recipe '{item.recipeId}' exceeds its configured price ceiling."); }
                result.totalIngredientCost += recipe.ingredientCost;
                priceTotal += Math.Max(0, item.price);
            }

            if (enabledCount < minimumItems || enabledCount > maximumItems)
            { result.errors.Add($"Select between {minimumItems} and {maximumItems} menu items."); }
            // Integer division truncates: prices totalling 25 over 2 items give an average of 12.
            result.averagePrice = enabledCount == 0 ? 0 : priceTotal / enabledCount;
            result.isValid = result.errors.Count == 0;
            return result;
        }
    }
}
