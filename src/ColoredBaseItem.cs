using UnityEngine;
/**
 * Base for items that might have a color attribute (gem, block, arrow and so forth)
 * BaseItem <- ColoredBaseItem <- CubeRegular
 *                             <- Block
 *                             <- Arrow
 */
public abstract class ColoredBaseItem : BaseItem {

    /**
     * Represents color index
     */
    public abstract int ColorIndex { get; }
}
