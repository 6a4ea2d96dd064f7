using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The GamePlay board's rules, through EscapeManager as host/ builds it, on layouts the tests make.</summary>
public class BoardTests : EngineTest
{
    /// <summary>
    /// Play writes its layout as Stage_90.json in the test folder; the number only needs to match
    /// between writing and loading.
    /// </summary>
    const int TestStage = 90;
    /// <summary>
    /// A fresh folder for each test instance, so one test's stage file is never read by another.
    /// </summary>
    readonly string resources = Path.Combine(Path.GetTempPath(), "board-tests-" + Guid.NewGuid().ToString("N"));

    public BoardTests()
    {
        // This is set before any stage is loaded, so Resources reads from the test folder.
        Environment.SetEnvironmentVariable(Resources.PathVariable, resources);
    }

    public override void Dispose()
    {
        // The engine is reset first; only then are the variable cleared and the folder deleted.
        base.Dispose();
        Environment.SetEnvironmentVariable(Resources.PathVariable, null);
        Directory.Delete(resources, true);
    }

    static BlockData Goal(int x, int y, bool locked = false)
    {
        // A locked goal needs one key.
        return new BlockData { x = x, y = y, kind = Block.Kind.Goal, need_key = locked ? 1 : 0 };
    }

    /// <summary>
    /// Lays out a board in the symbols GamePlayScene.Render prints (P marks a character's four cells,
    /// 7 a random colour, o a box with two hit points, ^ &gt; v &lt; a retracted piston facing that way),
    /// ships it as the test stage and starts it.
    /// </summary>
    GamePlayScene Play(string[] rows, params BlockData[] goals)
    {
        var data = ScriptableObject.CreateInstance<StageData>();
        data.stageWidth = rows[0].Length;
        data.stageHeight = rows.Length;
        // Characters are numbered from 1 in reading order.
        int pretty = 0;
        for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[y].Length; x++)
            {
                char c = rows[y][x];
                var b = new BlockData { x = x, y = y, HP = 1 };
                // The digit itself is the colour type, so '3' gives colour type 3.
                if (c >= '1' && c <= '7') { b.kind = Block.Kind.Normal; b.colorType = (Block.ColorType)(c - '0'); }
                else if (c == 'P')
                {
                    // A character covers 2×2 cells and only its top-left P makes a block. A P with
                    // a character already to its left, above or above-left is one of that
                    // character's other three cells and is skipped.
                    if (data.blockDataList.Any(o => o.kind == Block.Kind.Pretty && (o.x == x || o.x == x - 1) && (o.y == y || o.y == y - 1))) continue;
                    b.kind = Block.Kind.Pretty;
                    b.pretty = ++pretty;
                }
                else if ("^>v<".IndexOf(c) >= 0) { b.kind = Block.Kind.Piston; b.piston_dir = "^>v<".IndexOf(c); }
                else if (c == 'o') { b.kind = Block.Kind.Box; b.HP = 2; }
                else
                {
                    // U unbreakable, W unmovable, K key, S spike, X unmovable spike, O a box on
                    // one hit point. Any other character, such as '.', leaves the cell empty.
                    int k = "UWKSXO".IndexOf(c);
                    if (k < 0) continue;
                    b.kind = new[] { Block.Kind.UnBreak, Block.Kind.UnMove, Block.Kind.Key, Block.Kind.Danger, Block.Kind.DangerUnMove, Block.Kind.Box }[k];
                }
                data.blockDataList.Add(b);
            }
        data.goalDataList.AddRange(goals);
        Directory.CreateDirectory(Path.Combine(resources, "StageData"));
        // The format pads the stage number to two digits, so stage 7 would be Stage_07.json.
        File.WriteAllText(Path.Combine(resources, "StageData", string.Format("Stage_{0:00}.json", TestStage)), JsonUtility.ToJson(data));
        return new GamePlayScene(TestStage);
    }

    /// <summary>
    /// Render ends every row with a newline, the last one included.
    /// </summary>
    static string Rows(params string[] rows) { return string.Join("\n", rows) + "\n"; }

    static PistonBlock PistonAt(GamePlayScene scene, int col, int row)
    {
        // The cast throws if that cell holds no piston.
        return (PistonBlock)scene.Board[col, row];
    }

    [Fact]
    public void SlidesCompactEachRowTowardTheirSideUpToTheFixedBlocks()
    {
        var scene = Play(new[] { "1.W2.X.3O4.>5." });

        scene.SlideRight();
        Assert.Equal(Rows(".1W.2X.3O.4T.5"), scene.Render());

        scene.SlideLeft();
        Assert.Equal(Rows("1.W2.X3.O4.T5."), scene.Render());
        // Slides don't count as steps.
        Assert.Equal(0, scene.Steps);
    }

    [Fact]
    public void ACharacterSlidesAndFallsAsOneBlockAndBlocksFallAfterAMove()
    {
        var scene = Play(new[] { "3PP.", ".PP.", "....", "11.." });

        scene.SlideRight();
        Assert.Equal(Rows("....", "..PP", "..PP", ".311"), scene.Render());

        scene.SlideLeft();
        Assert.Equal(Rows("....", "PP..", "PP..", "311."), scene.Render());
    }

    [Fact]
    public void AClickClearsItsGroupAndReportsItButALoneBlockStays()
    {
        var scene = Play(new[] { "12", "11" });

        scene.Click(0, 1);
        Assert.Equal(Rows("..", ".2"), scene.Render());
        // A group of three scores 9.
        Assert.Equal(9, scene.Score);
        Assert.Equal(1, scene.Steps);

        // A lone block is not a group, so this click changes nothing and costs no step.
        scene.Click(1, 1);
        Assert.Equal(Rows("..", ".2"), scene.Render());
        Assert.Equal(9, scene.Score);
        Assert.Equal(1, scene.Steps);
        Assert.False(scene.Perfect);
    }

    [Fact]
    public void AnUnbreakableBlockMovesButIsNeverCleared()
    {
        var scene = Play(new[] { ".U.", "U11" });

        scene.Click(1, 1);
        Assert.Equal(Rows("...", "UU."), scene.Render());

        scene.SlideRight();
        scene.Click(2, 1);
        Assert.Equal(Rows("...", ".UU"), scene.Render());
        Assert.Equal(1, scene.Steps);
    }

    [Fact]
    public void ABoxBesideAClearedGroupLosesAHitPointAndGoesAtNoneThenClearingAllIsPerfect()
    {
        var scene = Play(new[] { "22.", "11o" });

        scene.Click(0, 1);
        // The box has lost one of its two hit points and is now drawn as O.
        Assert.Equal(Rows("...", "22O"), scene.Render());
        Assert.False(scene.Perfect);

        scene.Click(0, 1);
        Assert.Equal(Rows("...", "..."), scene.Render());
        Assert.True(scene.Perfect);
    }

    [Fact]
    public void AKeyThatLandsInALockedGoalUnlocksIt()
    {
        var scene = Play(new[] { "K.", "11" }, Goal(0, 1, locked: true));
        Assert.Equal(Rows("K.", "11"), scene.Render());

        scene.Click(1, 1);

        Assert.Equal(Rows("..", "__"), scene.Render());
        Assert.False(UnityEngine.Object.FindObjectOfType<Goal>().IsLock);
    }

    [Fact]
    public void ACharacterAtItsGoalLeavesAndTheLastOneClearsTheStage()
    {
        var scene = Play(new[] { "PP..PP", "PP..PP", "11..22" }, Goal(0, 2), Goal(4, 2));

        scene.Click(0, 2);
        Assert.Equal(Rows("....PP", "....PP", "__..22"), scene.Render());
        Assert.False(scene.Cleared);

        scene.Click(4, 2);
        Assert.True(scene.Cleared);
        Assert.Equal(Rows("......", "......", "__..__"), scene.Render());
    }

    [Fact]
    public void ACharacterBesideASpikeEndsTheGame()
    {
        var scene = Play(new[] { "PP.", "PP.", "11S" }, Goal(0, 2));

        scene.Click(0, 2);

        Assert.True(scene.GameOver);
        Assert.False(scene.Cleared);
    }

    [Fact]
    public void PistonsToggleAfterEachClear()
    {
        var scene = Play(new[] { "22.", "11^" });

        scene.Click(0, 1);
        // After the first clear the piston is out and fills the cell above it; after the second it
        // is back in.
        Assert.Equal(Rows("..T", "22T"), scene.Render());

        scene.Click(0, 1);
        Assert.Equal(Rows("...", "..T"), scene.Render());
    }

    [Fact]
    public void APistonBeforeALineFullToTheEdgeStaysInOnEverySide()
    {
        var scene = Play(new[] { "v.......", "4.......", "522<11>3" });

        scene.Click(4, 2);

        Assert.Equal(Rows("T.......", "4.......", "522T..T3"), scene.Render());
        foreach (var piston in new[] { PistonAt(scene, 0, 0), PistonAt(scene, 3, 2), PistonAt(scene, 6, 2) })
        {
            Assert.True(piston.IsPiston);
            Assert.False(piston.IsOn);
        }
    }

    [Fact]
    public void ARandomColourBlockTakesOneOfTheColoursPresent()
    {
        var scene = Play(new[] { "7..", "135" });

        // The first character rendered is the random block's cell, so it must be 1, 3 or 5.
        Assert.Contains(scene.Render()[0], "135");
    }
}
