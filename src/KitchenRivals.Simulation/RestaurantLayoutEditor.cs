/*
 * Edits the placed equipment of a RestaurantProfile. Placing, moving and rotating share one
 * pattern: change the item in profile.placedEquipment, run RestaurantLayoutValidator over the
 * whole list, and undo the change if any error comes back. Placing charges the purchase price only
 * after validation passes. Selling removes an item without validation and credits its sell price.
 * Every result reports the profile's current coin balance.
 */
using System;
using System.Collections.Generic;
using KitchenRivals.Core;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class LayoutEditResult
    {
        public bool succeeded;
        public string reason;
        public int remainingCoins;
        public PlacedEquipmentState equipment;
    }

    public static class RestaurantLayoutEditor
    {
        /// <summary>
        /// Buys and places one new item. The balance is checked here but charged only after the
        /// whole layout validates, so a rejected placement costs nothing.
        /// </summary>
        public static LayoutEditResult TryPlace(
            RestaurantProfile profile, RestaurantLayoutConfig config,
            IReadOnlyDictionary<string, EquipmentDefinition> catalog,
            string equipmentId, string instanceId, int gridX, int gridY, int quarterTurns)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            if (!TryGetDefinition(catalog, equipmentId, out var definition))
                return Fail(profile, "Equipment is not available in the catalog.");
            EnsureCollections(profile);
            if (profile.coins < definition.purchasePrice) return Fail(profile, $"Not enough coins for {definition.displayName}.");
            // Refuses a second item under an instance id that is already on the floor.
            if (profile.placedEquipment.Exists(item => item != null && item.instanceId == instanceId))
                return Fail(profile, "That equipment instance already exists.");

            var equipment = new PlacedEquipmentState
            {
                instanceId = DomainGuard.Required(instanceId, nameof(instanceId)),
                equipmentId = equipmentId,
                gridX = gridX,
                gridY = gridY,
                quarterTurns = NormalizeTurns(quarterTurns),
            };
            // The item is added first because the validator checks the complete list. It is
            // removed again if the check fails.
            profile.placedEquipment.Add(equipment);
            var validation = RestaurantLayoutValidator.Validate(config, profile.placedEquipment, catalog);
            if (!validation.isValid)
            {
                profile.placedEquipment.Remove(equipment);
                return Fail(profile, FirstError(validation));
            }

            profile.coins -= definition.purchasePrice;
            // ownedEquipmentIds records each equipment type once, however many instances are
            // placed.
            if (!profile.ownedEquipmentIds.Contains(equipmentId)) profile.ownedEquipmentIds.Add(equipmentId);
            return Success(profile, equipment, definition.displayName + " placed.");
        }

        /// <summary>
        /// Moves an existing item and restores its old coordinates if the new spot breaks any
        /// layout rule. The rotation is not changed.
        /// </summary>
        public static LayoutEditResult TryMove(
            RestaurantProfile profile, RestaurantLayoutConfig config,
            IReadOnlyDictionary<string, EquipmentDefinition> catalog,
            string instanceId, int gridX, int gridY)
        {
            var equipment = Find(profile, instanceId);
            if (equipment == null) return Fail(profile, "Placed equipment was not found.");
            int originalX = equipment.gridX;
            int originalY = equipment.gridY;
            equipment.gridX = gridX;
            equipment.gridY = gridY;
            var validation = RestaurantLayoutValidator.Validate(config, profile.placedEquipment, catalog);
            if (!validation.isValid)
            {
                equipment.gridX = originalX;
                equipment.gridY = originalY;
                return Fail(profile, FirstError(validation));
            }
            return Success(profile, equipment, "Equipment moved.");
        }

        /// <summary>
        /// Turns the item one quarter turn, so 3 wraps to 0. The previous turn count is restored if
        /// the new layout is invalid.
        /// </summary>
        public static LayoutEditResult TryRotate(
            RestaurantProfile profile, RestaurantLayoutConfig config,
            IReadOnlyDictionary<string, EquipmentDefinition> catalog, string instanceId)
        {
            var equipment = Find(profile, instanceId);
            if (equipment == null) return Fail(profile, "Placed equipment was not found.");
            int originalTurns = equipment.quarterTurns;
            equipment.quarterTurns = NormalizeTurns(originalTurns + 1);
            var validation = RestaurantLayoutValidator.Validate(config, profile.placedEquipment, catalog);
            if (!validation.isValid)
            {
                equipment.quarterTurns = originalTurns;
                return Fail(profile, FirstError(validation));
            }
            return Success(profile, equipment, "Equipment rotated.");
        }

        /// <summary>
        /// Removes the item without running the validator and credits the catalog's sellPrice. If
        /// the definition is missing, the item stays placed.
        /// </summary>
        public static LayoutEditResult TrySell(
            RestaurantProfile profile, IReadOnlyDictionary<string, EquipmentDefinition> catalog,
            string instanceId)
        {
            var equipment = Find(profile, instanceId);
            if (equipment == null) return Fail(profile, "Placed equipment was not found.");
            if (!TryGetDefinition(catalog, equipment.equipmentId, out var definition))
                return Fail(profile, "Equipment is not available in the catalog.");
            profile.placedEquipment.Remove(equipment);
            profile.coins += definition.sellPrice;
            // The returned equipment is the removed object, still holding its last position.
            return Success(profile, equipment, $"{definition.displayName} sold for {definition.sellPrice} coins.");
        }

        /// <summary>
        /// Also creates missing lists and throws on a null profile, so TryMove, TryRotate and
        /// TrySell need no separate null check.
        /// </summary>
        private static PlacedEquipmentState Find(RestaurantProfile profile, string instanceId)
        {
            EnsureCollections(profile);
            return profile.placedEquipment.Find(item => item != null && item.instanceId == instanceId);
        }

        private static bool TryGetDefinition(
            IReadOnlyDictionary<string, EquipmentDefinition> catalog, string equipmentId,
            out EquipmentDefinition definition)
        {
            definition = null;
            // False for a missing catalog, a blank id, an unknown id or a null entry.
            return catalog != null && !string.IsNullOrWhiteSpace(equipmentId)
                && catalog.TryGetValue(equipmentId, out definition) && definition != null;
        }

        private static void EnsureCollections(RestaurantProfile profile)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            if (profile.placedEquipment == null) profile.placedEquipment = new List<PlacedEquipmentState>();
            if (profile.ownedEquipmentIds == null) profile.ownedEquipmentIds = new List<string>();
        }

        /// <summary>
        /// Maps any integer into 0..3. For example, 5 gives 1, and -1 gives -1 % 4 = -1, which is
        /// raised to 3.
        /// </summary>
        private static int NormalizeTurns(int turns)
        {
            int normalized = turns % 4;
            return normalized < 0 ? normalized + 4 : normalized;
        }

        /// <summary>
        /// Returns only the first validator message, with a generic fallback when the list is
        /// empty.
        /// </summary>
        private static string FirstError(LayoutValidationResult validation)
        {
            return validation?.errors != null && validation.errors.Count > 0
                ? validation.errors[0] : "That placement is invalid.";
        }

        private static LayoutEditResult Success(
            RestaurantProfile profile, PlacedEquipmentState equipment, string reason)
        {
            return new LayoutEditResult { succeeded = true, reason = reason, remainingCoins = profile.coins, equipment = equipment };
        }

        private static LayoutEditResult Fail(RestaurantProfile profile, string reason)
        {
            // A null profile is reported as zero coins.
            return new LayoutEditResult { succeeded = false, reason = reason, remainingCoins = profile != null ? profile.coins : 0 };
        }
    }
}
