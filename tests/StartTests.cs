/*
 * A fresh boot must finish loading the shop data and then report the Prologue scene.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void BootLoadsThePlayerAndMovesOnToThePrologue()
    {
        using var game = new GameRun();
        string output = game.Run("frames 400", "scene");
        Assert.Contains("ShopDataLoadComplete", output);
        Assert.Contains("scene: Prologue", output);
    }
}
