/*
 * Tests for the Validate methods of the definitions and config. Blank or null text throws
 * ArgumentException naming the field, negative amounts and values outside a range throw
 * ArgumentOutOfRangeException, and broken structure throws InvalidOperationException.
 */
using System;
using KitchenRivals.Simulation;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class DefinitionValidationTests
    {
        [Fact]
        public void Validate_RefusesABlankRequiredValueNamingIt()
        {
            var recipe = OrderTests.Recipe(" ");
            // ParamName carries the field name, so a caller can tell which value was blank.
            Assert.Equal("id", Assert.Throws<ArgumentException>(() => recipe.Validate()).ParamName);
            var trend = new CityTrend { id = "spicy", displayName = "Spicy week", favoredTag = "" };
            Assert.Equal("favoredTag", Assert.Throws<ArgumentException>(() => trend.Validate()).ParamName);
            // Enqueue checks its text argument the same way, failing on null.
            Assert.Throws<ArgumentException>(() => new StaffTaskQueue().Enqueue(StaffRole.Cook, null, 1f));
        }

        [Fact]
        public void Validate_RefusesNegativeAmounts()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new UpgradeDefinition { id = "oven", displayName = "Oven", price = -1 }.Validate());
            Assert.Throws<ArgumentOutOfRangeException>(() => new EmployeeDefinition { id = "ana", displayName = "Ana", dailyWage = -5 }.Validate());
            // The state machine validates its config in the constructor, so a bad config never
            // reaches a running day.
            Assert.Throws<ArgumentOutOfRangeException>(() => new BusinessDayStateMachine(1, new BusinessDayConfig { startingCustomerCapacity = -1 }));
            // Zero is allowed; only amounts below zero are refused.
            new UpgradeDefinition { id = "oven", displayName = "Oven" }.Validate();
        }

        [Fact]
        public void Validate_AcceptsBothBoundsOfARangeAndRefusesBeyondThem()
        {
            // 30 and 3600 seconds are both accepted, while 29.9 and 3601 are refused, so the range
            // includes both ends.
            new BusinessDayConfig { serviceDurationSeconds = 30f }.Validate();
            new BusinessDayConfig { serviceDurationSeconds = 3600f }.Validate();
            Assert.Throws<ArgumentOutOfRangeException>(() => new BusinessDayConfig { serviceDurationSeconds = 29.9f }.Validate());
            Assert.Throws<ArgumentOutOfRangeException>(() => new BusinessDayConfig { serviceDurationSeconds = 3601f }.Validate());

            var customer = new CustomerArchetype { id = "student", displayName = "Student", budget = 10, patienceMultiplier = 3.5f };
            Assert.Throws<ArgumentOutOfRangeException>(() => customer.Validate());
            Assert.Throws<ArgumentOutOfRangeException>(() => new CityTrend { id = "t", displayName = "T", favoredTag = "x", demandMultiplier = 0.9f }.Validate());
            Assert.Throws<ArgumentOutOfRangeException>(() => new EmployeeDefinition { id = "ana", displayName = "Ana", effectiveness = 0.2f }.Validate());
            Assert.Throws<ArgumentOutOfRangeException>(() => new UpgradeDefinition { id = "oven", displayName = "Oven", citizenBonus = 1.5f }.Validate());
            // The second argument of OrderTests.Recipe, 5f, is outside its allowed range.
            Assert.Throws<ArgumentOutOfRangeException>(() => OrderTests.Recipe("ramen", 5f).Validate());
        }

        [Fact]
        public void RecipeValidate_RefusesEmptyBurnedAndDuplicateRequirements()
        {
            var empty = OrderTests.Recipe("ramen");
            empty.ingredients.Clear();
            // Structural faults throw InvalidOperationException rather than an argument exception:
            // an empty ingredient list here, then a Burned requirement and a repeated one.
            Assert.Throws<InvalidOperationException>(() => empty.Validate());

            var burned = OrderTests.Recipe("ramen");
            burned.ingredients[0].requiredState = PreparationState.Burned;
            Assert.Throws<InvalidOperationException>(() => burned.Validate());

            var duplicate = OrderTests.Recipe("ramen");
            duplicate.ingredients.Add(new IngredientRequirement { ingredientId = "onion", requiredState = PreparationState.Cut });
            Assert.Throws<InvalidOperationException>(() => duplicate.Validate());
        }

        [Fact]
        public void EquipmentValidate_RefusesAnEmptyFootprintAndASellPriceAbovePurchase()
        {
            Assert.Throws<InvalidOperationException>(() => new EquipmentDefinition { id = "stove", displayName = "Stove", width = 0 }.Validate());
            Assert.Throws<InvalidOperationException>(() => new EquipmentDefinition { id = "stove", displayName = "Stove", purchasePrice = 10, sellPrice = 11 }.Validate());
            // A sell price equal to the purchase price passes; only a higher sell price is
            // refused.
            new EquipmentDefinition { id = "stove", displayName = "Stove", purchasePrice = 10, sellPrice = 10 }.Validate();
        }
    }
}
