/*
 * Drives the rush, pro and flip modes through a text-command Player and checks what it reports,
 * along with block positions, timers and colliders read from the scene. Each test starts a mode
 * with Play.Start, then advances the engine with "wait" commands, EngineHost.Step or
 * EngineHost.Run. It reads state from the GameManager and block manager singletons and from
 * objects found by name. The helpers parse the time label, collect shattered pieces, push a flip
 * block to a chosen offset and compare vectors to three decimals. The tests share engine
 * singletons and saved preferences, so they run one at a time.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JalreTo;
using UnityEngine;
using Xunit;

public class ModesTests
{
    [Fact]
    public void RushAddsTimeForAPerfectTakesSomeForATrimAndEndsTheRunWhenTheTimeRunsOut()
    {
        // "click Button_Close" dismisses the tutorial popup that the first play of a mode shows,
        // so the block starts sliding.
        Player player = Play.Start("rush", "play", "click Button_Close");
        Assert.Equal(10f, TimeLeft(), 3);
        float start = Time.time;
        // In rush, an offset of 0.05 counts as a perfect landing.
        string seen = Play.DropAt(player, 0.05f);
        Assert.Contains("score 1", seen);
        Assert.Contains("triggers: Time Add:Add", seen);
        // Expected value is the 10 starting seconds, less the time the drop took, plus the
        // 3-second reward: a 1.2 s drop gives 11.8. The 0.15 tolerance covers the label's
        // one-decimal rounding.
        Assert.Equal(10f - (Time.time - start) + 3f, TimeLeft(), 0.15f);
        float before = TimeLeft();
        start = Time.time;
        Assert.Contains("triggers: Time Add:Add", Play.DropAt(player, 0.6f));
        // At an offset of 0.6 the landing is not perfect, so one second is taken on top of the
        // time that passed.
        Assert.Equal(before - (Time.time - start) - 1f, TimeLeft(), 0.15f);
        // Runs half a second past what is left, so the timer reaches zero.
        EngineHost.Run(TimeLeft() + 0.5f);
        seen = player.Describe();
        Assert.Contains("GAMEPLAY_SCREEN", seen);
        // The label stops at 0.0, and the timed-out popup shows while the screen is still
        // gameplay.
        Assert.Contains("time left: 0.0 | popup Popup_Timedout", seen);
        Assert.True(Play.Blocks.activeBlock == null);
        // The lost screen follows three seconds later, and exactly one screenshot has been
        // recorded by then.
        Assert.Contains("LOST_SCREEN", player.Run("wait 3"));
        Assert.Single(Application.screenshots);
    }

    [Fact]
    public void ProSnapsADropWithinAQuarterAndShattersAnyOtherLanding()
    {
        // Seeds Random so the run behaves the same on every execution.
        Random.InitState(3);
        Player player = Play.Start("pro", "play", "click Button_Close");
        string seen = Play.DropAt(player, 0.2f);
        Assert.Contains("score 1", seen);
        Assert.Contains("sounds: block_perfect_01", seen);
        // An offset of 0.2 is within a quarter, so the block snaps to x 0 over the tower.
        Assert.Equal(0f, Play.Center(Play.Blocks.previousBlock).x, 3);
        // Records the camera rotation to show that the shatter shakes it.
        Vector3 camera = Scene.mainCamera.transform.rotation.eulerAngles;
        seen = Play.DropAt(player, 0.6f);
        Assert.Contains("top SHATTERED", seen);
        Assert.Contains("sounds: DeadFlash", seen);
        Assert.Contains("triggers: Die Flash:DieFXFlash", seen);
        // An offset of 0.6 shatters the top into four pieces.
        Assert.Equal(4, Pieces().Count);
        player.Run("wait 0.05");
        Assert.NotEqual(camera, Scene.mainCamera.transform.rotation.eulerAngles);
        Assert.Contains("LOST_SCREEN", player.Run("wait 4"));
    }

    [Fact]
    public void FlipSlidesTheBlockUpsideDownBesideTheTowerAndFlipsItOntoTheTop()
    {
        Player player = Play.Start("flip", "play", "click Button_Close");
        // The flip block starts beside the tower at z 3 and height 0, upside down (up.y is -1).
        GameObject block = Play.Blocks.activeBlock;
        Assert.Equal(0f, Play.Center(block).y, 3);
        Assert.Equal(3f, Play.Center(block).z, 3);
        Assert.Equal(-1f, block.transform.up.y, 3);
        Play.DropAt(player, 0.1f);
        // Half a second lets the flip animation finish.
        string seen = player.Run("wait 0.5");
        Assert.Contains("score 1", seen);
        Assert.Contains("sounds: block_perfect_01", seen);
        // The landing counts as perfect, so the block ends centred on the tower at height 0.75 and
        // right side up.
        Near(new Vector3(0f, 0.75f, 0f), Play.Center(block));
        Assert.Equal(1f, block.transform.up.y, 3);
    }

    /// <summary>
    /// Each row gives the mode, whether the revive reuses the lost block, text expected after
    /// reviving, and the commands that end the run. Rush loses by letting the 10 s run out; the pro
    /// rows tap either after 0.85 s more sliding or at once.
    /// </summary>
    [Theory]
    [InlineData("rush", false, "time left: 10.0", "wait 13.5")]
    [InlineData("pro", true, "top MOVING", "wait 0.85", "tap", "wait 4")]
    [InlineData("pro", true, "top MOVING", "tap", "wait 4")]
    [InlineData("flip", false, "top MOVING", "tap", "wait 4")]
    public void ContinuingAfterTheRunEndsStacksTheReviveBlockOnTheTower(string mode, bool reusesTheLostBlock, string shown, params string[] lose)
    {
        Player player = Play.Start(mode, "play", "click Button_Close");
        foreach (string command in lose)
        {
            player.Run(command);
        }
        Assert.Equal(TorroDorArcade.State.LOST_SCREEN, TorroDorArcade.instance.flowState);
        GameObject lost = Play.Blocks.activeBlock;
        // "play" on the lost screen continues the run.
        string seen = player.Run("play");
        GameObject revived = Play.Blocks.previousBlock;
        Assert.Contains("GAMEPLAY_SCREEN", seen);
        // The revive block adds one 0.75 layer to the 0.75 base, so the tower reports 1.50.
        Assert.Contains("tower 1.50", seen);
        Assert.Contains(shown, seen);
        Assert.Contains("popup none", seen);
        Assert.Equal("ReviveBLock", revived.name);
        // Only pro turns the lost block itself into the revive block; the other modes create a new
        // object.
        Assert.Equal(reusesTheLostBlock, ReferenceEquals(lost, revived));
        player.Run("wait 0.5");
        Assert.True(revived.activeInHierarchy);
        Near(new Vector3(0f, 0.75f, 0f), Play.Center(revived));
        // The revive block has the full 3 by 0.75 by 3 footprint, centred on the tower.
        Near(new Vector3(3f, 0.75f, 3f), revived.GetComponent<BoxCollider>().bounds.size);
    }

    [Theory]
    [InlineData("rush", "rushTuto")]
    [InlineData("pro", "proTuto")]
    [InlineData("flip", "flipTuto")]
    public void EachModeShowsItsTutorialOnlyOnTheFirstPlay(string mode, string key)
    {
        Player player = Play.Start(mode);
        string seen = player.Run("play");
        Assert.Contains("popup Popup_Tutorial", seen);
        // No block is sliding while the tutorial popup is open.
        Assert.Contains("top none", seen);
        // Of the three tutorial pages, only the one for this mode exists in the scene.
        Assert.Equal(new[] { mode }, new[] { "flip", "pro", "rush" }.Where(page => GameObject.Find(page) != null));
        seen = player.Run("click Button_Close");
        Assert.Equal(1, PlayerPrefs.GetInt(key));
        Assert.Contains("popup none", seen);
        Assert.Contains("top MOVING", seen);
        // Tapping and waiting loses the run, and "home" goes back, so the next "play" is a second
        // play.
        player.Run("tap");
        player.Run("wait 4");
        player.Run("home");
        seen = player.Run("play");
        Assert.Contains("popup none", seen);
        Assert.Contains("top MOVING", seen);
    }

    [Fact]
    public void APerfectAddsThreeSecondsAndAnyOtherLandingTakesOne()
    {
        Play.Start("rush", "play", "click Button_Close");
        TimedGameManager game = (TimedGameManager)GameManager.instance;
        UISprite sign = GameObject.Find("Time Add").GetComponent<UISprite>();
        float before = TimeLeft();
        // Calls the reward directly instead of landing a block; one Step lets the label and the
        // sign update.
        game.OnPerfect();
        EngineHost.Step();
        Assert.Equal(before + 3f, TimeLeft(), 0.15f);
        Assert.Equal("RushTimerReward", sign.spriteName);
        Assert.Equal(Color.green, sign.color);
        before = TimeLeft();
        game.OnNotPerfect();
        EngineHost.Step();
        Assert.Equal(before - 1f, TimeLeft(), 0.15f);
        Assert.Equal("RushTimerPenalty", sign.spriteName);
        Assert.Equal(Color.red, sign.color);
    }

    /// <summary>
    /// The bar value is the fraction of 10 seconds left: after 2 s it is 8/10 = 0.8, and after 7 s
    /// it is 0.3. The expected red and green components of the fill are listed for each value.
    /// </summary>
    [Theory]
    [InlineData("wait 2", 0.8f, 0.74f, 0.94f)]
    [InlineData("wait 7", 0.3f, 1f, 0.49f)]
    public void TheTimeBarBlendsYellowToGreenAboveHalfAndRedToYellowBelow(string wait, float value, float red, float green)
    {
        Play.Start("rush", "play", "click Button_Close", wait);
        GameObject bar = GameObject.Find("Time Bar");
        Color color = bar.transform.GetChild(0).GetComponent<UISprite>().color;
        Assert.Equal(value, bar.GetComponent<UIProgressBar>().value, 2);
        Assert.Equal(red, color.r, 2);
        Assert.Equal(green, color.g, 2);
    }

    /// <summary>
    /// Rows: offset 0.24 on a 3-wide block is perfect; 0.26 shatters into four; a 2-wide block at
    /// 2.6 falls whole with no pieces.
    /// </summary>
    [Theory]
    [InlineData(0.24f, 3f, true, 0)]
    [InlineData(0.26f, 3f, false, 4)]
    [InlineData(2.6f, 2f, false, 0)]
    public void ProJudgesALandingByItsOffsetFromTheBlockBelow(float offset, float size, bool perfect, int pieces)
    {
        Play.Start("pro", "play", "click Button_Close");
        GameObject block = Play.Blocks.activeBlock;
        ProBlock pro = block.GetComponent<ProBlock>();
        block.transform.localScale = new Vector3(size, 0.75f, size);
        block.transform.position = new Vector3(offset, 0.75f, 0f);
        // Forcing FALLING judges the landing at once from the position and scale set above.
        pro.SetState(ProBlock.BlockState.FALLING);
        Assert.Equal(perfect ? ProBlock.UsedBlockState.PERFECT_FIT : ProBlock.UsedBlockState.FELL, pro.usedBlockState);
        // A perfect fit snaps x to 0; otherwise the block stays at the offset.
        Assert.Equal(perfect ? 0f : offset, block.transform.position.x, 3);
        Assert.Equal(pieces == 0, block.activeSelf);
        // The rigidbody turns non-kinematic only when the block falls whole. A shattered block is
        // deactivated instead.
        Assert.Equal(!perfect && pieces == 0, !block.GetComponent<Rigidbody>().isKinematic);
        List<GameObject> found = Pieces();
        Assert.Equal(pieces, found.Count);
        foreach (GameObject piece in found)
        {
            Bounds bounds = piece.GetComponent<BoxCollider>().bounds;
            // Each piece is a 1.5 by 0.75 by 1.5 quarter, centred 0.75 from the block's centre on
            // both x and z.
            Near(new Vector3(1.5f, 0.75f, 1.5f), bounds.size);
            Assert.Equal(0.75f, Mathf.Abs(bounds.center.x - offset), 3);
            Assert.Equal(0.75f, Mathf.Abs(bounds.center.z), 3);
        }
        // Counting the distinct sign pairs of the pieces' offsets shows that each quadrant holds
        // exactly one piece.
        Assert.Equal(pieces, found.Select(piece => (System.Math.Sign(piece.transform.position.x - offset), System.Math.Sign(piece.transform.position.z))).Distinct().Count());
    }

    [Theory]
    [InlineData(true, 0.2f)]
    [InlineData(true, -0.6f)]
    [InlineData(false, 0.6f)]
    [InlineData(false, -0.2f)]
    public void AFlipKeepsTheOverlapAndDropsTheOverhangOnEitherAxisAndSide(bool alongX, float offset)
    {
        Play.Start("flip", "play", "click Button_Close");
        // A first perfect flip along x is placed so that the next block slides along z.
        if (!alongX)
        {
            Flip(true, 0f);
        }
        FlipBlock block = Flip(alongX, offset);
        Bounds kept = block.GetComponent<BoxCollider>().bounds;
        Bounds piece = GameObject.Find("FallingBlock(Clone)").GetComponent<BoxCollider>().bounds;
        System.Func<Vector3, float> along = v => alongX ? v.x : v.z;
        System.Func<Vector3, float> across = v => alongX ? v.z : v.x;
        Assert.Equal(FlipBlock.UsedBlockState.FIT, block.usedBlockState);
        Assert.Equal(alongX ? 0.75f : 1.5f, kept.center.y, 3);
        Assert.Equal(0.75f, kept.size.y, 3);
        // The kept part is 3 minus the overhang, centred at half the offset. The piece is the
        // overhang, centred past the edge: at 0.6 the kept part is 2.4 wide at 0.3, and the piece
        // is 0.6 wide at 1.8.
        Assert.Equal(3f - Mathf.Abs(offset), along(kept.size), 3);
        Assert.Equal(offset / 2f, along(kept.center), 3);
        Assert.Equal(Mathf.Abs(offset), along(piece.size), 3);
        Assert.Equal(System.Math.Sign(offset) * (1.5f + Mathf.Abs(offset) / 2f), along(piece.center), 3);
        Assert.Equal(3f, across(kept.size), 3);
        Assert.Equal(3f, across(piece.size), 3);
        Assert.Equal(0f, across(kept.center), 3);
        Assert.Equal(0f, across(piece.center), 3);
    }

    [Fact]
    public void AFlipThatLandsPastTheTowerFallsAndEndsTheRun()
    {
        Player player = Play.Start("flip", "play", "click Button_Close");
        // An offset of 3.1 leaves no overlap with the 3-wide block below.
        FlipBlock block = Flip(true, 3.1f);
        Assert.Equal(FlipBlock.UsedBlockState.FELL, block.usedBlockState);
        Assert.False(block.GetComponent<Rigidbody>().isKinematic);
        Assert.InRange(Play.Center(block.gameObject).y, -10f, 0.7f);
        Assert.Contains("LOST_SCREEN", player.Run("wait 4"));
    }

    static float TimeLeft()
    {
        string text = GameObject.Find("TimeLabel").GetComponent<UILabel>().text;
        // InvariantCulture parses the decimal point no matter what the machine's locale is.
        return float.Parse(text.Substring("time left: ".Length), CultureInfo.InvariantCulture);
    }

    static List<GameObject> Pieces()
    {
        List<GameObject> found = new List<GameObject>();
        // Find returns one object per call. Renaming each piece hides it from the next Find, so
        // the loop gathers them all, and the pieces keep the new name.
        for (GameObject piece; (piece = GameObject.Find("FallingBlock(Clone)")) != null; found.Add(piece))
        {
            piece.name = "counted piece";
        }
        return found;
    }

    /// <summary>
    /// Moves the sliding flip block to offset from the block below along its slide axis, taps it
    /// over and runs frames until the flip has landed.
    /// </summary>
    static FlipBlock Flip(bool alongX, float offset)
    {
        GameObject block = Play.Blocks.activeBlock;
        Vector3 below = Play.Center(Play.Blocks.previousBlock);
        Vector3 at = block.transform.position;
        // Moves the block only along the chosen axis and keeps its other coordinates.
        block.transform.position = alongX ? new Vector3(below.x + offset, at.y, at.z) : new Vector3(at.x, at.y, below.z + offset);
        // Entering ANIMATION starts the flip as a tap would.
        block.GetComponent<FlipBlock>().SetState(FlipBlock.BlockState.ANIMATION);
        EngineHost.Run(0.5f);
        return block.GetComponent<FlipBlock>();
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
        Assert.Equal(expected.z, actual.z, 3);
    }
}
