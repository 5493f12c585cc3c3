/*
 * Drives one mode's scene from text commands. The constructor loads the scene through Scene.Load.
 * Run turns a command word into an input press, a state change, a click or a stretch of engine
 * time, then returns Describe's one-line summary. Describe reads shared singletons, the audio
 * source and Scene.animators. It clears the played-sound, fired-trigger and reported-achievement
 * lists after reading them, so each line shows only what happened since the previous one. Click
 * calls a named object's UIEventTrigger delegates directly.
 */
using System.Collections.Generic;
using System.Globalization;
using JalreTo;
using UnityEngine;

/// <summary>
/// Plays Unity's part for one mode: runs the player's commands on the scene and tells, in one line,
/// what the player sees and hears.
/// </summary>
public class Player
{
    public Player(string mode)
    {
        Scene.Load(mode);
    }

    /// <summary>
    /// Runs one command and returns the line the player sees after it.
    /// </summary>
    public string Run(string command)
    {
        // A split count of 2 keeps everything after the first space as one argument, so "click
        // Button_Close" gives "click" and "Button_Close"; a blank command leaves no words and
        // falls to the help text.
        string[] words = command.Trim().Split(new[] { ' ' }, 2, System.StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words.Length > 0 ? words[0] : "")
        {
        case "tap":
            EngineHost.PressMouseButton(0);
            break;
        case "esc":
            EngineHost.PressKey(KeyCode.Escape);
            break;
        case "wait":
            float seconds;
            // Invariant culture makes "0.5" parse the same on any locale; unparsable or negative
            // values return before any time passes.
            if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
            {
                return "wait takes a number of seconds";
            }
            // Wait returns straight after running time, without the extra Step the other commands
            // get below.
            EngineHost.Run(seconds);
            return Describe();
        case "play":
            TorroDorArcade.instance.setState(TorroDorArcade.State.GAMEPLAY_SCREEN);
            break;
        case "home":
            // Home and shop check flowState first and refuse instead of switching state from the
            // wrong screen.
            if (TorroDorArcade.instance.flowState != TorroDorArcade.State.LOST_SCREEN)
            {
                return "home is on the lost screen";
            }
            TorroDorArcade.instance.goHome();
            break;
        case "shop":
            if (TorroDorArcade.instance.flowState != TorroDorArcade.State.START_SCREEN)
            {
                return "shop is on the start screen";
            }
            TorroDorArcade.instance.setState(TorroDorArcade.State.SHOP_SCREEN);
            break;
        case "click":
            if (!Click(argument))
            {
                return "nothing to click named " + argument;
            }
            break;
        default:
            return "commands: tap, esc, wait S, play, home, shop, click NAME, quit";
        }
        // One engine step after the action lets the frame react before the scene is described.
        EngineHost.Step();
        return Describe();
    }

    /// <summary>
    /// Clicks a visible UI object: active, with its collider on, as NGUI's raycast would find it.
    /// </summary>
    public static bool Click(string name)
    {
        GameObject target = GameObject.Find(name);
        UIEventTrigger trigger = target != null ? target.GetComponent<UIEventTrigger>() : null;
        BoxCollider collider = target != null ? target.GetComponent<BoxCollider>() : null;
        // A missing trigger fails the click, but a missing collider does not; only a collider that
        // exists and is disabled blocks it.
        if (trigger == null || (collider != null && !collider.enabled))
        {
            return false;
        }
        EventDelegate.Execute(trigger.onClick);
        return true;
    }

    public string Describe()
    {
        TorroDorArcade arcade = TorroDorArcade.instance;
        // Assumes GameplayScreen with Score/Label_Score and Score/Label_Best exists, as
        // Scene.BuildGameplayScreen makes it.
        Transform screen = GameObject.Find("GameplayScreen").transform;
        List<string> parts = new List<string>();
        parts.Add(arcade.flowState.ToString());
        parts.Add("score " + screen.Find("Score/Label_Score").GetComponent<UILabel>().text);
        parts.Add(screen.Find("Score/Label_Best").GetComponent<UILabel>().text);
        parts.Add("gems " + ((GameplayScreen_Custom)IGameplayScreen.instance).coinsLabel.text);
        GameObject sound = GameObject.Find("Button_Sound");
        if (sound != null)
        {
            // Reads the sprite name of the first child, which Scene creates as the button's sound
            // icon.
            parts.Add("top button " + sound.transform.GetChild(0).GetComponent<UISprite>().spriteName);
        }
        GameObject timeLabel = GameObject.Find("TimeLabel");
        if (timeLabel != null && timeLabel.GetComponent<UILabel>().enabled)
        {
            parts.Add(timeLabel.GetComponent<UILabel>().text);
        }
        Popup popup = PopupManager.instance.getCurrentPopup();
        parts.Add("popup " + (popup != null ? popup.name : "none"));
        IBlockManager blocks = GameManager.instance.blockManager;
        parts.Add("tower " + Number(blocks.currentHeight) + ", top " + BlockText(blocks.activeBlock));
        if (HighscoreMarker.instance.gameObject.activeSelf)
        {
            parts.Add("best marker " + HighscoreMarker.instance.label.text + " at " + Number(HighscoreMarker.instance.transform.position.y));
        }
        parts.Add(GameManager.instance.currentChar.displayName + " " + WeatherRandomizer.WeatherState);
        parts.Add("background " + Background.instance.background_renderer.material.mainTexture.name);
        GameObject shop = GameObject.Find("ShopScreen");
        if (shop != null)
        {
            List<string> items = new List<string>();
            foreach (Transform item in shop.transform.Find("Scroller/Grid"))
            {
                ShopItem_Custom script = item.GetComponent<ShopItem_Custom>();
                string price = script.priceText.gameObject.activeSelf ? " " + script.priceText.text : "";
                items.Add(item.name + " " + script.state + price);
            }
            parts.Add("shop: " + string.Join(", ", items));
        }
        List<string> sounds = new List<string>();
        AudioSource source = JalreTo.Audio.instance.GetComponent<AudioSource>();
        foreach (AudioClip clip in source.played)
        {
            sounds.Add(clip.name);
        }
        // Cleared right after reading, and before the volume check below, so muted sounds never
        // surface in a later line.
        source.played.Clear();
        List<string> triggers = new List<string>();
        foreach (Animator animator in Scene.animators)
        {
            foreach (string trigger in animator.firedTriggers)
            {
                triggers.Add(animator.name + ":" + trigger);
            }
            animator.firedTriggers.Clear();
        }
        if (sounds.Count > 0 && source.volume > 0)
        {
            parts.Add("sounds: " + string.Join(" ", sounds));
        }
        if (triggers.Count > 0)
        {
            parts.Add("triggers: " + string.Join(" ", triggers));
        }
        if (Social.reported.Count > 0)
        {
            parts.Add("achievements: " + string.Join(" ", Social.reported));
            Social.reported.Clear();
        }
        return string.Join(" | ", parts);
    }

    static string BlockText(GameObject block)
    {
        if (block == null)
        {
            return "none";
        }
        // Tries Block, then ProBlock, then FlipBlock; the next line casts to whichever was found.
        MonoBehaviour script = (MonoBehaviour)block.GetComponent<Block>() ?? (MonoBehaviour)block.GetComponent<ProBlock>() ?? block.GetComponent<FlipBlock>();
        string state = script is Block ? ((Block)script).blockState.ToString() : script is ProBlock ? ((ProBlock)script).blockState.ToString() : ((FlipBlock)script).blockState.ToString();
        // An inactive block is reported as SHATTERED whatever its script state says.
        if (!block.activeInHierarchy)
        {
            state = "SHATTERED";
        }
        Bounds bounds = block.GetComponent<BoxCollider>().bounds;
        // A collider 3 wide and 3 deep centred at the origin prints "3.00x3.00 at (0.00, 0.00,
        // 0.00)" after the state.
        return state + " " + Number(bounds.size.x) + "x" + Number(bounds.size.z) + " at (" + Number(bounds.center.x) + ", " + Number(bounds.center.y) + ", " + Number(bounds.center.z) + ")";
    }

    static string Number(float value)
    {
        // Always two decimals with a dot, so 1.5f prints "1.50" on any locale.
        return value.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
