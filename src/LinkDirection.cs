// Also an array index: 0..3 are an item's own directions, 4..7 their opposites in the same order.
public enum LinkDirection
{
    Right = 0,
    UpRight = 1,
    Up = 2,
    UpLeft = 3,
    Left = 4,
    DownLeft = 5,
    Down = 6,
    DownRight = 7,
    None = 8
}
