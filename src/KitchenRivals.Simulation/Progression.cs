/*
 * Turns quality and customer ratings into two scores, culinary prestige and citizen preference,
 * and averages them equally into a ranking score. Each input is clamped to 0..1 before weighting,
 * and each weight set sums to 1, so all three results stay in 0..1.
 */
using System;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class ProgressionInput
    {
        public float averageFoodQuality;
        public float recipeDifficulty;
        public float consistency;
        public float valueRating;
        public float tasteAlignment;
        public float serviceRating;
        public float atmosphereRating;
    }

    [Serializable]
    public sealed class ProgressionResult
    {
        public float culinaryPrestige;
        public float citizenPreference;
        public float rankingScore;
    }

    public static class ProgressionCalculator
    {
        public static ProgressionResult Calculate(ProgressionInput input)
        {
            if (input == null) { throw new ArgumentNullException(nameof(input)); }

            // Example: quality 0.8, difficulty 0.5 and consistency 1 give 0.4 + 0.1 + 0.3 = 0.8
            // prestige. With a preference of 0.6, the ranking becomes 0.7.
            var prestige = Weighted(
                (input.averageFoodQuality, 0.50f),
                (input.recipeDifficulty, 0.20f),
                (input.consistency, 0.30f));
            var preference = Weighted(
                (input.valueRating, 0.25f),
                (input.tasteAlignment, 0.30f),
                (input.serviceRating, 0.30f),
                (input.atmosphereRating, 0.15f));
            return new ProgressionResult
            {
                culinaryPrestige = prestige,
                citizenPreference = preference,
                rankingScore = prestige * 0.5f + preference * 0.5f
            };
        }

        private static float Weighted(params (float value, float weight)[] components)
        {
            float sum = 0f;
            foreach (var component in components)
            { sum += Clamp01(component.value) * component.weight; }
            // The final clamp keeps the result in 0..1 even if a caller passes weights that add
            // past 1.
            return Clamp01(sum);
        }

        private static float Clamp01(float value)
        {
            return Math.Max(0f, Math.Min(1f, value));
        }
    }
}
