/*
 * Tests the screens around play: the gameplay text, the sound/quit top button, the gem shop popup,
 * saves that survive a restart, and the character shop with its states, tiers, tutorial, prices
 * and achievement unlock. It also covers gem doubling, best-score saving and how the gem counter
 * eases. Tests read the Player's one-line description and the singletons, such as SaveGameSystem,
 * GameManager and the shop screen. Most shop tests begin with AfterTutorial, which first finishes
 * the shop tutorial so items are no longer disabled.
 */
using System.IO;
using JalreTo;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    /// <summary>
    /// Opens the shop, opens the brick preview and waits for it, then clicks Button_Sound, which
    /// closes the preview and finishes the shop tutorial. Any further commands run after that.
    /// </summary>
    static Player AfterTutorial(params string[] commands)
    {
        Player player = Play.Start("classic", "shop", "click 002.brick", "wait 0.3", "click Button_Sound");
        foreach (string command in commands)
        {
            player.Run(command);
        }
        return player;
    }

    static ShopItem_Custom Item(string name)
    {
        return GameObject.Find(name).GetComponent<ShopItem_Custom>();
    }

    static string Icon(string item)
    {
        return GameObject.Find(item).transform.Find("Icon").GetComponent<UISprite>().spriteName;
    }

    static float Volume
    {
        // Volume is 0 when muted and 1 when sound is on.
        get { return JalreTo.Audio.instance.GetComponent<AudioSource>().volume; }
    }

    [Fact]
    public void TheGameplayScreenShowsScoreAndSavedBestAndCountsTheDoubledGemsUp()
    {
        Player player = Play.Start("classic");
        // Turns on gem doubling before play.
        SaveGameSystem.instance.setDuplicate(true);
        Assert.DoesNotContain("top button", player.Run("play"));
        string seen = null;
        for (int i = 0; i < 10; i++)
        {
            // Ten drops at offset 0 give a score of 10, which also becomes the saved best.
            seen = Play.DropAt(player, 0f);
        }
        Assert.Contains("score 10 | BEST: 10 |", seen);
        Assert.Equal(10, SaveGameSystem.instance.getHighScore());
        // After 1.5 s the gem label has counted up to the doubled total of 2.
        Assert.Contains("gems 2 |", player.Run("wait 1.5"));
    }

    [Fact]
    public void TheTopButtonMutesAndUnmutes()
    {
        Player player = Play.Start("classic");
        Assert.Contains("top button ButtonSquareSoundsOFF", player.Run("click Button_Sound"));
        Assert.Equal(0f, Volume);
        Assert.Contains("top button ButtonSquareSoundsON", player.Run("click Button_Sound"));
        Assert.Equal(1f, Volume);
        player.Run("click Button_Sound");
        // A third click mutes again, so starting play produces no sounds.
        Assert.DoesNotContain("sounds:", player.Run("play"));
    }

    [Fact]
    public void TheGemButtonOpensTheGemShopOutsidePlayAndTheTopButtonClosesIt()
    {
        Player player = Play.Start("classic");
        Assert.Contains("top button ButtonSquareQuit | popup Popup_IAP", player.Run("click GemButton"));
        // Over the gem shop, Button_Sound acts as quit: it closes the popup and leaves the volume
        // at 1.
        Assert.Contains("START_SCREEN | score 0 | BEST: 0 | gems 0 | top button ButtonSquareSoundsON | popup none", player.Run("click Button_Sound"));
        Assert.Equal(1f, Volume);
        player.Run("play");
        // During play the gem button opens nothing.
        Assert.Contains("popup none", player.Run("click GemButton"));
    }

    [Fact]
    public void TheSavedGameIsThereAtTheNextStartWithTheSameFolder()
    {
        // A fresh temporary folder isolates this save. The finally block deletes it and resets the
        // setting.
        EngineHost.saveFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        try
        {
            Player player = Play.Start("rush", "play", "click Button_Close", "wait 1");
            Play.DropAt(player, 0f);
            // Fifteen seconds runs out the rush timer, so the run ends with a best of 1.
            player.Run("wait 15");
            player.Run("home");
            // 120 gems buy the 100-gem brick, which leaves 20.
            SaveGameSystem.instance.addCoins(120);
            player.Run("shop");
            player.Run("click 002.brick");
            player.Run("wait 0.3");
            player.Run("click Button_Buy");
            player.Run("click Button_Sound");

            // A new Player with the same folder loads the saved best, gems, selected character and
            // finished tutorials.
            player = Play.Start("rush");
            string seen = player.Run("wait 2");
            Assert.Contains("START_SCREEN | score 0 | BEST: 1 | gems 20 |", seen);
            Assert.Contains("Brick", seen);
            Assert.Contains("001.wooden LOCKED 50, 002.brick SELECTED", player.Run("shop"));
            player.Run("click Button_Back");
            Assert.Contains("popup none", player.Run("play"));
        }
        finally
        {
            Directory.Delete(EngineHost.saveFolder, true);
            EngineHost.saveFolder = null;
        }
    }

    [Fact]
    public void TheShopSellsALockedCharacterThroughThePreviewAndSelectsAnOwnedOne()
    {
        Player player = AfterTutorial("shop");
        Assert.Equal(UIWidget.Pivot.Top, IShopScreen.instance.transform.Find("Scroller/Grid").GetComponent<UIGrid>().pivot);
        Assert.Contains("shop: 000.classic SELECTED, 001.wooden LOCKED 50, 002.brick LOCKED 100, 003.glass LOCKED 250, 004.golden LOCKED 500, 005.social LOCKED FREE, 006.skyscraper LOCKEDACHIEVEMENT, 007.xmas LOCKED 100, 008.haunted LOCKED 300", player.Describe());
        // 60 gems cover wooden's price of 50.
        SaveGameSystem.instance.addCoins(60);
        Assert.Contains("popup none", player.Run("click 001.wooden"));
        // The preview popup opens 0.25 s after the click, not at once.
        Assert.Contains("popup Popup_SkinPreview", player.Run("wait 0.25"));
        ParticleSystem bought = Item("001.wooden").transform.Find("Bought_Particles").GetComponent<ParticleSystem>();
        // Stops the particles so the assertion shows that buying restarts them.
        bought.Stop();
        string seen = player.Run("click Button_Buy");
        Assert.Contains("popup none", seen);
        Assert.Contains("001.wooden SELECTED", seen);
        Assert.Contains("000.classic UNLOCKED", seen);
        Assert.Contains("sounds: button", seen);
        Assert.Equal("wooden", GameManager.instance.currentChar.internalName);
        Assert.True(bought.isPlaying);
        // The label eases down to 60 - 50 = 10.
        Assert.Contains("gems 10 |", player.Run("wait 1.5"));

        // Clicking an owned character selects it at once and moves the tick to it.
        seen = player.Run("click 000.classic");
        Assert.Contains("000.classic SELECTED, 001.wooden UNLOCKED", seen);
        Assert.Contains("sounds: button", seen);
        Assert.True(Item("000.classic").transform.Find("Sprite_Selected").gameObject.activeSelf);
        Assert.False(Item("001.wooden").transform.Find("Sprite_Selected").gameObject.activeSelf);
        Assert.Equal("classic", GameManager.instance.currentChar.internalName);
    }

    [Fact]
    public void TheShopsBackAndEscapeReturnToStartAndDuplicateOpensTheGemShop()
    {
        Player player = AfterTutorial("shop");
        Assert.Contains("START_SCREEN", player.Run("click Button_Back"));
        player.Run("shop");
        Assert.Contains("START_SCREEN", player.Run("esc"));
        player.Run("shop");
        // Button_Duplicate opens the gem shop over the shop; Esc then closes only the popup.
        Assert.Contains("SHOP_SCREEN | score 0 | BEST: 0 | gems 0 | top button ButtonSquareQuit | popup Popup_IAP", player.Run("click Button_Duplicate"));
        Assert.Contains("SHOP_SCREEN", player.Run("esc"));
    }

    [Fact]
    public void TheFirstShopVisitOffersOnlyThePrice100CharactersUntilThePreviewIsClosed()
    {
        Player player = Play.Start("classic");
        UIScrollView scroll = IShopScreen.instance.transform.Find("Scroller").GetComponent<UIScrollView>();
        // Enables scrolling first, to show that opening the shop disables it.
        scroll.enabled = true;
        string seen = player.Run("shop");
        // Before the tutorial ends, only the price-100 items (brick and xmas) are LOCKED; the rest
        // are DISABLED and cannot be clicked.
        Assert.Contains("001.wooden DISABLED 50, 002.brick LOCKED 100, 003.glass DISABLED 250", seen);
        Assert.Contains("007.xmas LOCKED 100, 008.haunted DISABLED 300", seen);
        Assert.False(scroll.enabled);
        Assert.Equal("nothing to click named 001.wooden", player.Run("click 001.wooden"));
        player.Run("click 002.brick");
        player.Run("wait 0.25");
        Assert.Equal(TowerBuilder_TutorialManager.TutorialState.RCLOSE, TowerBuilder_TutorialManager.instance.state);
        // Closing the preview with Button_Sound moves the tutorial from RCLOSE to FINISH and saves
        // that flag.
        player.Run("click Button_Sound");
        Assert.Equal(TowerBuilder_TutorialManager.TutorialState.FINISH, TowerBuilder_TutorialManager.instance.state);
        Assert.True(ES2.Exists("save.artik?tag=tutorialFinished"));
        seen = player.Run("shop");
        Assert.Contains("001.wooden LOCKED 50, 002.brick LOCKED 100, 003.glass LOCKED 250", seen);
        Assert.True(scroll.enabled);
        Assert.StartsWith("SHOP_SCREEN", player.Run("click 001.wooden"));
    }

    /// <summary>
    /// Rows: particles play only when leaving LOCKED for an owned state; the tick shows only for
    /// SELECTED; only DISABLED turns off the collider and greys the texture.
    /// </summary>
    [Theory]
    [InlineData(ShopItem_Custom.State.LOCKED, ShopItem_Custom.State.UNLOCKED, true, false, true)]
    [InlineData(ShopItem_Custom.State.LOCKED, ShopItem_Custom.State.SELECTED, true, true, true)]
    [InlineData(ShopItem_Custom.State.LOCKED, ShopItem_Custom.State.UNLOCKEDACHIEVEMENT, true, false, true)]
    [InlineData(ShopItem_Custom.State.LOCKED, ShopItem_Custom.State.DISABLED, false, false, false)]
    [InlineData(ShopItem_Custom.State.UNLOCKED, ShopItem_Custom.State.SELECTED, false, true, true)]
    [InlineData(ShopItem_Custom.State.LOCKEDACHIEVEMENT, ShopItem_Custom.State.UNLOCKEDACHIEVEMENT, false, false, true)]
    [InlineData(ShopItem_Custom.State.DISABLED, ShopItem_Custom.State.LOCKED, false, false, true)]
    [InlineData(ShopItem_Custom.State.DISABLED, ShopItem_Custom.State.UNLOCKED, false, false, true)]
    public void SetStateShowsTickAndColliderAndPlaysBoughtParticlesOnlyLeavingLockedForAnOwnedState(ShopItem_Custom.State from, ShopItem_Custom.State to, bool plays, bool tick, bool clickable)
    {
        AfterTutorial("shop");
        ShopItem_Custom item = Item("001.wooden");
        item.setState(from);
        ParticleSystem bought = item.transform.Find("Bought_Particles").GetComponent<ParticleSystem>();
        // Stops the particles set off by the first call, so only the second call can start them.
        bought.Stop();
        item.setState(to);
        Assert.Equal(plays, bought.isPlaying);
        Assert.Equal(tick, item.transform.Find("Sprite_Selected").gameObject.activeSelf);
        Assert.Equal(clickable, item.GetComponent<BoxCollider>().enabled);
        Assert.Equal(to, item.state);
        Assert.Equal(to == ShopItem_Custom.State.DISABLED ? Color.gray : Color.white, item.texture.color);
    }

    [Fact]
    public void ItemsTakeTheirTierFromThePriceThresholdsAndShowFreeOrASocialIcon()
    {
        AfterTutorial("shop");
        // Price sets the tier: 100 is common, 250 rare and 500 legendary, with a separate sprite
        // for the achievement item.
        Assert.Equal("BuildingSelectionCommon", Item("002.brick").button.spriteName);
        Assert.Equal("BuildingSelectionRare", Item("003.glass").button.spriteName);
        Assert.Equal("BuildingSelectionLegendary", Item("004.golden").button.spriteName);
        Assert.Equal("BuildingSelectionAchievement", Item("006.skyscraper").button.spriteName);
        Assert.Equal("100", Item("002.brick").priceText.text);
        Assert.Equal("GemIconShaded", Icon("002.brick"));
        // The social item shows FREE with a Facebook icon in place of the gem icon.
        Assert.Equal("FREE", Item("005.social").priceText.text);
        Assert.Equal("FacebookIcon", Icon("005.social"));
        Assert.Equal(100, Item("002.brick").texture.height);
        Assert.Equal(50, Item("002.brick").texture.width);
    }

    [Fact]
    public void TheTutorialStepsOnlyOnTheFirstPrice100PreviewAndShutsTheGemShopUntilClosed()
    {
        // The first brick preview is closed with Button_Close, and then the xmas preview, also
        // priced 100, is opened.
        Player player = Play.Start("classic", "shop", "click 002.brick", "wait 0.25", "click Button_Close", "click 007.xmas");
        Assert.Contains("popup Popup_SkinPreview", player.Run("wait 0.25"));
        // The tutorial is still at RCLOSE while this preview is open.
        Assert.Equal(TowerBuilder_TutorialManager.TutorialState.RCLOSE, TowerBuilder_TutorialManager.instance.state);
        // The gem button does nothing while the preview is open.
        Assert.Contains("popup Popup_SkinPreview", player.Run("click GemButton"));
        Assert.Contains("START_SCREEN", player.Run("click Button_Sound"));
        Assert.Equal(TowerBuilder_TutorialManager.TutorialState.FINISH, TowerBuilder_TutorialManager.instance.state);
        Assert.Contains("popup Popup_IAP", player.Run("click GemButton"));
    }

    [Theory]
    [InlineData(99, false)]
    [InlineData(100, true)]
    public void BuyingNeedsAtLeastThePriceInGems(int gems, bool bought)
    {
        // 99 gems fall one short of the brick's 100; exactly 100 buys it and leaves 0.
        Player player = AfterTutorial("shop", "click 002.brick", "wait 0.25");
        SaveGameSystem.instance.addCoins(gems);
        string seen = player.Run("click Button_Buy");
        Assert.Contains(bought ? "002.brick SELECTED" : "002.brick LOCKED", seen);
        Assert.Contains(bought ? "popup none" : "popup Popup_SkinPreview", seen);
        Assert.Equal(bought ? 0 : gems, SaveGameSystem.instance.getCoins());
        Assert.Equal(bought ? "brick" : "classic", GameManager.instance.currentChar.internalName);
    }

    [Fact]
    public void AnAchievementCharacterUnlocksAtItsThresholdAndNotifiesUntilLookedAt()
    {
        Player player = AfterTutorial();
        // A best of 14 leaves the skyscraper locked; 15 unlocks it.
        SaveGameSystem.instance.setHighScore(14);
        Assert.Contains("006.skyscraper LOCKEDACHIEVEMENT", player.Run("shop"));
        GameObject note = GameObject.Find("006.skyscraper").transform.Find("NotificationPrefab").gameObject;
        // The notification shows until the item is clicked.
        Assert.True(note.activeSelf);
        player.Run("click 006.skyscraper");
        Assert.False(note.activeSelf);
        player.Run("wait 0.25");
        // The preview of an achievement item has no buy button.
        Assert.Equal("nothing to click named Button_Buy", player.Run("click Button_Buy"));
        player.Run("click Button_Close");
        player.Run("click Button_Back");
        Assert.False(note.activeSelf);
        SaveGameSystem.instance.setHighScore(15);
        Assert.Contains("006.skyscraper UNLOCKEDACHIEVEMENT", player.Run("shop"));
        Assert.True(note.activeSelf);
        Assert.Contains("006.skyscraper SELECTED", player.Run("click 006.skyscraper"));
        Assert.False(note.activeSelf);
        Assert.Equal("skyscraper", GameManager.instance.currentChar.internalName);
    }

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 2)]
    public void AGemCountsTwiceOnlyWithTheDuplicatePurchase(bool duplicate, int gems)
    {
        Play.Start("classic");
        SaveGameSystem.instance.setDuplicate(duplicate);
        // One gem counts as 2 when doubling is on.
        GameManager.instance.eventAddCoins.Invoke(1);
        Assert.Equal(gems, SaveGameSystem.instance.getCoins());
    }

    [Fact]
    public void OnlyAScoreAboveTheSavedBestIsSavedAndShown()
    {
        Player player = Play.Start("classic");
        // A score of 5 does not beat the saved 5, so BEST stays at its shown 0. At 6 it beats it,
        // and is saved and shown.
        SaveGameSystem.instance.setHighScore(5);
        GameManager.instance.eventAddScore.Invoke(5);
        Assert.Contains("score 5 | BEST: 0 |", player.Describe());
        GameManager.instance.eventAddScore.Invoke(1);
        Assert.Contains("score 6 | BEST: 6 |", player.Describe());
        Assert.Equal(6, SaveGameSystem.instance.getHighScore());
    }

    [Fact]
    public void TheGemCounterEasesFromTheValueOnTheLabelAndRoundsUp()
    {
        Play.Start("classic");
        UILabel label = ((GameplayScreen_Custom)IGameplayScreen.instance).coinsLabel;
        // Sets the label directly, so the easing starts from 10, not from the stored count.
        label.text = "10";
        SaveGameSystem.instance.addCoins(23);
        // Easing toward 23 shows 15 after 0.5 s, 21 after 1 s and 23 after 1.6 s.
        EngineHost.Step(0.5f);
        Assert.Equal("15", label.text);
        EngineHost.Step(0.5f);
        Assert.Equal("21", label.text);
        EngineHost.Step(0.6f);
        Assert.Equal("23", label.text);
    }

    [Fact]
    public void TheTopButtonOverTheGemShopClosesItAndResetsWithoutTouchingTheSound()
    {
        Player player = Play.Start("classic", "click Button_Sound", "play");
        Play.DropAt(player, 0f);
        // An offset of -3.5 misses the tower and ends the run.
        Play.DropAt(player, -3.5f);
        Assert.Contains("LOST_SCREEN | score 1 | BEST: 1 | gems 0 | top button ButtonSquareSoundsOFF", player.Run("wait 3.5"));
        IGameplayScreen.instance.freezeCoins = true;
        Assert.Contains("top button ButtonSquareQuit | popup Popup_IAP", player.Run("click GemButton"));
        // Button_Sound over the gem shop closes it and resets to the start screen. The volume
        // stays muted and freezeCoins is cleared.
        string seen = player.Run("click Button_Sound");
        Assert.Contains("START_SCREEN | score 0 | BEST: 1 | gems 0 | top button ButtonSquareSoundsOFF | popup none | tower 0.75, top none", seen);
        Assert.Equal(0f, Volume);
        Assert.False(IGameplayScreen.instance.freezeCoins);
    }
}
