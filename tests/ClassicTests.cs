/*
 * Drives the classic stacking game end to end through the Play helper. A case starts a mode, sends
 * text commands with Player.Run, and drops the moving block at an offset from the one below with
 * Play.DropAt; each call returns a status line that the assertions search for scores, screens,
 * sounds and events. Other cases reach into scene objects such as blocks, the camera, markers,
 * spawners and colors, and advance time through EngineHost. The static helpers at the end let a
 * case skip drop timing: Land places the top block by hand and forces it to fall, Ledge calls
 * CheckForProp directly, and Box, On, Same and Close read and compare geometry to about a
 * thousandth. lastArea is static state that Land's listener fills and that the landing theory
 * reads afterwards.
 */
using System.Collections.Generic;
using JalreTo;
using UnityEngine;
using Xunit;
using S = Block.UsedBlockState;

public class ClassicTests
{
    [Fact]
    public void APerfectDropSnapsScoresAndTheNextBlockSlidesOnTheOtherAxis()
    {
        Player player = Play.Start("classic", "play");
        Vector3 start = Play.Center(Play.Blocks.activeBlock);
        // An offset of 0.1 lies inside the perfect window (the landing theory still counts 0.15 as
        // perfect), so the score rises, the first perfect sound plays and the landed block is
        // snapped to x 0.
        string seen = Play.DropAt(player, 0.1f);
        Assert.Contains("score 1", seen);
        Assert.Contains("sounds: block_perfect_01", seen);
        Assert.Equal(0f, Play.Center(Play.Blocks.previousBlock).x, 3);
        // The next block starts on a different z because it slides along the other axis.
        Assert.NotEqual(start.z, Play.Center(Play.Blocks.activeBlock).z);
    }

    [Fact]
    public void AMissEndsTheRunAndContinuingRevives()
    {
        var p = Play.Start("classic", "play");
        Assert.Contains("score 1", Play.DropAt(p, 1f));
        // The overhang of 1 is cut off the 3-wide block, leaving 3 − 1 = 2.
        Assert.Equal(2f, Box(Below).size.x, 1);
        // 3.5 is beyond the 2 that are left, so the drop misses and the top block falls.
        Assert.Contains("top FALLING", Play.DropAt(p, 3.5f));
        // The lost screen appears between 2 and 3.5 s after the miss, and it keeps the score of 1.
        Assert.StartsWith("GAMEPLAY_SCREEN", p.Run("wait 2"));
        Assert.StartsWith("LOST_SCREEN | score 1", p.Run("wait 1.5"));
        // Continuing keeps the score and brings a fresh 3 × 3 block, and the block below is
        // centred at height 1.5.
        Assert.Contains("tower 2.25, top MOVING 3.00x3.00", p.Run("play"));
        Same(new Vector3(0f, 1.5f, 0f), Play.Center(Below));
        Assert.Contains("GAMEPLAY_SCREEN | score 2", Play.DropAt(p, 0f));
    }

    [Fact]
    public void TheCharacterSetsTexturesAndWeather()
    {
        var p = Play.Start("classic");
        // Fixed seeds before the selections make the weather that the checks expect repeatable,
        // here SNOWY, then RAINY, and SUNNY after seed 2.
        Random.InitState(5);
        Select(7);
        Select(1);
        Assert.Contains("Wooden SNOWY", p.Describe());
        Select(8);
        Assert.Contains("Haunted Tower RAINY", p.Run("play"));
        Assert.True(Top.transform.GetChild(0).gameObject.activeSelf && WeatherRandomizer.instance.RainFX.activeSelf);
        // Each face texture follows the chosen character; "Starting Base (1)" is read through
        // sharedMaterials, and only its last two names are checked.
        Assert.Equal("haunted_top_right haunted_side_right haunted_side_left", Names(Top));
        Assert.Equal("haunted_top_left haunted_side_left haunted_side_right", Names(GameObject.Find("Starting Base")));
        Assert.EndsWith(" haunted_side_left haunted_side_right", Names(GameObject.Find("Starting Base (1)"), true));
        Assert.Equal("haunted_background", Names(GameObject.Find("Background")));
        // A miss at 4, then waiting and going home, ends the run so that a new character can be
        // selected.
        Play.DropAt(p, 4f);
        p.Run("wait 4");
        p.Run("home");
        Random.InitState(2);
        Select(1);
        Assert.Contains("Wooden SUNNY", p.Describe());
    }

    [Fact]
    public void TheBestIsMarkedUntilBeatenOnce()
    {
        var p = Play.Start("classic", "play");
        // Two perfect drops and a miss at 4 leave a best score of 2.
        foreach (var at in new[] { 0f, 0f, 4f }) Play.DropAt(p, at);
        foreach (var c in new[] { "wait 4", "home", "play" }) p.Run(c);
        var marker = HighscoreMarker.instance;
        Assert.True(marker.gameObject.activeSelf && marker.label.text == "2");
        // The marker stands at 2 × 0.75 = 1.5.
        Assert.Equal(1.5f, marker.transform.position.y, 3);
        // Scores 1 and 2 only reach the best. The third perfect drop beats it once, which cheers
        // the worker and hides the marker, and later drops do not cheer again.
        Assert.DoesNotContain("ThumbsUp", Play.DropAt(p, 0f) + Play.DropAt(p, 0f));
        Assert.Contains("Worker:ThumbsUp", Play.DropAt(p, 0f));
        Assert.False(marker.gameObject.activeSelf);
        Assert.DoesNotContain("ThumbsUp", Play.DropAt(p, 0f));
    }

    [Fact]
    public void SoundsFollowTheStreak()
    {
        var p = Play.Start("classic");
        Assert.Contains("sounds: intro", p.Run("play"));
        // The first drop at 1 trims, so it plays one of three break variants and the streak counts
        // from the next drop.
        Assert.Matches("sounds: block_break_[abc]$", Play.DropAt(p, 1f));
        var sounds = new List<string>();
        // Thirteen perfect drops are followed by one at 0.5. Appending " |" lets the sounds field
        // be cut out even when it is the last field, keeping just the text after "sounds: ".
        for (int i = 1; i <= 14; i++) sounds.Add((Play.DropAt(p, i < 14 ? 0f : 0.5f) + " |").Split("sounds: ")[1].Split(" |")[0]);
        string r = " block_resize_[ab] block_perfect_";
        // GetRange(6, 8) holds drops 7 to 14. The perfect sound counts the streak up to 12 and
        // stays there, drops 9 to 12 also play a resize sound, and the 0.5 drop breaks.
        Assert.Matches("^block_perfect_07 block_perfect_08" + r + "09" + r + "10" + r + "11" + r + "12 block_perfect_12 block_break_[abc]$", string.Join(" ", sounds.GetRange(6, 8)));
        // After the break the streak starts again at 01.
        Assert.Contains("block_perfect_01", Play.DropAt(p, 0f));
    }

    [Fact]
    public void GemsAndAchievementsComeAtMilestones()
    {
        var p = Play.Start("classic", "play");
        var seen = new List<string>();
        for (int i = 1; i <= 20; i++)
        {
            var line = Play.DropAt(p, 0f);
            int at = line.IndexOf("achievements: ");
            // 14 is the length of "achievements: ", so Substring keeps only the ids, and a gem
            // adds "gem " in front of them.
            seen.Add((line.Contains("Gem:gem") ? "gem " : "") + (at < 0 ? "" : line.Substring(at + 14)));
        }
        // By index, drop 5 gives COMBO_CRACK, drop 10 gives a gem with TRAINEE and COMBO_ACE, and
        // drop 20 gives a second gem; the two gems leave 2 coins.
        Assert.Equal("||||ACHIEVEMENT_COMBO_CRACK_ID|||||gem ACHIEVEMENT_TRAINEE_ID ACHIEVEMENT_COMBO_ACE_ID||||||||||gem ", string.Join("|", seen));
        Assert.Equal(2, SaveGameSystem.instance.getCoins());
    }

    [Fact]
    public void TheSceneBehavioursFollowThePlay()
    {
        var p = Play.Start("classic");
        // A best of 8 puts the high-score height at 8 × 0.75 = 6, the point whose screen position
        // is checked below after shifting it by (−540, −960).
        SaveGameSystem.instance.setHighScore(8);
        p.Run("play");
        var cam = Scene.mainCamera;
        var arrow = Object.FindObjectOfType<ArrowEffect>().ArrowNorth;
        Play.DropAt(p, 0f);
        var border = Below.transform.Find("Border").gameObject;
        var glow = border.GetComponent<Renderer>().material;
        // As a child of a 3-wide block, a local x of 3.2 / 3 makes the border 3.2 wide.
        Assert.Equal(3.2f / 3f, border.transform.localScale.x, 3);
        float most = 0f;
        // Over 50 engine steps the glow rises above 0.95 and fades back near 0, while the border
        // stays active.
        for (int f = 0; f < 50; f++, EngineHost.Step()) most = Mathf.Max(most, glow.GetFloat("_Transparency"));
        Assert.True(most > 0.95f && border.activeSelf && glow.GetFloat("_Transparency") < 1e-3f);
        for (int streak = 2; streak <= 11; streak++)
        {
            Play.DropAt(p, 0f);
            var landed = Box(Below);
            // Only streaks 6 and 7 are checked. They show arrow_1 and arrow_2, placed 0.3 out past
            // the landed block's far corner and 0.1 above its bottom, since max.y − size.y is the
            // bottom.
            if (streak != 6 && streak != 7) continue;
            Assert.Equal("arrow_" + (streak - 5), Names(arrow));
            Same(landed.max + new Vector3(0.3f, 0.1f - landed.size.y, 0.3f), arrow.transform.position);
        }
        p.Run("wait 1");
        // Eleven drops have landed (one plus the ten in the loop), giving 8 + 11 × 0.75 = 16.25.
        Assert.Equal(8f + 11 * 0.75f, cam.transform.position.y, 3);
        var screen = cam.WorldToScreenPoint(new Vector3(0f, 6f, 0f));
        Same(new Vector3(screen.x - 540f, screen.y - 960f, 0f), Object.FindObjectOfType<InGameUIManager>().HighScoreIndicator.transform.localPosition);
        // Runs on to 20 s of game time, by which point the cloud has drifted to x 3.
        EngineHost.Run(20f - Time.time);
        Assert.Equal(3f, GameObject.Find("Cloud").transform.position.x, 2);
        Play.DropAt(p, 3.5f);
        Assert.StartsWith("LOST_SCREEN", p.Run("wait 0.6"));
        Assert.Equal(9f * 0.75f, cam.orthographicSize, 3);
        p.Run("play");
        p.Run("wait 1");
        Assert.Equal(5.8f, cam.orthographicSize, 3);
        // SmoothMoveTo reports each finished move and resize through its callback, and it ends on
        // the exact target values.
        var smooth = cam.GetComponent<SmoothMoveTo>();
        bool moved = false, resized = false;
        smooth.Move(cam.transform.position, Vector3.one, () => moved = true, 0.5f, 0.5f);
        smooth.Resize(7f, 0.5f, () => resized = true);
        p.Run("wait 2.5");
        Assert.True(moved && resized && cam.transform.position == Vector3.one && cam.orthographicSize == 7f);
    }

    /// <summary>
    /// Land skips drop timing. Offsets up to 0.15 snap (PERFECT_FIT), an overhang is cut off (FIT),
    /// and 3.01, past the 3 width, falls (FELL); on a second block 0.16 already trims. Worked for
    /// 1: the kept part is 2 wide centred at 0.5, the cut piece is 1 wide at 2, and the ledge area
    /// is 1 wide at −1. For −2.2: 0.8 at −1.1, a piece of 2.2 at −2.6, and an area of 2.2 at 0.4.
    /// </summary>
    [Theory]
    [InlineData(false, 0.15f, S.PERFECT_FIT)]
    [InlineData(false, 3.01f, S.FELL)]
    [InlineData(false, 1f, S.FIT)]
    [InlineData(false, -2.2f, S.FIT)]
    [InlineData(true, 0.16f, S.FIT)]
    [InlineData(true, -1f, S.FIT)]
    public void ALandingMissesSnapsOrTrims(bool second, float offset, S expected)
    {
        Play.Start("classic", "play");
        if (second) Land(0f);
        var block = Top;
        // x is true when the block is turned past 45° about y, the case in which Land moves it
        // along x; On then reads that axis.
        bool x = block.transform.eulerAngles.y > 45f;
        Assert.Equal(expected, Land(offset));
        Assert.Equal(expected == S.FELL, !block.GetComponent<Rigidbody>().isKinematic);
        var kept = Box(block);
        float side = System.Math.Sign(offset), cut = expected == S.FIT ? Mathf.Abs(offset) : 0f;
        Close(new[] { 3f - cut, expected == S.PERFECT_FIT ? 0f : cut > 0 ? offset / 2f : offset }, On(kept.size, x), On(kept.center, x));
        if (cut == 0f) return;
        var piece = Box(GameObject.Find("FallingBlock(Clone)"));
        // Cuts of 0.3 or less leave no ledge area, so its scale and position along the axis are
        // expected to be 0. The last value checks that the texture scale of material 2 follows
        // localScale.z / 3.
        float ledge = cut > 0.3f ? cut : 0f;
        Close(new[] { cut, side * (1.5f + cut / 2f), ledge, -side * (1.5f - cut / 2f) * ledge / cut, block.transform.localScale.z / 3f },
            On(piece.size, x), On(piece.center, x), On(lastArea.transform.localScale, x), On(lastArea.transform.position, x),
            block.GetComponent<Renderer>().materials[2].mainTextureScale.x);
    }

    /// <summary>
    /// For each side the top block is offset 1 along x or z. The ledge is centred 1 the other way
    /// at half the block height, 0.375, and runs 3 long across the offset.
    /// </summary>
    [Theory]
    [InlineData(1, 0f, 1f)]
    [InlineData(2, 0f, -1f)]
    [InlineData(3, 1f, 0f)]
    [InlineData(4, -1f, 0f)]
    public void CheckForPropSizesOrClearsTheLedge(int side, float dx, float dz)
    {
        Play.Start("classic", "play");
        var ledge = Ledge(new Vector3(dx, 0.75f, dz), side).transform;
        // Passing side + 4 with the top block centred gives back the same ledge object.
        Assert.Same(ledge.gameObject, Ledge(new Vector3(0f, 0.75f, 0f), side + 4));
        Same(new Vector3(-dx, 0.375f, -dz), ledge.position);
        Same(dz != 0 ? new Vector3(3f, 1f, 1f) : new Vector3(1f, 1f, 3f), ledge.localScale);
        // A quarter of the offset, 0.25, clears the ledge to zero scale at the origin.
        Ledge(new Vector3(dx / 4f, 0.75f, dz / 4f), side);
        Assert.True(ledge.localScale == Vector3.zero && ledge.position == Vector3.zero);
    }

    /// <summary>
    /// 2.5 grows by a tenth to 2.75, while 2.9 would reach 3.19 and so stops at the cap of 3. The
    /// next call takes 2.75 (3.025) to 3 and returns false.
    /// </summary>
    [Fact]
    public void ResizeGrowsByATenthUpToTheCap()
    {
        Play.Start("classic", "play");
        var block = Top.GetComponent<Block>();
        block.transform.localScale = new Vector3(2.5f, 0.75f, 2.9f);
        Assert.True(block.Resize());
        Same(new Vector3(2.75f, 0.75f, 3f), block.transform.localScale);
        Assert.False(block.Resize());
        Same(new Vector3(3f, 0.75f, 3f), block.transform.localScale);
    }

    [Fact]
    public void EveryThirdPerfectWidensTheBlockBelow()
    {
        var p = Play.Start("classic", "play");
        var blocks = new List<GameObject>();
        // The loop records each top block before Land drops it, so blocks[i] is landed block i +
        // 1.
        for (int i = 0; i < 6; i++, Land(0f)) blocks.Add(Top);
        p.Run("wait 1");
        Bounds second = Box(blocks[1]), fifth = Box(blocks[4]);
        // The third and sixth perfect landings widen the blocks below them, the 2nd and 5th, from
        // 3 to 4.5 along x and then z. Their max edge stays at 1.5, so the growth goes toward the
        // negative side, from −1.5 to −3.
        Same(new Vector3(4.5f, 0.75f, 3f), second.size);
        Same(new Vector3(3f, 0.75f, 4.5f), fifth.size);
        Assert.Equal(new[] { 1.5f, 1.5f }, new[] { second.max.x, fifth.max.z });
        // The props sit in the middle of the added strips, at −2.25, halfway between −1.5 and −3.
        Same(new Vector3(-2.25f, 1.875f, 0f), GameObject.Find("Prop 1x3(Clone)").transform.position);
        Same(new Vector3(0f, 4.125f, -2.25f), GameObject.Find("Prop 3x1(Clone)").transform.position);
    }

    /// <summary>
    /// In each mode two perfect drops and an imperfect one (0.6 in pro, 0.25 elsewhere) come before
    /// a single perfect drop. Because the count restarted, that perfect drop must not widen the
    /// block below. Pro also waits and plays again after its 0.6 drop.
    /// </summary>
    [Theory]
    [InlineData("classic")]
    [InlineData("rush")]
    [InlineData("flip")]
    [InlineData("pro")]
    public void AnImperfectDropRestartsTheCountOfPerfectsInARow(string mode)
    {
        var p = Play.Start(mode, "play", "click Button_Close");
        foreach (var at in new[] { 0f, 0f, mode == "pro" ? 0.6f : 0.25f })
        {
            Play.DropAt(p, at);
            p.Run("wait 0.6");
        }
        if (mode == "pro") foreach (var c in new[] { "wait 4", "play" }) p.Run(c);
        var below = Below;
        var size = Box(below).size;
        Play.DropAt(p, 0f);
        p.Run("wait 0.6");
        Same(size, Box(below).size);
    }

    [Theory]
    [InlineData(3f, 2.2f, "3x2")]
    [InlineData(3.9f, 1.4f, "3x1")]
    [InlineData(4f, 3.2f, "2x3")]
    [InlineData(4.5f, 2f, "2x2")]
    [InlineData(2f, 1.9f, "2x1")]
    [InlineData(1.2f, 3.9f, "1x3")]
    [InlineData(1.9f, 2f, "1x2")]
    [InlineData(1f, 1f, "1x1")]
    [InlineData(0.8f, 2.5f, null)]
    public void PropSpawnerPicksTheSetByFlooredArea(float width, float length, string set)
    {
        // The expected sets follow the rows, for example 3 × 2.2 gives 3x2, 1.9 × 2 gives 1x2 and
        // 4 × 3.2 gives 2x3. A width of 0.8 gets a procedural module instead.
        Play.Start("classic", "play");
        Random.InitState(3);
        var area = new GameObject();
        area.transform.position = new Vector3(1f, 2f, 3f);
        area.transform.localScale = new Vector3(width, 1f, length);
        PropSpawner.instance.SpawnProp(area);
        EngineHost.Run(1f);
        var prop = GameObject.Find(set == null ? "Procedural Module" : "Prop " + set + "(Clone)").transform;
        Assert.True(set != null || prop.childCount == 5);
        // 0.2401 ≈ 0.3 × 0.8 and 0.7501 ≈ 0.3 × 2.5, so the five pieces lie within 0.3 of the
        // width and length from the centre (1, 3), close to the ground.
        if (set == null) foreach (Transform c in prop) Assert.True(Mathf.Abs(c.position.x - 1f) <= 0.2401f && Mathf.Abs(c.position.z - 3f) <= 0.7501f && c.localPosition.y <= 0.02f);
        Same(area.transform.position, prop.position);
        Same(Vector3.one, prop.localScale);
        // The floor takes the width and length on x and y, leaving its z scale at 1.
        Same(new Vector3(width, length, 1f), prop.Find("Floor").localScale);
    }

    /// <summary>
    /// For h 0.1, s 0.5, v 0.8, h × 6 = 0.6 falls in the first sector, so r = v = 0.8, b = v(1 − s)
    /// = 0.4 and g = v(1 − s(1 − 0.6)) = 0.64. s 0 gives grey at v, v 0 gives black, and h 1 gives
    /// the same colour as h 0.
    /// </summary>
    [Theory]
    [InlineData(0.1f, 0.5f, 0.8f, 0.8f, 0.64f, 0.4f)]
    [InlineData(0.2f, 0.5f, 0.8f, 0.72f, 0.8f, 0.4f)]
    [InlineData(0.45f, 0.5f, 0.8f, 0.4f, 0.8f, 0.68f)]
    [InlineData(0.6f, 0.5f, 0.8f, 0.4f, 0.56f, 0.8f)]
    [InlineData(0.7f, 0.5f, 0.8f, 0.48f, 0.4f, 0.8f)]
    [InlineData(0.9f, 0.5f, 0.8f, 0.8f, 0.4f, 0.64f)]
    [InlineData(1f, 0.5f, 0.8f, 0.8f, 0.4f, 0.4f)]
    [InlineData(0.3f, 0f, 0.7f, 0.7f, 0.7f, 0.7f)]
    [InlineData(0.3f, 1f, 0f, 0f, 0f, 0f)]
    public void HSVToRGBSectorsGreyAndBlack(float h, float s, float v, float r, float g, float b)
    {
        var c = ColorManager.HSVToRGB(h, s, v);
        Close(new[] { r, g, b, 1f }, c.r, c.g, c.b, c.a);
    }

    [Fact]
    public void NewAndDriftingColorsStayInBounds()
    {
        Play.Start("classic");
        // The out-of-range saturation 1.1 gives H, S and V all equal to 1.
        ColorManager.HSVColor c = ColorManager.newHSVColor(0.2f, 0.6f, 0.7f), bad = ColorManager.newHSVColor(0.2f, 1.1f, 0.4f);
        Close(new[] { 0.2f, 0.6f, 0.7f, 1f, 1f, 1f }, c.H, c.S, c.V, bad.H, bad.S, bad.V);
        Random.InitState(1);
        string picked = "";
        for (int i = 0; i < 12; i++)
        {
            if (i % 2 == 0) ColorManager.ResetValues();
            float last = i % 2 == 0 ? -1f : c.H + c.S + c.V;
            // The component named by valueSelected must land on one of its bounds: H on 0 or 1, S
            // on 0.5 or 0.9, V on 0.6 or 0.8. ResetValues runs before every even pick.
            c = ColorManager.randomValueFromPreviousColor(c.H, c.S, c.V, 5f);
            string k = ColorManager.valueSelected;
            picked += k;
            Assert.Contains(k == "H" ? c.H : k == "S" ? c.S : c.V, k == "H" ? new[] { 0f, 1f } : k == "S" ? new[] { 0.5f, 0.9f } : new[] { 0.6f, 0.8f });
            Assert.NotEqual(last, c.H + c.S + c.V);
        }
        // With seed 1, each of H, S and V is picked at least once across the twelve drifts.
        Assert.Equal(3, new HashSet<char>(picked).Count);
    }

    /// <summary>
    /// Set by the listener that Land adds, it holds the area reported by the latest landing.
    /// </summary>
    static GameObject lastArea;

    static S Land(float offset)
    {
        var go = Top;
        Vector3 below = Play.Center(Below), p = go.transform.position;
        // Only the sliding coordinate moves, x when the block is turned past 45° about y and z
        // otherwise, to the centre of the block below plus the offset.
        go.transform.position = go.transform.eulerAngles.y > 45f ? new Vector3(below.x + offset, p.y, p.z) : new Vector3(p.x, p.y, below.z + offset);
        var block = go.GetComponent<Block>();
        // The listener is added before SetState so that this landing's area is caught;
        // usedBlockState is then read as the fall left it.
        block.BlockUsed.AddListener((state, area) => lastArea = area);
        block.SetState(Block.BlockState.FALLING);
        return block.usedBlockState;
    }

    static GameObject Ledge(Vector3 at, int side)
    {
        var top = Top.GetComponent<Block>();
        top.transform.position = at;
        // GetPoints refreshes blockPoints after the move, before CheckForProp compares them with
        // the points of the block below for the given side.
        top.GetPoints();
        return top.CheckForProp(Below.GetComponent<Block>().blockPoints, top.blockPoints, side);
    }

    static GameObject Top => Play.Blocks.activeBlock;
    static GameObject Below => Play.Blocks.previousBlock;
    static void Select(int id) => TorroDorArcade.instance.setCharacter(CharacterManager.instance.getCharacter(id));
    static Bounds Box(GameObject go) => go.GetComponent<BoxCollider>().bounds;
    static float On(Vector3 v, bool x) => x ? v.x : v.z;
    /// <summary>
    /// Two vectors match when their difference is shorter than 0.001.
    /// </summary>
    static void Same(Vector3 e, Vector3 a) => Assert.True((e - a).magnitude < 1e-3f, e + " != " + a);

    static string Names(GameObject go, bool shared = false)
    {
        var r = go.GetComponent<Renderer>();
        // A material with no texture gives null, which string.Join writes as an empty name.
        return string.Join(" ", System.Array.ConvertAll(shared ? r.sharedMaterials : r.materials, m => m.mainTexture?.name));
    }

    static void Close(float[] e, params float[] a)
    {
        // Only the first e.Length values are compared, each to three decimals.
        for (int i = 0; i < e.Length; i++) Assert.Equal(e[i], a[i], 3);
    }
}
