/*
 * Tests for the day ledger's totals and averages. They cover how revenue, ingredient, wage and
 * waste amounts add up, and how order counts, quality and satisfaction averages come out,
 * including clamping of out-of-range input.
 */
using KitchenRivals.Simulation;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class DayLedgerTests
    {
        [Fact]
        public void Ledger_AddsUpRevenueCostsProfitAndAverages()
        {
            var ledger = new DayLedger();
            ledger.RecordOrder(20, 6, 0.8f, 0.6f);
            // Quality 1.4 counts as 1 and satisfaction −1 counts as 0. That is why the averages
            // below are (0.8 + 1) / 2 = 0.9 and (0.6 + 0) / 2 = 0.3.
            ledger.RecordOrder(15, 5, 1.4f, -1f);
            ledger.RecordIncorrectOrder(4);
            ledger.RecordExpiredOrder();
            ledger.RecordWages(10);

            Assert.Equal((35, 11, 10, 4), (ledger.grossRevenue, ledger.ingredientCosts, ledger.wages, ledger.wasteCosts));
            // Costs are 11 + 10 + 4 = 25, and the profit is 35 − 25 = 10.
            Assert.Equal((25, 10), (ledger.TotalCosts, ledger.NetProfit));
            Assert.Equal((2, 1, 1), (ledger.correctOrders, ledger.incorrectOrders, ledger.expiredOrders));
            Assert.Equal(0.9f, ledger.AverageQuality, 5);
            Assert.Equal(0.3f, ledger.AverageSatisfaction, 5);
        }

        [Fact]
        public void Ledger_CountsNegativeAmountsAsZeroAndHasNoAverageWithoutRatings()
        {
            var ledger = new DayLedger();
            ledger.RecordIncorrectOrder(-3);
            ledger.RecordWages(-8);
            ledger.RecordOrder(-5, -2, 0.5f, 0.5f);
            Assert.Equal(0, ledger.TotalCosts);
            Assert.Equal(0, ledger.grossRevenue);
            // A ledger with no recorded orders averages to 0 instead of dividing by zero.
            Assert.Equal(0f, new DayLedger().AverageQuality);
        }
    }
}
