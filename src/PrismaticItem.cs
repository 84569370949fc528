// The gem of the Prismatic booster: the universal colour and symbol (index = count), linking with every other.
public class PrismaticItem : SimpleItem
{
    public override void SetColorAndSymbol(int colorIndex, int symbolIndex)
    {
        base.SetColorAndSymbol(PuzzleData.Instance.ColorsCount, PuzzleData.Instance.SymbolsCount);
    }

    public override bool CanColorLink(int otherColorIndex)
    {
        return otherColorIndex >= 0;
    }

    public override bool CanSymbolLink(int otherSymbolIndex)
    {
        return otherSymbolIndex >= 0;
    }
}
