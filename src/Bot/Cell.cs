using System.Collections.Generic;
using System;

namespace Bot {
    public class CellLinkInfo {
        /// <summary>
        /// Whether this item is part of some chain of items with color matching.
        /// </summary>
        public bool isColorLinked;
        /// <summary>
        /// Whether this item is part of some chain of items with symbol matching.
        /// </summary>
        public bool isSymbolLinked;
        /// <summary>
        /// Index of linked group of items in grid.
        /// </summary>
        public int groupIndex = -1;
        /// <summary>
        /// Cell index in grid table.
        /// </summary>
        public int cellIndex = -1;

        public void Reset() {
            groupIndex = cellIndex = -1;
            isColorLinked = isSymbolLinked = false;
        }
    }
    /// <summary>
    /// Represents grid's single cell.
    /// </summary>
    public class Cell {
        /// <summary>
        /// All items located at this cell.
        /// </summary>
        private Dictionary<ItemType, Item> items = new Dictionary<ItemType, Item>();
        /// <summary>
        /// First index stands for layer. Second index is type of item.
        /// </summary>
        private List<Dictionary<ItemType, Item>> layers = new List<Dictionary<ItemType, Item>>();

        public Cell() {
            for (int i = 0; i < Item.LayersCount; i++) {
                layers.Add(new Dictionary<ItemType, Item>());
            }
        }

        /// <summary>
        /// Retrieves item by it's type.
        /// </summary>
        /// <param name="type">Item type.</param>
        /// <returns>Item with given type from this cell.</returns>
        public Item this[ItemType type] {
            get {
                return items[type];
            }
        }
        /// <summary>
        /// Adds new item to this cell.
        /// </summary>
        /// <param name="item">Item which have to be placed at this cell.</param>
        public void AddItem(Item item) {
            if (items.ContainsKey(item.Type)) {
                throw new InvalidOperationException("Cell already has item of type " + item.Type.ToString());
            }
            items.Add(item.Type, item);
            layers[item.Layer].Add(item.Type, item);
        }

        /// <summary>
        /// Removes item of given type from this cell.
        /// </summary>
        /// <param name="type">Item type to remove from this cell.</param>
        /// <returns><c>True</c> if item was removed or false if item not found in this cell.</returns>
        public bool RemoveItem(ItemType type) {
            bool removed = items.Remove(type);
            layers[Item.GetItemTypeLayer(type)].Remove(type);
            return removed;
        }

        /// <summary>
        /// Removes given item from this cell.
        /// </summary>
        /// <param name="item">Item to remove from this cell.</param>
        /// <returns><c>True</c> if item was removed or false if item not found in this cell.</returns>
        public bool RemoveItem(Item item) {
            bool removed = false;
            if (items.ContainsKey(item.Type) && items[item.Type] == item) {
                removed = items.Remove(item.Type);
                layers[item.Layer].Remove(item.Type);
            }
            return removed;
        }

        /// <summary>
        /// Checks if this cell contains item of specific type.
        /// </summary>
        /// <param name="type">Item type to check.</param>
        /// <returns><c>True</c> if this cell has item of given type; otherwise, <c>False</c>.</returns>
        public bool HasItem(ItemType type) {
            return items.ContainsKey(type);
        }

        /// <summary>
        /// Gets the item which could be linked with items in other cells.
        /// </summary>
        /// <returns>Linkable item or <c>null</c>.</returns>
        public Item GetLinkableItem() {
            // Order is important!
            if (items.ContainsKey(ItemType.Simple)) {
                return items[ItemType.Simple];
            }
            if (items.ContainsKey(ItemType.Wind)) {
                return items[ItemType.Wind];
            }
            return null;
        }
        public Item GetItemCanFall() {
            if (items.ContainsKey(ItemType.Simple)) {
                return items[ItemType.Simple];
            }
            if (items.ContainsKey(ItemType.Stone)) {

                return items[ItemType.Stone];
            }
            return null;
        }
        public Item GetItemCanMoveUp() {
            // Order is important!
            if (items.ContainsKey(ItemType.Simple)) {
                return items[ItemType.Simple];
            }
            if (items.ContainsKey(ItemType.Wind))
                return items[ItemType.Wind];
            if (items.ContainsKey(ItemType.Stone)) {

                return items[ItemType.Stone];
            }
            return null;
        }

        /// <summary>
        /// Checks if this cell is empty for all items placed at some layer.
        /// </summary>
        /// <param name="layer">Layer index or integer less than zero to test all items in cell.</param>
        public bool IsOpen(int layer) {
            return layer >= 0 ? layers[layer].Count == 0 : items.Count == 0;
        }

        public void Clear() {
            items.Clear();
            for (int i = 0; i < layers.Count; i++) {
                layers[i].Clear();
            }
        }
    }
}
