/*
 * Defines recipes as sets of ingredient requirements and checks whether a plated dish matches one
 * exactly. Requirements and plate portions are both reduced to amounts keyed by ingredient id and
 * preparation state. A match needs the same keys with the same amounts, with nothing missing and
 * nothing extra. Validation rejects burned requirements and repeated id-and-state pairs, and the
 * matcher rejects any plate that holds a null, empty or burned portion.
 */
using System;
using System.Collections.Generic;
using KitchenRivals.Core;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class IngredientRequirement
    {
        public string ingredientId;
        public PreparationState requiredState;
        public int amount = 1;

        public void Validate()
        {
            DomainGuard.Required(ingredientId, nameof(ingredientId));
            if (amount <= 0) { throw new ArgumentOutOfRangeException(nameof(amount), amount, "Ingredient amount must be positive."); }
            // Burned is never an acceptable target state, so a valid recipe cannot ask for it.
            if (requiredState == PreparationState.Burned)
            { throw new InvalidOperationException("Burned ingredients cannot be valid recipe requirements."); }
        }
    }

    [Serializable]
    public sealed class RecipeDefinition
    {
        public string id;
        public string displayName;
        public int basePrice;
        public int ingredientCost;
        public float patienceSeconds = 90f;
        public float difficulty;
        public List<string> cuisineTags = new List<string>();
        public List<IngredientRequirement> ingredients = new List<IngredientRequirement>();

        public void Validate()
        {
            DomainGuard.Required(id, nameof(id));
            DomainGuard.Required(displayName, nameof(displayName));
            DomainGuard.NonNegative(basePrice, nameof(basePrice));
            DomainGuard.NonNegative(ingredientCost, nameof(ingredientCost));
            DomainGuard.InRange(difficulty, 0f, 1f, nameof(difficulty));
            // Patience is limited to 10..600 seconds; the default of 90 lies inside that range.
            DomainGuard.InRange(patienceSeconds, 10f, 600f, nameof(patienceSeconds));

            if (ingredients == null || ingredients.Count == 0)
            { throw new InvalidOperationException($"Recipe '{id}' must contain at least one ingredient."); }

            var requirements = new HashSet<string>(StringComparer.Ordinal);
            foreach (var requirement in ingredients)
            {
                if (requirement == null)
                { throw new InvalidOperationException($"Recipe '{id}' contains a null ingredient."); }
                requirement.Validate();
                // The same ingredient id may appear with two different states, but the same id and
                // state twice is rejected.
                var key = requirement.ingredientId + ":" + requirement.requiredState;
                if (!requirements.Add(key))
                { throw new InvalidOperationException($"Recipe '{id}' contains duplicate requirement '{key}'."); }
            }
        }
    }

    [Serializable]
    public sealed class IngredientPortion
    {
        public string ingredientId;
        public PreparationState state;
        public int amount = 1;
    }

    [Serializable]
    public sealed class PlateSnapshot
    {
        public List<IngredientPortion> ingredients = new List<IngredientPortion>();
    }

    public static class RecipeMatcher
    {
        public static bool IsExactMatch(RecipeDefinition recipe, PlateSnapshot plate)
        {
            // A missing recipe, plate or plate ingredient list never matches.
            if (recipe == null || plate?.ingredients == null) { return false; }
            foreach (var portion in plate.ingredients)
            {
                // One bad portion fails the whole plate rather than being ignored.
                if (portion == null || portion.amount <= 0 || portion.state == PreparationState.Burned)
                { return false; }
            }

            var required = BuildRequirements(recipe.ingredients);
            var actual = BuildPortions(plate.ingredients);
            // Equal key counts plus every required key matching its amount means the plate holds
            // no extras. A recipe needing one key fails against a plate holding that key plus
            // another.
            if (required.Count != actual.Count) { return false; }
            foreach (var item in required)
            {
                if (!actual.TryGetValue(item.Key, out var amount) || amount != item.Value)
                { return false; }
            }
            return true;
        }

        private static Dictionary<string, int> BuildRequirements(List<IngredientRequirement> items)
        {
            var result = new Dictionary<string, int>(StringComparer.Ordinal);
            if (items == null) { return result; }
            foreach (var item in items)
            {
                if (item == null) { continue; }
                var key = item.ingredientId + ":" + item.requiredState;
                // Repeated keys are summed, so recipes that were never validated are still
                // handled.
                result[key] = result.TryGetValue(key, out var amount) ? amount + item.amount : item.amount;
            }
            return result;
        }

        private static Dictionary<string, int> BuildPortions(List<IngredientPortion> items)
        {
            var result = new Dictionary<string, int>(StringComparer.Ordinal);
            foreach (var item in items)
            {
                if (item == null || item.amount <= 0 || item.state == PreparationState.Burned) { continue; }
                var key = item.ingredientId + ":" + item.state;
                // Portions with the same key are summed, so two entries of 1 match a requirement
                // of 2.
                result[key] = result.TryGetValue(key, out var amount) ? amount + item.amount : item.amount;
            }
            return result;
        }
    }
}
