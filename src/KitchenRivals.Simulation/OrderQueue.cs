/*
 * Keeps a bounded list of customer orders, each with its own patience timer. TryAdd picks a recipe
 * by weighted random choice from a seeded generator, so the same seed and call sequence yield the
 * same orders. Advance drains patience and drops orders that run out. TryComplete removes an order
 * only when the plate exactly matches its recipe. Each outcome raises its event after the list has
 * been updated.
 */
using System;
using System.Collections.Generic;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class ActiveOrder
    {
        public long sequence;
        public string recipeId;
        public float remainingPatienceSeconds;
    }

    public sealed class OrderQueue
    {
        private readonly List<ActiveOrder> activeOrders = new List<ActiveOrder>();
        private readonly Random random;
        /// <summary>
        /// Sequence ids start at 1 and grow per added order; TryComplete finds orders by them.
        /// </summary>
        private long nextSequence = 1;

        public IReadOnlyList<ActiveOrder> ActiveOrders => activeOrders;
        public int Capacity { get; }
        public event Action<ActiveOrder> OrderAdded;
        public event Action<ActiveOrder> OrderExpired;
        public event Action<ActiveOrder> OrderCompleted;

        public OrderQueue(int capacity, int seed)
        {
            if (capacity <= 0) { throw new ArgumentOutOfRangeException(nameof(capacity)); }
            Capacity = capacity;
            random = new Random(seed);
        }

        public bool TryAdd(IReadOnlyList<RecipeDefinition> recipes, IReadOnlyList<float> weights)
        {
            // A full queue or empty recipe list is a plain refusal, checked before the weights are
            // looked at.
            if (activeOrders.Count >= Capacity || recipes == null || recipes.Count == 0)
            { return false; }
            if (weights == null || weights.Count != recipes.Count)
            { throw new ArgumentException("A non-negative weight is required for every recipe.", nameof(weights)); }

            float totalWeight = 0f;
            for (var i = 0; i < weights.Count; i++) { totalWeight += Math.Max(0f, weights[i]); }
            // Negative weights count as zero; if no weight is positive, no order is made.
            if (totalWeight <= 0f) { return false; }

            // Example: weights 1 and 3 total 4. A draw of 2.5 leaves 1.5 after the first recipe
            // and -1.5 after the second, so the second is chosen. The last recipe is the default
            // when rounding leaves the draw slightly above zero.
            var pick = (float)random.NextDouble() * totalWeight;
            var selected = recipes.Count - 1;
            for (var i = 0; i < recipes.Count; i++)
            {
                pick -= Math.Max(0f, weights[i]);
                if (pick <= 0f) { selected = i; break; }
            }

            var recipe = recipes[selected] ?? throw new InvalidOperationException("Selected recipe cannot be null.");
            recipe.Validate();
            var order = new ActiveOrder
            {
                sequence = nextSequence++,
                recipeId = recipe.id,
                remainingPatienceSeconds = recipe.patienceSeconds
            };
            activeOrders.Add(order);
            OrderAdded?.Invoke(order);
            return true;
        }

        public void Advance(float deltaSeconds)
        {
            if (deltaSeconds <= 0f) { return; }
            // Walking backwards lets RemoveAt run inside the loop without skipping an order.
            for (var i = activeOrders.Count - 1; i >= 0; i--)
            {
                var order = activeOrders[i];
                order.remainingPatienceSeconds = Math.Max(0f, order.remainingPatienceSeconds - deltaSeconds);
                if (order.remainingPatienceSeconds > 0f) { continue; }
                activeOrders.RemoveAt(i);
                OrderExpired?.Invoke(order);
            }
        }

        public bool TryComplete(long sequence, RecipeDefinition recipe, PlateSnapshot plate)
        {
            // The order completes only when its sequence exists, its recipe id ordinally equals
            // the given recipe's id, and the plate matches exactly; otherwise it stays queued.
            var index = activeOrders.FindIndex(order => order.sequence == sequence);
            if (index < 0 || recipe == null || activeOrders[index].recipeId != recipe.id ||
                !RecipeMatcher.IsExactMatch(recipe, plate))
            { return false; }

            var completed = activeOrders[index];
            activeOrders.RemoveAt(index);
            OrderCompleted?.Invoke(completed);
            return true;
        }
    }
}
