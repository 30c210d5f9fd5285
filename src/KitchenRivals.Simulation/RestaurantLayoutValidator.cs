/*
 * Checks a restaurant floor plan without Unity APIs. Each placed item is resolved from the catalog
 * and its rotated footprint is marked on a grid of "x:y" keys. This collects bounds, overlap and
 * duplicate-id errors and records cells that block movement. A breadth-first search from the
 * entrance then confirms that every required access cell can be reached around blocking equipment.
 * The layout is valid only when no message was collected.
 */
using System;
using System.Collections.Generic;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class LayoutValidationResult
    {
        public bool isValid;
        /// <summary>
        /// Stays empty until Validate adds messages; isValid is then true exactly when none were
        /// added.
        /// </summary>
        public List<string> errors = new List<string>();
    }

    /// <summary>Validates restaurant occupancy and reachability without Unity APIs.</summary>
    public static class RestaurantLayoutValidator
    {
        public static LayoutValidationResult Validate(
            RestaurantLayoutConfig config,
            IReadOnlyList<PlacedEquipmentState> placed,
            IReadOnlyDictionary<string, EquipmentDefinition> catalog)
        {
            if (config == null || placed == null || catalog == null)
                throw new ArgumentNullException("Layout config, placed equipment, and catalog are required.");
            if (config.width <= 0 || config.height <= 0)
                throw new ArgumentOutOfRangeException(nameof(config), "Layout dimensions must be positive.");

            var result = new LayoutValidationResult();
            // occupied catches overlaps, and blocked feeds the reachability search.
            var occupied = new HashSet<string>(StringComparer.Ordinal);
            var blocked = new HashSet<string>(StringComparer.Ordinal);
            var instances = new HashSet<string>(StringComparer.Ordinal);

            foreach (var item in placed)
            {
                // A null, blank or repeated instance id is reported and the item is skipped, so
                // none of its cells are counted.
                if (item == null || string.IsNullOrWhiteSpace(item.instanceId) || !instances.Add(item.instanceId))
                {
                    result.errors.Add("Every placed item requires a unique instance ID.");
                    continue;
                }
                if (!catalog.TryGetValue(item.equipmentId, out var definition) || definition == null)
                {
                    result.errors.Add($"Equipment '{item.equipmentId}' does not exist.");
                    continue;
                }
                definition.Validate();
                // Odd quarter turns swap width and height, so a 2x1 item with 1 or 3 turns covers
                // 1x2 cells. Abs keeps negative turn counts working.
                bool rotated = Math.Abs(item.quarterTurns) % 2 == 1;
                int footprintWidth = rotated ? definition.height : definition.width;
                int footprintHeight = rotated ? definition.width : definition.height;
                for (int offsetX = 0; offsetX < footprintWidth; offsetX++)
                    for (int offsetY = 0; offsetY < footprintHeight; offsetY++)
                    {
                        int x = item.gridX + offsetX;
                        int y = item.gridY + offsetY;
                        // Each out-of-bounds cell adds its own message, so one item can be
                        // reported several times.
                        if (!IsInside(config, x, y)) { result.errors.Add($"Equipment '{item.instanceId}' is outside the restaurant."); continue; }
                        string key = Key(x, y);
                        // The item that claims a cell second gets the overlap error. The cell is
                        // still marked blocked if that item blocks movement.
                        if (!occupied.Add(key)) result.errors.Add($"Equipment '{item.instanceId}' overlaps another item.");
                        if (definition.blocksMovement) blocked.Add(key);
                    }
            }

            // Runs even when placement errors exist, so the result can hold both kinds of message.
            ValidateReachability(config, blocked, result);
            result.isValid = result.errors.Count == 0;
            return result;
        }

        /// <summary>
        /// Breadth-first search from the entrance over in-bounds, unblocked cells, stepping in four
        /// directions. Every required access cell must end up visited, and a blocked required cell
        /// never is.
        /// </summary>
        private static void ValidateReachability(
            RestaurantLayoutConfig config, HashSet<string> blocked, LayoutValidationResult result)
        {
            // If the entrance is null, outside the grid or blocked, the search stops and required
            // cells are not checked.
            if (config.entrance == null || !IsInside(config, config.entrance.x, config.entrance.y))
            {
                result.errors.Add("The restaurant entrance is outside the layout."); return;
            }
            if (blocked.Contains(Key(config.entrance.x, config.entrance.y)))
            {
                result.errors.Add("The restaurant entrance is blocked."); return;
            }

            var visited = new HashSet<string>(StringComparer.Ordinal);
            var queue = new Queue<GridCell>();
            queue.Enqueue(config.entrance);
            visited.Add(Key(config.entrance.x, config.entrance.y));
            var directions = new[] { new GridCell(1, 0), new GridCell(-1, 0), new GridCell(0, 1), new GridCell(0, -1) };
            while (queue.Count > 0)
            {
                var cell = queue.Dequeue();
                foreach (var direction in directions)
                {
                    int nextX = cell.x + direction.x;
                    int nextY = cell.y + direction.y;
                    string key = Key(nextX, nextY);
                    if (!IsInside(config, nextX, nextY) || blocked.Contains(key) || !visited.Add(key)) continue;
                    queue.Enqueue(new GridCell(nextX, nextY));
                }
            }

            foreach (var required in config.requiredAccessCells)
                if (required == null || !visited.Contains(Key(required.x, required.y)))
                    result.errors.Add($"Required access cell ({required?.x}, {required?.y}) is unreachable.");
        }

        private static bool IsInside(RestaurantLayoutConfig config, int x, int y)
        {
            return x >= 0 && y >= 0 && x < config.width && y < config.height;
        }

        /// <summary>
        /// For example, (3, -1) becomes "3:-1". The separator keeps (1, 23) and (12, 3) distinct.
        /// </summary>
        private static string Key(int x, int y) { return x + ":" + y; }
    }
}
