/*
 * Builds one mode's whole scene from code. Load resets the engine host, opens a scene, creates
 * objects and wires their component fields, then closes the scene and steps once so Awake and
 * Start run as Unity would run them. Small builders add the camera, props, popups, gameplay screen
 * and shop screen. The mode decides the block script, the game manager subclass and, for rush, a
 * time label. The static animators list and mainCamera are shared: Player reads and clears the
 * animators' fired triggers.
 */
using System.Collections.Generic;
using JalreTo;
using UnityEngine;

/// <summary>
/// Builds a mode's scene in code, as Unity would load it: every object first, then every Awake in
/// the order the objects were made, then the first frame's Start calls. The art is blank.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Program checks its argument against this list. Load only tests for "rush", "pro" and "flip",
    /// so any other name gets the Block prefab and ClasicGameManager.
    /// </summary>
    public static readonly string[] Modes = { "classic", "rush", "pro", "flip" };

    /// <summary>
    /// The animators the player can see fire, and the camera.
    /// </summary>
    public static List<Animator> animators;
    public static Camera mainCamera;

    /// <summary>
    /// Load turns each name into a silent clip. JalreTo.Audio.playName finds clips by these names
    /// and logs an error for a name that isn't listed here.
    /// </summary>
    static readonly string[] soundNames = {
        "intro", "block_perfect_01", "block_perfect_02", "block_perfect_03", "block_perfect_04", "block_perfect_05",
        "block_perfect_06", "block_perfect_07", "block_perfect_08", "block_perfect_09", "block_perfect_10",
        "block_perfect_11", "block_perfect_12", "block_break_a", "block_break_b", "block_break_c",
        "block_resize_a", "block_resize_b", "DeadFlash", "button" };

    public static void Load(string mode)
    {
        EngineHost.Reset();
        // Animated adds to this list, so it must be a fresh list before the first Animated call
        // below.
        animators = new List<Animator>();
        // Awake waits for EndScene, so fields set after AddComponent are already in place when
        // each Awake reads them.
        EngineHost.BeginScene();

        GameObject cameraObject = Make("Main Camera");
        // Position (-8, 8, -8) with a 30° pitch and 45° yaw looks diagonally down at the origin,
        // where the starting base sits.
        cameraObject.transform.position = new Vector3(-8f, 8f, -8f);
        cameraObject.transform.rotation = Quaternion.Euler(30f, 45f, 0f);
        mainCamera = cameraObject.AddComponent<Camera>();
        mainCamera.orthographic = true;
        mainCamera.orthographicSize = 5.8f;
        cameraObject.AddComponent<SmoothMoveTo>();
        cameraObject.AddComponent<CameraController>();
        WeatherRandomizer weather = cameraObject.AddComponent<WeatherRandomizer>();
        // Rain and snow are children of the camera, so they move with it.
        weather.RainFX = Make("Rain", cameraObject);
        weather.RainFX.AddComponent<ParticleSystem>();
        weather.SnowFX = Make("Snow", cameraObject);
        weather.SnowFX.AddComponent<ParticleSystem>();
        Background background = Make("Background", cameraObject).AddComponent<Background>();
        background.background_renderer = Painted(background.gameObject, "Background");
        background.default_background = Blank("default_background");

        Make("InputManager").AddComponent<InputManager>();
        Make("TowerManager").AddComponent<TowerManager>();
        BuildProps();
        Make("AudioManager").AddComponent<AudioManager>();
        JalreTo.Audio audio = Make("Audio").AddComponent<JalreTo.Audio>();
        audio.gameObject.AddComponent<AudioSource>();
        audio.clips = new AudioClip[soundNames.Length];
        for (int i = 0; i < soundNames.Length; i++)
        {
            // 44100 samples at 44100 Hz in mono gives each clip one second.
            audio.clips[i] = AudioClip.Create(soundNames[i], 44100, 1, 44100, false);
        }

        GemSpawner gems = Make("GemSpawner").AddComponent<GemSpawner>();
        gems.gemAnim = Animated(Make("Gem", Make("Gem Pivot", gems.gameObject)));
        gems.gemLabel = Animated(Make("Gem Label", gems.gameObject));
        gems.gemLabel.gameObject.AddComponent<SpriteRenderer>();
        gems.oneGem = Picture("one_gem");
        gems.twoGem = Picture("two_gems");

        ComboManager combo = Make("ComboManager").AddComponent<ComboManager>();
        combo.comboAnim = Animated(Make("Combo Label", combo.gameObject));
        combo.ComboMul = combo.comboAnim.gameObject.AddComponent<SpriteRenderer>();
        // Index i gets "combo_x" + (i + 2), so index 0 is combo_x2 and index 18 is combo_x20.
        combo.comboNumbs = new Sprite[19];
        for (int i = 0; i < combo.comboNumbs.Length; i++)
        {
            combo.comboNumbs[i] = Picture("combo_x" + (i + 2));
        }
        combo.dieFXAnimator = Animated(Make("Die Flash", combo.gameObject));
        combo._arrowEffect = BuildArrows();

        ScoreManager scoreManager = Make("ScoreManager").AddComponent<ScoreManager>();
        scoreManager.worker = Animated(Make("Worker", scoreManager.gameObject));
        scoreManager.worker.gameObject.AddComponent<SpriteRenderer>();
        scoreManager.workerSprite = Picture("worker");
        scoreManager.germanSprite = Picture("worker_german");

        GameObject marker = Make("HighscoreMarker");
        marker.AddComponent<HighscoreMarker>().label = Make("Label_Score", marker).AddComponent<UILabel>();
        Make("AchievementManager").AddComponent<AchievementManager>();
        Make("ColorManager").AddComponent<ColorManager>();
        BackAndForth cloud = Make("Cloud").AddComponent<BackAndForth>();
        cloud.transform.position = new Vector3(0f, 9f, 6f);
        cloud.xSpeed = 0.05f;
        cloud.xRange = 3f;
        cloud.isFixed = false;

        InGameUIManager inGameUI = Make("InGameUI").AddComponent<InGameUIManager>();
        inGameUI.MainCamera = mainCamera;
        inGameUI.UICamera = Make("UI Camera", inGameUI.gameObject).AddComponent<Camera>();
        inGameUI.NextTargetIndicator = Make("NextTargetIndicator", inGameUI.gameObject);
        inGameUI.HighScoreIndicator = Make("HighScoreIndicator", inGameUI.gameObject);
        inGameUI.currentBlock = marker;

        // The falling block, both bases and the block prefab all share these three materials.
        Material[] tower = { Painted("Tower Top"), Painted("Tower Side Left"), Painted("Tower Side Right") };
        // Asset objects go to EngineHost.MakeAsset instead of the scene and serve as prefabs, such
        // as the block's fallingBlockPrefab.
        GameObject fallingBlock = Asset("FallingBlock");
        fallingBlock.AddComponent<BoxCollider>();
        fallingBlock.AddComponent<Rigidbody>();
        fallingBlock.AddComponent<MeshRenderer>().sharedMaterials = tower;

        // The starting base is a scene object with isStartingBase set. The lower base is only a
        // mesh, 0.75 below, the same height as the starting base.
        GameObject startingBase = BuildBlock("Starting Base", mode, tower, fallingBlock, true);
        startingBase.transform.localScale = new Vector3(3f, 0.75f, 3f);
        GameObject lowerBase = Make("Starting Base (1)");
        lowerBase.transform.position = new Vector3(0f, -0.75f, 0f);
        lowerBase.transform.localScale = new Vector3(3f, 0.75f, 3f);
        lowerBase.AddComponent<MeshRenderer>().sharedMaterials = tower;
        // The block prefab is registered under its script's name, so code that loads the resource
        // by name gets the matching mode's block.
        string prefabName = mode == "pro" ? "ProBlock" : mode == "flip" ? "FlipBlock" : "Block";
        GameObject blockPrefab = BuildBlock(prefabName, mode, tower, fallingBlock, false);
        EngineHost.RegisterResource(prefabName, blockPrefab);

        if (mode == "rush")
        {
            // Rush mode only; Player.Describe prints this label only when it exists and its
            // UILabel is enabled.
            GameObject timeLabel = Make("TimeLabel");
            timeLabel.AddComponent<UILabel>();
            GameObject timeAdd = Make("Time Add", timeLabel);
            Animated(timeAdd);
            timeAdd.AddComponent<UISprite>();
            GameObject bar = Make("Time Bar", timeLabel);
            bar.AddComponent<UIProgressBar>();
            Make("Bar Fill", bar).AddComponent<UISprite>();
        }
        GameObject managerObject = Make("GameManager");
        GameManager game;
        if (mode == "rush")
        {
            // TimedGameManager gets the green and red colours set on top of the manager; whichever
            // subclass is made is handed to the arcade below.
            TimedGameManager timed = managerObject.AddComponent<TimedGameManager>();
            timed.green = Color.green;
            timed.red = Color.red;
            game = timed;
        }
        else if (mode == "pro")
        {
            game = managerObject.AddComponent<ProGameManager>();
        }
        else if (mode == "flip")
        {
            game = managerObject.AddComponent<FlipGameManager>();
        }
        else
        {
            game = managerObject.AddComponent<ClasicGameManager>();
        }

        Make("SaveGameSystem").AddComponent<SaveGameSystem>();
        // Ids run 0 to 8. Social has price -1, and Skyscraper is free with an unlock threshold of
        // 15.
        Make("CharacterManager").AddComponent<CharacterManager>().characters = new Character[] {
            Character(0, "classic", "Classic", 0, 0), Character(1, "wooden", "Wooden", 50, 0),
            Character(2, "brick", "Brick", 100, 0), Character(3, "glass", "Glass", 250, 0),
            Character(4, "golden", "Golden", 500, 0), Character(5, "social", "Social", -1, 0),
            Character(6, "skyscraper", "Skyscraper", 0, 15), Character(7, "xmas", "Xmas", 100, 0),
            Character(8, "haunted", "Haunted Tower", 300, 0) };
        BuildPopups();
        BuildGameplayScreen();
        BuildShopScreen();
        Make("TutorialManager").AddComponent<TowerBuilder_TutorialManager>();
        TorroDorArcade arcade = Make("TorroDorArcade").AddComponent<TorroDorArcade>();
        arcade.game = game;
        arcade.configuration.characterHeight = 100;

        // Closing the scene and stepping once gives the first frame's Start calls, so the first
        // Describe sees a started scene.
        EngineHost.EndScene();
        EngineHost.Step();
    }

    static GameObject BuildBlock(string name, string mode, Material[] tower, GameObject fallingBlock, bool isStartingBase)
    {
        // Only the starting base is a scene object; the prefab copy is an asset.
        GameObject block = isStartingBase ? Make(name) : Asset(name);
        block.AddComponent<BoxCollider>();
        block.AddComponent<Rigidbody>();
        block.AddComponent<MeshRenderer>().sharedMaterials = tower;
        GameObject rain = Make("Rain", block);
        rain.AddComponent<ParticleSystem>();
        // Rain and Border start inactive under each block, including the prefab.
        rain.SetActive(false);
        GameObject border = Make("Border", block);
        border.AddComponent<MeshRenderer>().sharedMaterial = Painted("Border");
        border.AddComponent<FadeInOut>().setSize = true;
        border.SetActive(false);
        // The three block scripts take the same four fields but are set in separate branches,
        // because each cast type differs.
        if (mode == "pro")
        {
            ProBlock script = block.AddComponent<ProBlock>();
            script.isStartingBase = isStartingBase;
            script.fallingBlockPrefab = fallingBlock;
            script.Border = border;
        }
        else if (mode == "flip")
        {
            FlipBlock script = block.AddComponent<FlipBlock>();
            script.isStartingBase = isStartingBase;
            script.fallingBlockPrefab = fallingBlock;
            script.Border = border;
        }
        else
        {
            Block script = block.AddComponent<Block>();
            script.isStartingBase = isStartingBase;
            script.fallingBlockPrefab = fallingBlock;
            script.Border = border;
        }
        block.AddComponent<TextureScaler>();
        return block;
    }

    static void BuildProps()
    {
        PropSpawner props = Make("PropSpawner").AddComponent<PropSpawner>();
        props.modules_1x1 = new[] { Prop("Prop 1x1") };
        props.modules_2x1 = new[] { Prop("Prop 2x1") };
        props.modules_3x1 = new[] { Prop("Prop 3x1") };
        props.modules_1x2 = new[] { Prop("Prop 1x2") };
        props.modules_2x2 = new[] { Prop("Prop 2x2") };
        props.modules_3x2 = new[] { Prop("Prop 3x2") };
        props.modules_1x3 = new[] { Prop("Prop 1x3") };
        props.modules_2x3 = new[] { Prop("Prop 2x3") };
        props.propsForProcedural = new[] { Asset("Tree"), Asset("Bench") };
        // The floor prefab is turned 90° about X.
        props.FloorPrefab = Asset("Floor");
        props.FloorPrefab.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
    }

    static GameObject Prop(string name)
    {
        GameObject prop = Asset(name);
        // Each prop gets a child named Floor.
        Make("Floor", prop);
        return prop;
    }

    static ArrowEffect BuildArrows()
    {
        GameObject arrows = Make("ArrowEffect");
        ArrowEffect effect = arrows.AddComponent<ArrowEffect>();
        effect.ArrowNorth = Arrow("Arrow North", arrows);
        effect.ArrowEast = Arrow("Arrow East", arrows);
        effect.ArrowSouth = Arrow("Arrow South", arrows);
        effect.ArrowWest = Arrow("Arrow West", arrows);
        effect.arrow_1 = Blank("arrow_1");
        effect.arrow_2 = Blank("arrow_2");
        effect.arrow_3 = Blank("arrow_3");
        Make("Arrow Particles", arrows).AddComponent<ParticleSystem>();
        return effect;
    }

    static GameObject Arrow(string name, GameObject parent)
    {
        GameObject arrow = Make(name, parent);
        Painted(arrow, "Arrow");
        return arrow;
    }

    static void BuildPopups()
    {
        GameObject popups = Make("PopupManager");
        popups.AddComponent<PopupManager>();
        Closable<IPopup_IAP>("Popup_IAP", popups);
        Closable<IPopup_RouletteWin>("Popup_RouletteWin", popups);
        Closable<IPopup_HalfPack>("Popup_HalfPack", popups);
        Closable<Popup_Reward_Custom>("Popup_Reward", popups);
        Closable<TowerBuilder_Popup_Timedout>("Popup_Timedout", popups);
        Popup_Tutorial tutorial = Closable<Popup_Tutorial>("Popup_Tutorial", popups);
        // Each timed or special mode has a named page under the tutorial popup.
        foreach (string page in new[] { "flip", "pro", "rush" })
        {
            Make(page, tutorial.gameObject);
        }
        TowerBuilder_PopUp_SkinPreview preview = Closable<TowerBuilder_PopUp_SkinPreview>("Popup_SkinPreview", popups);
        Make("Texture", preview.gameObject).AddComponent<UITexture>();
        Make("Label_Name", preview.gameObject).AddComponent<UILabel>();
        Make("Label_Price", preview.gameObject).AddComponent<UILabel>();
        Button("Button_Buy", preview.gameObject, preview, "onBuyClick");
    }

    /// <summary>
    /// Every popup made here gets a Button_Close wired to the popup's onClose.
    /// </summary>
    static T Closable<T>(string name, GameObject parent) where T : Popup
    {
        GameObject popup = Make(name, parent);
        T script = popup.AddComponent<T>();
        Button("Button_Close", popup, script, "onClose");
        return script;
    }

    static void BuildGameplayScreen()
    {
        GameObject screen = Make("GameplayScreen");
        GameplayScreen_Custom gameplay = screen.AddComponent<GameplayScreen_Custom>();
        GameObject panel = Make("NewPanel", screen);
        GameObject sound = Button("Button_Sound", panel, gameplay, "OnTopButtonClick");
        Make("Sprite", sound).AddComponent<UISprite>().spriteName = "ButtonSquareSoundsON";
        GameObject gemButton = Button("GemButton", panel, gameplay, "OnGemClick");
        Make("Sprite", Make("Icon", gemButton)).AddComponent<UISprite>();
        gameplay.coinsLabel = Make("Label_Gems", gemButton).AddComponent<UILabel>();
        GameObject score = Make("Score", screen);
        Make("Label_Score", score).AddComponent<UILabel>();
        Make("Label_Best", score).AddComponent<UILabel>();
    }

    static void BuildShopScreen()
    {
        GameObject screen = Make("ShopScreen");
        ShopScreen_Custom shop = screen.AddComponent<ShopScreen_Custom>();
        GameObject scroller = Make("Scroller", screen);
        scroller.AddComponent<UIScrollView>();
        GameObject grid = Make("Grid", scroller);
        // The grid lays out at most three items per row.
        grid.AddComponent<UIGrid>().maxPerLine = 3;

        // A null target gives the item a collider and an empty trigger, so Player.Click on it
        // returns true but runs nothing.
        GameObject item = Button("Item", grid, null, null);
        ShopItem_Custom itemScript = item.AddComponent<ShopItem_Custom>();
        itemScript.button = item.AddComponent<UISprite>();
        item.AddComponent<TweenScale>();
        Make("Price_Label", item).AddComponent<UILabel>();
        Make("Icon", item).AddComponent<UISprite>();
        Make("LockSprite", item).AddComponent<UISprite>();
        Make("Texture", item).AddComponent<UITexture>();
        GameObject tick = Make("Sprite_Selected", item);
        tick.AddComponent<UISprite>();
        tick.AddComponent<TweenScale>();
        tick.AddComponent<TweenPosition>();
        Make("Selected_Particles", item).AddComponent<ParticleSystem>();
        Make("Bought_Particles", item).AddComponent<ParticleSystem>();
        Make("NotificationPrefab", item).AddComponent<UISprite>();

        GameObject top = Make("Top", screen);
        Make("Label_Shop", top).AddComponent<UILabel>();
        Button("Button_Back", top, shop, "onBackClick");
        Button("Button_Duplicate", top, shop, "onDuplicateClick");
    }

    /// <summary>
    /// A clickable UI object: a collider and a trigger calling target's method, as NGUI wires it.
    /// </summary>
    static GameObject Button(string name, GameObject parent, MonoBehaviour target, string method)
    {
        GameObject button = Make(name, parent);
        button.AddComponent<BoxCollider>();
        UIEventTrigger trigger = button.AddComponent<UIEventTrigger>();
        // Without a target, onClick stays empty instead of binding a method on null.
        if (target != null)
        {
            EventDelegate.Add(trigger.onClick, new EventDelegate(target, method));
        }
        return button;
    }

    static StackCharacter Character(int id, string internalName, string displayName, int price, int unlockThreshold)
    {
        // Each character is a ScriptableObject named after its internalName, with blank textures
        // named from it.
        StackCharacter c = ScriptableObject.CreateInstance<StackCharacter>();
        c.name = internalName;
        c.id = id;
        c.internalName = internalName;
        c.displayName = displayName;
        c.price = price;
        c.unlockThreshold = unlockThreshold;
        // The menu texture is 100×200, unlike the 4×4 blanks used for everything else.
        c.menuTexture = new Texture2D(100, 200) { name = internalName + "_menu" };
        c.TopLeftTexture = Blank(internalName + "_top_left");
        c.TopRightTexture = Blank(internalName + "_top_right");
        c.SideLeftTexture = Blank(internalName + "_side_left");
        c.SideRightTexture = Blank(internalName + "_side_right");
        c.Background = Blank(internalName + "_background");
        c.shopBackground = Blank(internalName + "_shop");
        return c;
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Passing false keeps the local transform, so a child sits at its parent's origin.
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    static GameObject Asset(string name)
    {
        GameObject go = new GameObject(name);
        EngineHost.MakeAsset(go);
        return go;
    }

    static Animator Animated(GameObject go)
    {
        Animator animator = go.AddComponent<Animator>();
        // Registering here is what lets Player.Describe report this animator's fired triggers.
        animators.Add(animator);
        return animator;
    }

    static Texture2D Blank(string name)
    {
        return new Texture2D(4, 4) { name = name };
    }

    static Sprite Picture(string name)
    {
        // The rect covers the whole 4×4 blank, and the pivot is centred.
        Sprite sprite = Sprite.Create(Blank(name), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static Material Painted(string name)
    {
        // Every material uses the built-in Standard shader and differs only by name.
        return new Material(Shader.Find("Standard")) { name = name };
    }

    static Renderer Painted(GameObject go, string material)
    {
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = Painted(material);
        return renderer;
    }
}
