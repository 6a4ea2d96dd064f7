using Xunit;

public class HostTests : EngineTest
{
    [Fact]
    public void StageOneFromTheShippedDataIsClearedByItsMoves()
    {
        var scene = new GamePlayScene(1);
        Assert.Equal("PP....\nPP....\n11....\n115566\n116622\n112233\n", scene.Render());

        scene.Click(1, 5);

        Assert.True(scene.Cleared);
        Assert.False(scene.GameOver);
        Assert.Equal(64, scene.Score);
        Assert.Equal(1, scene.Steps);
    }
}
