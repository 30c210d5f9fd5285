/*
 * Declares the data for equipment and the restaurant floor grid: equipment footprint and prices
 * with validation, grid coordinates, and the layout's size, entrance and access cells.
 */
using System;
using System.Collections.Generic;
using KitchenRivals.Core;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class EquipmentDefinition
    {
        public string id;
        public string displayName;
        public int width = 1;
        public int height = 1;
        public int purchasePrice;
        public int sellPrice;
        public bool blocksMovement = true;

        public void Validate()
        {
            DomainGuard.Required(id, nameof(id));
            DomainGuard.Required(displayName, nameof(displayName));
            DomainGuard.NonNegative(purchasePrice, nameof(purchasePrice));
            DomainGuard.NonNegative(sellPrice, nameof(sellPrice));
            // Zero or negative width or height is rejected, and the sell price may at most equal
            // the purchase price.
            if (width <= 0 || height <= 0)
            { throw new InvalidOperationException($"Equipment '{id}' must have a positive footprint."); }
            if (sellPrice > purchasePrice)
            { throw new InvalidOperationException($"Equipment '{id}' cannot sell for more than its purchase price."); }
        }
    }

    [Serializable]
    public sealed class GridCell
    {
        public int x;
        public int y;
        /// <summary>
        /// The parameterless constructor leaves both coordinates at 0.
        /// </summary>
        public GridCell() {}
        public GridCell(int x, int y) { this.x = x; this.y = y; }
    }

    [Serializable]
    public sealed class RestaurantLayoutConfig
    {
        public int width = 12;
        public int height = 10;
        /// <summary>
        /// The default layout is 12 by 10 cells, with the entrance at 0, 0 and no access cells.
        /// </summary>
        public GridCell entrance = new GridCell(0, 0);
        public List<GridCell> requiredAccessCells = new List<GridCell>();
    }
}
