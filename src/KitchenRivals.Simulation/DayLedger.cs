/*
 * Accumulates a day's money and order counts in whole currency units and derives totals and
 * averages when they are read. Each Record method only adds, and negative amounts are treated as
 * zero. Only RecordOrder feeds the quality and satisfaction averages.
 */
using System;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class DayLedger
    {
        public int grossRevenue;
        public int ingredientCosts;
        public int wages;
        public int wasteCosts;
        public int correctOrders;
        public int incorrectOrders;
        public int expiredOrders;
        public float qualityTotal;
        public float satisfactionTotal;
        public int ratedCustomers;

        public int TotalCosts => ingredientCosts + wages + wasteCosts;
        public int NetProfit => grossRevenue - TotalCosts;
        /// <summary>
        /// ratedCustomers grows only in RecordOrder, so the averages cover correct orders only;
        /// with none, they return 0 instead of dividing by zero.
        /// </summary>
        public float AverageQuality => ratedCustomers == 0 ? 0f : qualityTotal / ratedCustomers;
        public float AverageSatisfaction => ratedCustomers == 0 ? 0f : satisfactionTotal / ratedCustomers;

        public void RecordOrder(int salePrice, int ingredientCost, float quality, float satisfaction)
        {
            grossRevenue += Math.Max(0, salePrice);
            ingredientCosts += Math.Max(0, ingredientCost);
            correctOrders++;
            // Scores are clamped to 0..1 before summing, so one out-of-range value cannot push an
            // average past 1.
            qualityTotal += Clamp01(quality);
            satisfactionTotal += Clamp01(satisfaction);
            ratedCustomers++;
        }

        public void RecordIncorrectOrder(int wasteCost)
        {
            incorrectOrders++;
            wasteCosts += Math.Max(0, wasteCost);
        }

        public void RecordExpiredOrder()
        {
            expiredOrders++;
        }

        public void RecordWages(int amount)
        {
            wages += Math.Max(0, amount);
        }

        private static float Clamp01(float value)
        {
            return Math.Max(0f, Math.Min(1f, value));
        }
    }
}
