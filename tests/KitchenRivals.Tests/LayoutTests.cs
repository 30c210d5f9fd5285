/*
 * Tests for the layout editor, validator and zoning on a 4 × 3 grid whose cell (3, 2) must stay
 * reachable. They cover placing, moving, rotating and selling equipment with coins, and refusals
 * for overlaps, bounds and access that leave coins and positions untouched. They also check that
 * walk-over items and a blocked entrance are judged correctly, and that zones are set, read and
 * listed per cell.
 */
using System.Collections.Generic;
using KitchenRivals.Simulation;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class LayoutTests
    {
        /// <summary>
        /// The counter is two cells wide and costs 100, selling back for 60. The rug does not block
        /// movement.
        /// </summary>
        private static readonly Dictionary<string, EquipmentDefinition> Catalog = new Dictionary<string, EquipmentDefinition>
        {
            ["counter"] = new EquipmentDefinition { id = "counter", displayName = "Counter", width = 2, purchasePrice = 100, sellPrice = 60 },
            ["rug"] = new EquipmentDefinition { id = "rug", displayName = "Rug", purchasePrice = 10, blocksMovement = false }
        };

        private static RestaurantLayoutConfig Config() => new RestaurantLayoutConfig
        {
            width = 4,
            height = 3,
            requiredAccessCells = { new GridCell(3, 2) }
        };

        [Fact]
        public void Editor_PlacesMovesRotatesAndSellsWithCoins()
        {
            var profile = new RestaurantProfile { coins = 150 };
            var config = Config();

            var placed = RestaurantLayoutEditor.TryPlace(profile, config, Catalog, "counter", "counter-1", 1, 1, -1);
            Assert.True(placed.succeeded, placed.reason);
            // 150 − 100 leaves 50 coins, and −1 quarter turns is stored as 3.
            Assert.Equal((50, 3), (placed.remainingCoins, placed.equipment.quarterTurns));
            Assert.Contains("counter", profile.ownedEquipmentIds);
            Assert.True(RestaurantLayoutEditor.TryMove(profile, config, Catalog, "counter-1", 2, 1).succeeded);
            // Rotating from 3 quarter turns wraps to 0.
            Assert.True(RestaurantLayoutEditor.TryRotate(profile, config, Catalog, "counter-1").succeeded);
            Assert.Equal(0, profile.placedEquipment[0].quarterTurns);

            var sold = RestaurantLayoutEditor.TrySell(profile, Catalog, "counter-1");
            Assert.True(sold.succeeded);
            // Selling refunds the sell price, not the purchase price: 50 + 60 = 110.
            Assert.Equal(110, profile.coins);
            Assert.Empty(profile.placedEquipment);
        }

        [Fact]
        public void Editor_RefusesOverlapsOutOfBoundsAndBlockedAccessAndRollsBack()
        {
            var profile = new RestaurantProfile { coins = 500 };
            var config = Config();
            // Counter "a" covers cells (0, 1) and (1, 1).
            Assert.True(RestaurantLayoutEditor.TryPlace(profile, config, Catalog, "counter", "a", 0, 1, 0).succeeded);

            Assert.Equal("Equipment 'b' overlaps another item.", RestaurantLayoutEditor.TryPlace(profile, config, Catalog, "counter", "b", 1, 1, 0).reason);
            Assert.Equal("Equipment 'b' is outside the restaurant.", RestaurantLayoutEditor.TryPlace(profile, config, Catalog, "counter", "b", 3, 0, 0).reason);
            // With "b" at (2, 1) and (3, 1), the whole of row 1 would be filled, leaving no way
            // through to (3, 2).
            Assert.Equal("Required access cell (3, 2) is unreachable.", RestaurantLayoutEditor.TryPlace(profile, config, Catalog, "counter", "b", 2, 1, 0).reason);
            // The instance id is checked even when the equipment type differs.
            Assert.Equal("That equipment instance already exists.", RestaurantLayoutEditor.TryPlace(profile, config, Catalog, "rug", "a", 3, 0, 0).reason);
            // Only "a" was paid for (500 − 100), so refused placements cost nothing.
            Assert.Equal((400, 1), (profile.coins, profile.placedEquipment.Count));

            Assert.False(RestaurantLayoutEditor.TryMove(profile, config, Catalog, "a", 3, 1).succeeded);
            Assert.False(RestaurantLayoutEditor.TryRotate(profile, new RestaurantLayoutConfig { width = 2, height = 2 }, Catalog, "a").succeeded);
            // The failed move and rotate left "a" where it was.
            Assert.Equal((0, 1, 0), (profile.placedEquipment[0].gridX, profile.placedEquipment[0].gridY, profile.placedEquipment[0].quarterTurns));
            Assert.Equal("Not enough coins for Counter.", RestaurantLayoutEditor.TryPlace(new RestaurantProfile { coins = 99 }, config, Catalog, "counter", "c", 0, 0, 0).reason);
        }

        [Fact]
        public void Validator_LetsWalkersPassAndRefusesABlockedEntrance()
        {
            var config = Config();
            var rugs = new List<PlacedEquipmentState>
            {
                new PlacedEquipmentState { instanceId = "r1", equipmentId = "rug", gridX = 0, gridY = 0 },
                new PlacedEquipmentState { instanceId = "r2", equipmentId = "rug", gridX = 1, gridY = 0 }
            };
            // Rugs do not block movement, so covering cells in row 0 still validates.
            Assert.True(RestaurantLayoutValidator.Validate(config, rugs, Catalog).isValid);

            var blocked = new List<PlacedEquipmentState> { new PlacedEquipmentState { instanceId = "c", equipmentId = "counter" } };
            // A counter at the default position (0, 0) gives exactly one error, for the blocked
            // entrance.
            Assert.Equal(new[] { "The restaurant entrance is blocked." }, RestaurantLayoutValidator.Validate(config, blocked, Catalog).errors);
        }

        [Fact]
        public void Zoning_SetsReadsAndListsZones()
        {
            // Zoning works on a null zone list and an empty floor theme, filling them in as it
            // goes.
            var profile = new RestaurantProfile { layoutZones = null, floorThemeId = "" };
            var config = Config();

            // Reading an unset cell returns false and leaves the out value at Kitchen.
            Assert.False(RestaurantZoning.TryGetZone(profile, 1, 1, out var unset));
            Assert.Equal(LayoutZoneType.Kitchen, unset);
            Assert.True(RestaurantZoning.TrySetZone(profile, config, 1, 1, LayoutZoneType.Dining));
            Assert.True(RestaurantZoning.TrySetZone(profile, config, 2, 1, LayoutZoneType.Dining));
            // Setting the zone a cell already has returns false. Changing it to another type
            // returns true and updates the cell in place.
            Assert.False(RestaurantZoning.TrySetZone(profile, config, 2, 1, LayoutZoneType.Dining));
            Assert.True(RestaurantZoning.TrySetZone(profile, config, 2, 1, LayoutZoneType.CustomerQueue));
            // x = 4 is outside a grid 4 cells wide, and 7 is not a defined zone type, so both are
            // refused.
            Assert.False(RestaurantZoning.TrySetZone(profile, config, 4, 0, LayoutZoneType.Dining));
            Assert.False(RestaurantZoning.TrySetZone(profile, config, 0, 0, (LayoutZoneType)7));

            Assert.True(RestaurantZoning.TryGetZone(profile, 2, 1, out var zone));
            Assert.Equal(LayoutZoneType.CustomerQueue, zone);
            var dining = Assert.Single(RestaurantZoning.GetCellsOfType(profile, LayoutZoneType.Dining));
            Assert.Equal((1, 1), (dining.x, dining.y));
            // Two cells were zoned, (1, 1) and (2, 1), and re-zoning (2, 1) did not add a second
            // entry.
            Assert.Equal(2, profile.layoutZones.Count);
            Assert.Equal("classic-tile", profile.floorThemeId);
        }
    }
}
