using Bot;
using Xunit;

public class BotTests
{
    [Fact]
    public void DroppedItemsStackInTheColumnUntilItIsFull()
    {
        var game = new GameController(3, 2);
        Assert.True(game.DropItem(new Item(ItemType.Simple, 0, 0), 1));
        Assert.True(game.DropItem(new Item(ItemType.Simple, 1, 1), 1));
        Assert.Equal(0, game.grid[1, 0].GetLinkableItem().Color);
        Assert.Equal(1, game.grid[1, 1].GetLinkableItem().Color);
        Assert.False(game.CanDrop(1, Item.SimpleItemLayer));
        Assert.False(game.DropItem(new Item(ItemType.Simple, 2, 2), 1));
    }

    [Fact]
    public void ALinkedGroupScoresAndBothLinkedItemsAreRemoved()
    {
        var game = new GameController(4, 3);
        game.DropItem(new Item(ItemType.Simple, 0, 0), 0);
        game.DropItem(new Item(ItemType.Simple, 0, 0), 1);
        game.DropItem(new Item(ItemType.Simple, 1, 2), 3);

        // two items linked by colour and by symbol: 4 link marks in one group
        Assert.Equal((4 * 4 + 4) * 15, game.CountGridScore());
        game.RemoveLinked();
        Assert.Null(game.grid[0, 0].GetLinkableItem());
        Assert.Null(game.grid[1, 0].GetLinkableItem());
        Assert.NotNull(game.grid[3, 0].GetLinkableItem());
    }

    [Fact]
    public void AColourOnlyLinkTakesTheColourAndLeavesTheSymbol()
    {
        var game = new GameController(3, 3);
        game.DropItem(new Item(ItemType.Simple, 2, 0), 0);
        game.DropItem(new Item(ItemType.Simple, 2, 1), 0);
        game.DropItem(new Item(ItemType.Simple, 2, 2), 1);

        Assert.Equal((3 * 3 + 3) * 15, game.CountGridScore());
        game.RemoveLinked();
        Item item = game.grid[0, 1].GetLinkableItem();
        Assert.False(item.HasColor);
        Assert.Equal(1, item.Symbol);
        Assert.Equal(0, game.CountGridScore());
    }
}
