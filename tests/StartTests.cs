using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameReachesMorisFirstLine()
    {
        using var game = new Game().NewGame();
        string screen = game.Do("wait 2", "show");
        Assert.Contains("Mori: Good morning", screen);
        Assert.Equal(500, Game.GM._save.carrots);
    }

    [Fact]
    public void ReturningPlayerResumes()
    {
        using var game = Game.Returning(s => s.carrots = 1234);
        Assert.Equal(1234, Game.GM._save.carrots);
        Assert.Contains("CoinText: 1234", game.Show());
    }
}
