using Bot;
using Xunit;

public class BotRuleTests
{
    [Fact]
    public void ADropPassesAnEmptyCellThenStacksOnItUntilTheColumnIsFull()
    {
        var game = new GameController(1, 3);
        game.grid[0, 1].AddItem(new Item(ItemType.Empty));

        Assert.True(game.DropItem(new Item(ItemType.Simple, 0, 0), 0));
        Assert.True(game.DropItem(new Item(ItemType.Simple, 1, 1), 0));
        Assert.Equal(0, game.grid[0, 0].GetLinkableItem().Color);
        Assert.Equal(1, game.grid[0, 2].GetLinkableItem().Color);

        Assert.False(game.DropItem(new Item(ItemType.Simple, 2, 2), 0));
        Assert.True(game.CanDrop(0, Item.GetItemTypeLayer(ItemType.Mirror)));
    }

    [Fact]
    public void ASymbolOnlyLinkAcrossTheDiagonalTakesTheSymbolAndLeavesTheColour()
    {
        var game = new GameController(3, 3);
        game.DropItem(new Item(ItemType.Simple, 0, 5), 0);
        game.DropItem(new Item(ItemType.Simple, 1, 6), 1);
        game.DropItem(new Item(ItemType.Simple, 2, 5), 1);

        Assert.Equal((2 * 2 + 2) * 15, game.CountGridScore());
        game.RemoveLinked();
        Assert.False(game.grid[0, 0].GetLinkableItem().HasSymbol);
        Assert.Equal(0, game.grid[0, 0].GetLinkableItem().Color);
        Assert.False(game.grid[1, 1].GetLinkableItem().HasSymbol);
        Assert.Equal(6, game.grid[1, 0].GetLinkableItem().Symbol);
    }

    [Fact]
    public void AWindmillHoldsWhatIsAboveItWhenTheCellBelowEmpties()
    {
        var game = new GameController(2, 3);
        game.DropItem(new Item(ItemType.Simple, 0, 0), 0);
        game.DropItem(new Item(ItemType.Wind), 0);
        game.DropItem(new Item(ItemType.Simple, 4, 4), 0);
        game.DropItem(new Item(ItemType.Simple, 0, 0), 1);

        game.RemoveLinked();
        game.FallItems();

        Assert.True(game.grid[0, 0].IsOpen(Item.SimpleItemLayer));
        Assert.True(game.grid[0, 1].HasItem(ItemType.Wind));
        Assert.Equal(4, game.grid[0, 2].GetLinkableItem().Color);
    }

    [Fact]
    public void AnItemFallsThroughAnEmptyCellToTheOpenCellBelow()
    {
        var game = new GameController(2, 4);
        game.DropItem(new Item(ItemType.Simple, 0, 0), 0);
        game.DropItem(new Item(ItemType.Empty), 0);
        game.DropItem(new Item(ItemType.Simple, 4, 4), 0);
        game.DropItem(new Item(ItemType.Simple, 0, 0), 1);
        Assert.Equal(4, game.grid[0, 2].GetLinkableItem().Color);

        game.RemoveLinked();
        game.FallItems();

        Assert.Equal(4, game.grid[0, 0].GetLinkableItem().Color);
        Assert.True(game.grid[0, 1].HasItem(ItemType.Empty));
        Assert.True(game.grid[0, 2].IsOpen(Item.SimpleItemLayer));
    }

    [Fact]
    public void MovingUpAFullColumnHitsTheTopAndDestroysItsTopItems()
    {
        var game = new GameController(3, 3);
        for (int i = 0; i < 3; i++)
        {
            game.DropItem(new Item(ItemType.Simple, i, i), 0);
        }
        game.DropItem(new Item(ItemType.Simple, 7, 7), 1);
        game.DropItem(new Item(ItemType.Wind), 2);

        Assert.Equal(1, game.MoveUpItems());

        Assert.Equal(0, game.grid[0, 1].GetLinkableItem().Color);
        Assert.True(game.grid[0, 0].IsOpen(Item.SimpleItemLayer));
        Assert.True(game.grid[0, 2].IsOpen(Item.SimpleItemLayer));
        Assert.Equal(7, game.grid[1, 1].GetLinkableItem().Color);
        Assert.True(game.grid[2, 0].HasItem(ItemType.Wind));
    }
}
