using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The 20×20 board with the flip, its objects built as host/ builds the GamePlay scene's.</summary>
public class SlideSameCoreTests : EngineTest
{
    [Fact]
    public void FillSlideFlipAndClearTheBoard()
    {
        var core = new GameObject("SlideSameCore").AddComponent<SlideSameCore>();
        var baseBlock = GamePlayScene.Prototype<Block>("BaseBlock", core.transform);
        baseBlock.SetBlockData(new BlockData { kind = Block.Kind.Normal, colorType = Block.ColorType.Red });
        var blockParent = new GameObject("Blocks").transform;
        GamePlayScene.Set(core, "baseBlock", baseBlock);
        GamePlayScene.Set(core, "m_BlockParent", blockParent);
        GamePlayScene.Set(core, "m_NextBlockParent", new GameObject("Next").transform);
        int score = 0, efforts = 0;
        bool cleared = false;
        core.onAddScore = n => score += n;
        core.onAddEfforts = () => efforts++;
        core.onClearGame = () => cleared = true;

        core.ChangeDifficult();
        var blocks = blockParent.GetComponentsInChildren<Block>();
        Assert.Equal(400, blocks.Length);
        Assert.All(blocks, b => Assert.Equal(Block.ColorType.Red, b.colorType));

        var pair = blocks.Where(b => b.Row == 0 && b.Col < 2).ToArray();
        foreach (var b in pair) b.SetBlockData(new BlockData { kind = Block.Kind.Normal, colorType = Block.ColorType.Blue });
        core.SelectBlock(blocks.First(b => b.Col == 5 && b.Row == 5));
        EngineHost.RunFrames(1);
        Assert.Equal(398, score);
        Assert.False(cleared);

        core.OnSelectRight();
        Assert.Equal(new[] { 18, 19 }, pair.Select(b => b.Col).OrderBy(c => c));

        core.OnSelectUp();
        EngineHost.RunSeconds(0.5f);
        Assert.All(pair, b => Assert.Equal(19, b.Row));

        core.SelectBlock(pair[0]);
        Assert.Equal(400, score);
        Assert.Equal(3, efforts);
        Assert.True(cleared);

        core.ChangeDifficult();
        EngineHost.RunFrames(1);
        Assert.Equal(400, core.CountChainBlock(blockParent.GetComponentInChildren<Block>()));
    }
}
