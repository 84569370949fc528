// Fills the PuzzleData registry of the boot scene: blank sprites and the prefabs built in code.
public static class PuzzleDataContent
{
    public static void Fill(PuzzleData puzzleData)
    {
    }
}
