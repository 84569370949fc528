using System;

using System.Collections.Generic;

namespace Bot {
    /// <summary>
    /// Represents single item at grid cell.
    /// </summary>
    public class Item {
        /// <summary>
        /// Indicates layer of simple item.
        /// </summary>
        public const int SimpleItemLayer = 0;

        /// <summary>
        /// Layers for item types.
        /// </summary>
        private static Dictionary<ItemType, int> s_layers = new Dictionary<ItemType, int>() {
            { ItemType.Simple, SimpleItemLayer },
            { ItemType.Wind,   SimpleItemLayer },
            { ItemType.Pipe,   SimpleItemLayer },
            { ItemType.Stone,  SimpleItemLayer },
            { ItemType.Mirror, SimpleItemLayer + 1 },
            { ItemType.Empty,  SimpleItemLayer },
        };

        /// <summary>
        /// Layers count for items.
        /// </summary>
        public static readonly int LayersCount = 2;
        /// <summary>
        /// Initializes a new instance of the <see cref="Bot.Item"/> class with given parameters.
        /// </summary>
        /// <param name="type">Item type.</param>
        /// <param name="color">Item color index or less than zero if absent.</param>
        /// <param name="symbol">Item symbol index or less than zero if absent.</param>
        public Item(ItemType type, int color = -1, int symbol = -1) {
            Color = color;
            Symbol = symbol;
            Type = type;
        }

        /// <summary>
        /// Represents item type.
        /// </summary>
        /// <value>Item type.</value>
        public ItemType Type { get; private set; }
        /// <summary>
        /// Represents item color index.
        /// </summary>
        /// <value>The color.</value>
        public int Color { get; set; }
        /// <summary>
        /// Represents item symbol index.
        /// </summary>
        /// <value>The symbol.</value>
        public int Symbol { get; set; }

        /// <summary>
        /// Determines if this items have color property.
        /// </summary>
        /// <value><c>true</c> if this item has color; otherwise, <c>false</c>.</value>
        public bool HasColor {
            get {
                return Color != -1;
            }
        }
        /// <summary>
        /// Determines if this item have symbol property.
        /// </summary>
        /// <value><c>true</c> if this item has symbol; otherwise, <c>false</c>.</value>
        public bool HasSymbol {
            get {
                return Symbol != -1;
            }
        }

        /// <summary>
        /// Gets item's physical layer which represents it's type.
        /// </summary>
        /// <value>The item layer.</value>
        public int Layer {
            get {
                return GetItemTypeLayer(Type);
            }
        }

        /// <summary>
        /// Gets the item type layer.
        /// </summary>
        /// <returns>Item type layer number.</returns>
        /// <param name="type">Item type.</param>
        public static int GetItemTypeLayer(ItemType type) {
            return s_layers[type];
        }

        /// <summary>
        /// Destroys color information of this item.
        /// </summary>
        public void RemoveColor() {
            Color = -1;
        }

        /// <summary>
        /// Destroys symbol information of this item.
        /// </summary>
        public void RemoveSymbol() {
            Symbol = -1;
        }
    }
}
