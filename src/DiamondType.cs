public enum DiamondType
{
    White,
    FullHand,
    SmallFullHand,
    YellowMirror
}
