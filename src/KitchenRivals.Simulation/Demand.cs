/*
 * Scores how a customer type responds to a recipe at a given price. Evaluate validates its inputs
 * and builds a taste score from case-insensitive tag matches against the customer's liked and
 * disliked tags. It adds a value score from price against budget and an optional city trend boost.
 * These are blended with service and atmosphere ratings into a demand score and a satisfaction
 * score, each kept in 0..1. Readable reasons are collected alongside the numbers.
 */
using System;
using System.Collections.Generic;
using KitchenRivals.Core;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class CustomerArchetype
    {
        public string id;
        public string displayName;
        public int budget;
        public float patienceMultiplier = 1f;
        public float valueSensitivity = 0.5f;
        public float atmospherePreference = 0.5f;
        public List<string> likedTags = new List<string>();
        public List<string> dislikedTags = new List<string>();
        public float predictability = 0.5f;
        public List<string> preferredRecipeIds = new List<string>();

        public void Validate()
        {
            DomainGuard.Required(id, nameof(id));
            DomainGuard.Required(displayName, nameof(displayName));
            DomainGuard.NonNegative(budget, nameof(budget));
            DomainGuard.InRange(patienceMultiplier, 0.25f, 3f, nameof(patienceMultiplier));
            DomainGuard.InRange(valueSensitivity, 0f, 1f, nameof(valueSensitivity));
            DomainGuard.InRange(atmospherePreference, 0f, 1f, nameof(atmospherePreference));
            DomainGuard.InRange(predictability, 0f, 1f, nameof(predictability));
        }
    }

    [Serializable]
    public sealed class CityTrend
    {
        public string id;
        public string displayName;
        public string favoredTag;
        public float demandMultiplier = 1.25f;

        public void Validate()
        {
            DomainGuard.Required(id, nameof(id));
            DomainGuard.Required(displayName, nameof(displayName));
            DomainGuard.Required(favoredTag, nameof(favoredTag));
            DomainGuard.InRange(demandMultiplier, 1f, 3f, nameof(demandMultiplier));
        }
    }

    [Serializable]
    public sealed class CustomerEvaluation
    {
        public float demandScore;
        public float satisfaction;
        public float tasteAlignment;
        public float valueRating;
        public List<string> reasons = new List<string>();
    }

    public static class CustomerDemandEvaluator
    {
        public static CustomerEvaluation Evaluate(
            CustomerArchetype customer,
            RecipeDefinition recipe,
            int price,
            CityTrend trend,
            float serviceRating,
            float atmosphereRating)
        {
            if (customer == null) { throw new ArgumentNullException(nameof(customer)); }
            if (recipe == null) { throw new ArgumentNullException(nameof(recipe)); }

            customer.Validate();
            recipe.Validate();
            // The trend is optional: a null trend skips validation and applies no multiplier.
            trend?.Validate();

            var result = new CustomerEvaluation();
            var taste = 0.5f;
            var liked = ContainsAny(recipe.cuisineTags, customer.likedTags);
            var disliked = ContainsAny(recipe.cuisineTags, customer.dislikedTags);

            // Taste starts neutral at 0.5. A liked match gives 0.9, a disliked match gives -0.1
            // before clamping to 0, and both together give 0.3.
            if (liked) { taste += 0.4f; result.reasons.Add("Matches preferred food"); }
            if (disliked) { taste -= 0.6f; result.reasons.Add("Conflicts with food preference"); }
            if (trend != null && Contains(recipe.cuisineTags, trend.favoredTag))
            { result.reasons.Add("Matches today's city trend"); }

            // A zero or negative budget is treated as a ratio of 2, so the value score is 0.
            // Otherwise price 12 on budget 10 gives ratio 1.2 and value 0.3, and any price at or
            // below half the budget gives full value 1. Negative prices count as 0.
            var priceRatio = customer.budget <= 0 ? 2f : Math.Max(0, price) / (float)customer.budget;
            var value = Clamp01(1.5f - priceRatio);
            if (price > customer.budget) { result.reasons.Add("Price exceeds budget"); }
            else { result.reasons.Add("Price fits budget"); }

            var trendMultiplier = trend != null && Contains(recipe.cuisineTags, trend.favoredTag)
                ? trend.demandMultiplier : 1f;
            result.tasteAlignment = Clamp01(taste);
            result.valueRating = value;
            // Example: taste 0.9 and value 0.3 give 0.495 + 0.135 = 0.63, and a trend multiplier
            // of 1.25 lifts this to about 0.79. The multiplier is applied before the clamp, so
            // high scores saturate at 1.
            result.demandScore = Clamp01((result.tasteAlignment * 0.55f + value * 0.45f) * trendMultiplier);
            // Satisfaction weights sum to 1 and ignore the trend. Service and atmosphere ratings
            // are clamped first, so out-of-range ratings cannot dominate.
            result.satisfaction = Clamp01(
                result.tasteAlignment * 0.35f +
                value * 0.25f +
                Clamp01(serviceRating) * 0.25f +
                Clamp01(atmosphereRating) * 0.15f);
            return result;
        }

        /// <summary>
        /// True when any candidate tag appears in the source list; a null list on either side
        /// counts as no match.
        /// </summary>
        private static bool ContainsAny(List<string> source, List<string> candidates)
        {
            if (source == null || candidates == null) { return false; }
            foreach (var candidate in candidates)
            { if (Contains(source, candidate)) { return true; } }
            return false;
        }

        private static bool Contains(List<string> source, string value)
        {
            // Blank values never match, and case is ignored, so 'Spicy' matches 'spicy'.
            if (source == null || string.IsNullOrWhiteSpace(value)) { return false; }
            foreach (var item in source)
            { if (string.Equals(item, value, StringComparison.OrdinalIgnoreCase)) { return true; } }
            return false;
        }

        private static float Clamp01(float value)
        {
            return Math.Max(0f, Math.Min(1f, value));
        }
    }
}
