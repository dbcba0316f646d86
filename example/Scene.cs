// The game's scene, built in code as Unity loads it: the objects with their components and inspector values, the
// buttons and toggles wired to their handlers, then activated in order. Art is blank: plain objects holding the
// components that the scripts read. It also plays Unity's part for a player: clicks, taps, time and what shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    /// <summary>
    /// The screen size in pixels, portrait. Canvases are centred at half of it, and Visible treats
    /// anything outside it as off screen.
    /// </summary>
    public const float ScreenWidth = 1080, ScreenHeight = 1920;
    /// <summary>
    /// The tap point is (540, 1152). The colour buttons sit at y 150 (960 minus 810), so the tap
    /// lands well above their row.
    /// </summary>
    private static readonly Vector3 TapAboveColorButtons = new Vector3(ScreenWidth / 2, ScreenHeight * 0.6f, 0);

    /// <summary>
    /// Each clickable object mapped to its handler. Press and Look use these keys to tell buttons
    /// from plain labels and containers.
    /// </summary>
    private readonly Dictionary<GameObject, Action> buttons = new Dictionary<GameObject, Action>();
    /// <summary>
    /// Each toggle mapped to its value-changed handler, which receives the toggle's new isOn.
    /// </summary>
    private readonly Dictionary<GameObject, Action<bool>> toggles = new Dictionary<GameObject, Action<bool>>();
    /// <summary>
    /// Root objects are created inactive and kept here so that Build can activate them together
    /// once every field is wired.
    /// </summary>
    private readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// An inactive parent for every prefab, so that prefab scripts never wake; the game clones from
    /// these.
    /// </summary>
    private GameObject assets;

    public static Scene Load()
    {
        var scene = new Scene();
        scene.Build();
        return scene;
    }

    /// <summary>
    /// Returns the first component of type T on any live object. Linq's First throws
    /// InvalidOperationException when no object has one.
    /// </summary>
    public T Get<T>() => Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);

    // --- What a player does

    /// <summary>A click on the visible button or toggle of that name, then one frame.</summary>
    public void Press(string name)
    {
        // Only a visible object that is registered as a button or toggle can be pressed. When
        // several share the name, the last one in the engine's object list is taken.
        GameObject target = Visible().LastOrDefault(o => o.name == name && (buttons.ContainsKey(o) || toggles.ContainsKey(o)))
            ?? throw new ArgumentException("No visible button or toggle named " + name);
        if (buttons.TryGetValue(target, out Action click))
        {
            // The click runs inside the frame as input, before that frame's Updates.
            Engine.Frame(click);
        }
        else
        {
            Toggle toggle = target.GetComponent<Toggle>();
            // Flips isOn first and passes the new value on, so pressing Music while it is on hands
            // false to the handler.
            Engine.Frame(() => toggles[target](toggle.isOn = !toggle.isOn));
        }
    }

    /// <summary>A tap on the nearest visible world object of that name, above the colour buttons, then one frame.</summary>
    public void Tap(string name)
    {
        // Only objects with a BoxCollider can be tapped. Among same-named objects, the one with
        // the smallest z is taken as the nearest.
        GameObject target = Engine.Objects.Where(o => o.name == name && o.activeInHierarchy && o.GetComponent<BoxCollider>() != null)
            .OrderBy(o => o.transform.position.z).FirstOrDefault() ?? throw new ArgumentException("No object named " + name + " to tap");
        // The mouse position is set before the frame, so a script that reads Input.mousePosition
        // in OnMouseDown sees a point above the colour buttons.
        Input.mousePosition = TapAboveColorButtons;
        Engine.Frame(() => Engine.SendMessage(target, "OnMouseDown"));
    }

    /// <summary>
    /// Runs frames until the simulated time has passed; at 0.02 s a frame, "wait 1" runs 50 frames.
    /// </summary>
    public void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>The app going to the background (true) or coming back (false), then one frame.</summary>
    public void Pause(bool paused) => Engine.Frame(() =>
    {
        // Leaving sends focus-lost before pause, and coming back sends unpause before
        // focus-gained, so the two sequences mirror each other.
        if (paused)
        {
            Engine.Broadcast("OnApplicationFocus", false);
            Engine.Broadcast("OnApplicationPause", true);
        }
        else
        {
            Engine.Broadcast("OnApplicationPause", false);
            Engine.Broadcast("OnApplicationFocus", true);
        }
    });

    public void Quit() => Engine.Quit();

    /// <summary>What the screen shows, then the world: pillars, boats and other objects.</summary>
    public string Look()
    {
        var text = new StringBuilder("screen:\n");
        foreach (GameObject o in Visible())
        {
            Transform parent = o.transform.parent;
            // A child of a button or toggle is skipped here because it is printed inside its
            // parent's brackets.
            if (parent != null && (buttons.ContainsKey(parent.gameObject) || toggles.ContainsKey(parent.gameObject))) continue;
            if (buttons.ContainsKey(o) || toggles.ContainsKey(o))
            {
                // Toggles print their state, for example "[Music on]"; buttons print only their
                // name.
                string state = toggles.ContainsKey(o) ? (o.GetComponent<Toggle>().isOn ? " on" : " off") : "";
                // GetComponentsInChildren lists the object's own Transform first, so Skip(1) keeps
                // only its active descendants, such as a label giving [ClaimReward
                // ClaimRewardLabel ""].
                string inside = string.Concat(o.GetComponentsInChildren<Transform>().Skip(1).Where(c => c.gameObject.activeInHierarchy).Select(c => " " + Describe(c.gameObject)));
                text.Append("  [" + o.name + state + inside + "]\n");
            }
            else if (o.transform.childCount == 0)
            {
                text.Append("  " + Describe(o) + "\n");
            }
        }
        // The world is every active root object that has no RectTransform. Prefabs under the
        // inactive Assets object are not roots, so they never show.
        List<GameObject> world = Engine.Objects.Where(o => o.activeInHierarchy && o.transform.parent == null && o.GetComponent<RectTransform>() == null).ToList();
        List<GameObject> pillars = world.Where(o => o.GetComponent<CubeBehaviour>() != null).OrderBy(o => o.transform.position.z).ToList();
        if (pillars.Count > 0)
        {
            // The player's pillar is the one whose z lies closest to 18. With pillars at z 12, 16
            // and 20, both 16 and 20 are 2 away; OrderBy is stable and the list is already sorted
            // by z, so 16 wins. Only that pillar and the ones after it are printed.
            GameObject standing = pillars.OrderBy(p => Math.Abs(p.transform.position.z - 18f)).First();
            text.Append("pillars from yours on:");
            foreach (GameObject pillar in pillars.SkipWhile(p => p != standing))
            {
                // Prints each pillar's name with "Cube" removed and lowercased, marks the player's
                // pillar with *, and gives its height y to one decimal.
                text.Append($" {(pillar == standing ? "*" : "")}{pillar.name.Replace("Cube", "").ToLower()} {pillar.transform.position.y:0.0}");
                text.Append(pillar.GetComponent<CubeBehaviour>().HasCoin() ? " coin |" : " |");
            }
            text.Append('\n');
        }
        foreach (GameObject boat in world.Where(o => o.GetComponent<BoatBehaviour>() != null))
        {
            // Index 1 is the boat's first descendant, because index 0 is the boat's own Transform.
            string load = boat.transform.childCount > 0 ? " carrying " + boat.GetComponentsInChildren<Transform>()[1].name : "";
            text.Append($"boat {boat.name} at x {boat.transform.position.x:0} z {boat.transform.position.z:0}{(boat.GetComponent<BoatBehaviour>().shouldSink ? " sinking" : "")}{load}\n");
        }
        // Any remaining rendered root object, neither pillar nor boat, is listed with its position
        // and x scale.
        foreach (GameObject o in world.Where(o => o.GetComponent<MeshRenderer>() != null && o.GetComponent<CubeBehaviour>() == null && o.GetComponent<BoatBehaviour>() == null))
        {
            // Blacked out means every material on every renderer has zero red, green and blue. A
            // renderer with no materials passes All, so it counts as black.
            bool black = o.GetComponentsInChildren<MeshRenderer>().All(r => r.sharedMaterials.All(m => m.color.r == 0 && m.color.g == 0 && m.color.b == 0));
            text.Append($"object {o.name} at {o.transform.position} scale {o.transform.localScale.x:0.##}{(black ? " blacked out" : "")}\n");
        }
        return text.ToString();
    }

    private static string Describe(GameObject o)
    {
        Text label = o.GetComponent<Text>();
        // Line breaks in the label are flattened to spaces so that each entry stays on one line of
        // the output.
        return label == null ? o.name : o.name + " \"" + label.text.Replace("\n", " ") + "\"";
    }

    /// <summary>
    /// A UI object counts as visible only when it is active and its world position lies inside the
    /// screen. With the canvas at (540, 960), a panel at local x -800 sits at x -260 and is hidden.
    /// </summary>
    private IEnumerable<GameObject> Visible() => Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<RectTransform>() != null
        && o.transform.position.x >= 0 && o.transform.position.x <= ScreenWidth && o.transform.position.y >= 0 && o.transform.position.y <= ScreenHeight);

    // --- Building the scene

    private void Build()
    {
        // Registers the achievement and leaderboard ids before any script wakes, so the game
        // services can look them up.
        PlayGamesPlatform.RegisterGame(Ids("achievement_"), Ids("leaderboard_"));
        assets = new GameObject("Assets");
        // Keeps every prefab inside an inactive parent, so no prefab script ever runs.
        assets.SetActive(false);

        var colors = new[] { new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), new Color(0, 0, 1, 1), new Color(1, 1, 0, 1) };
        Material[] colorMaterials = colors.Select(c => new Material(c)).ToArray();
        // Each base material is its colour at half brightness, for example red (1, 0, 0) becomes
        // (0.5, 0, 0).
        Material[] baseMaterials = colors.Select(c => new Material(new Color(c.r * 0.5f, c.g * 0.5f, c.b * 0.5f, 1))).ToArray();
        // Cube prefabs take their names from GameManager.CUBE_COLORS. Each has its colour material
        // first and its base material second, except index 3, where the order is swapped.
        GameObject[] cubes = Enumerable.Range(0, 4).Select(i => Prefab(GameManager.CUBE_COLORS[i],
            i == 3 ? new[] { baseMaterials[i], colorMaterials[i] } : new[] { colorMaterials[i], baseMaterials[i] })).ToArray();
        GameObject coin = Prefab("Coin");
        coin.AddComponent<CoinBehaviour>();
        GameObject boat = Prefab("Boat");
        GameObject[] powerUps = new[] { "DoubleCoins", "FreezePillars", "ColorBlind" }.Select(n => Prefab(n)).ToArray();
        // 31 character prefabs named Character00 to Character30, each given a MeshFilter.
        GameObject[] characters = Enumerable.Range(0, 31).Select(i => Prefab($"Character{i:00}")).ToArray();
        foreach (GameObject character in characters) character.AddComponent<MeshFilter>();
        GameObject[] rarityCircles = new[] { "Common", "Rare", "Epic", "Legendary" }.Select(n => Prefab("RarityCircle" + n)).ToArray();
        // The rarity labels are built under Assets, so they stay hidden until a script clones
        // them.
        GameObject[] rarityTexts = new[] { "RARE", "EPIC", "LEGENDARY" }.Select(n => Ui("Rarity" + n, assets, 0, 300, n)).ToArray();
        GameObject loadingCircle = Ui("LoadingCircle", assets, 0, 0);

        // The roots are created inactive, in this order; the final activation follows the same
        // order.
        GameObject charactersControl = Root("CharactersControl", typeof(CharactersControl));
        Root("GameControl", typeof(GameControl));
        Root("ChallengeControl", typeof(ChallengeControl));
        GameObject audio = Root("AudioManager", typeof(AudioManager));
        // Clip names must match what AudioManager asks for, since it finds sources by clip name
        // and loops only "danger_music".
        Set(audio.GetComponent<AudioManager>(), "sounds", new[] { "jump", "burn", "game_over", "danger_music" }.Select(n => new AudioClip(n)).ToArray());
        Root("Main Camera", typeof(Camera));
        GameObject gameService = Root("GameServiceManager", typeof(GameServiceManager));
        GameObject purchase = Root("PurchaseManager", typeof(PurchaseManager));
        GameObject share = Root("ShareManager", typeof(NativeShare));
        GameObject game = Root("GameManager", typeof(PowerUpsManager), typeof(GameManager), typeof(ChallengeManager));
        GameObject ui = Root("UIManager", typeof(GameUIManager), typeof(CanvasManager), typeof(CharactersUIManager), typeof(UnlockCharacterUIManager), typeof(CameraManager));
        GameObject charactersManager = Root("CharactersManager", typeof(CharactersManager));
        GameObject unlock = Root("UnlockCharacterManager", typeof(UnlockCharacterManager), typeof(CharacterUnlocker));

        var gameUI = ui.GetComponent<GameUIManager>();
        var charactersUI = ui.GetComponent<CharactersUIManager>();
        var unlockUI = ui.GetComponent<UnlockCharacterUIManager>();
        var gameManager = game.GetComponent<GameManager>();

        // The game canvas
        GameObject gameCanvas = Canvas("GameCanvas", true);
        string[] colorNames = { "Red", "Green", "Blue", "Yellow" };
        // The buttons sit at x -405, -135, 135 and 405, 270 apart at y -810. The lambda inside
        // Select captures its own i, so each button reports its index from 0 to 3.
        GameObject[] colorButtons = Enumerable.Range(0, 4).Select(i => Button(colorNames[i], gameCanvas, -405 + 270 * i, -810, () => gameManager.OnButtonClicked(i))).ToArray();
        Button("Settings", gameCanvas, 450, 880, gameUI.OnSettingsButtonClicked);
        // The power-up timers are stacked 80 apart, from y 700 downwards.
        GameObject[] timers = new[] { "DoubleCoinsTimer", "FreezeTimer", "ColorBlindTimer" }.Select((n, i) => Ui(n, gameCanvas, -400, 700 - 80 * i, "")).ToArray();
        // Seven action panels are spaced 110 apart from y 400. Each is slid to x -800, so it stays
        // off screen until a script moves it.
        GameObject[] panels = new[] { "SharePanel", "WatchVideoPanel", "UnlockPanel", "CoinsToGoPanel", "NextChallengePanel", "ChallengePanel", "ChallengeCompletedPanel" }
            .Select((n, i) => Slid(Ui(n, gameCanvas, 0, 0), -800, 400 - 110 * i, -800, 400 - 110 * i)).ToArray();
        Button("Share", panels[0], 0, 0, gameUI.OnShareScoreButtonClicked);
        Button("WatchVideo", panels[1], 0, 0, gameUI.OnWatchVidForCoinsButtonClicked);
        Button("UnlockCharacter", panels[2], 0, 0, gameUI.OnUnlockCharacterButtonClicked);
        // ClaimReward and ShowReward share the spot (200, 0) inside ChallengePanel.
        GameObject claim = Button("ClaimReward", panels[5], 200, 0, gameUI.OnClaimRewardForCompletedChallengeButtonClicked);
        Ui("ClaimRewardLabel", claim, 0, 0, "");
        GameObject showReward = Ui("ShowReward", panels[5], 200, 0);
        // DeadButtons is anchored at y -140 but placed at y -1100, which is world y -140, below
        // the screen.
        GameObject deadButtons = Slid(Ui("DeadButtons", gameCanvas, 0, 0), 0, -140, 0, -1100);
        Button("Retry", deadButtons, -300, 60, () => gameUI.OnStartButtonClicked(true));
        Button("Characters", deadButtons, -100, 60, gameUI.OnCharactersButtonClicked);
        Button("Leaderboard", deadButtons, 100, 60, gameUI.OnShowGPGLeaderbordButtonClicked);
        Button("Achievements", deadButtons, 300, 60, gameUI.OnShowGPGAchievementsButtonClicked);
        // The settings panel is off screen at x 800 and is also made inactive once its contents
        // are built.
        GameObject settings = Slid(Ui("SettingsPanel", gameCanvas, 0, 0), 800, 0, 800, 0);
        var settingsToggles = new Dictionary<string, Action<bool>> { ["Music"] = gameUI.OnMusicToggleClicked, ["Sound"] = gameUI.OnSoundToggleClicked, ["Notifications"] = gameUI.OnNotificationToggleClicked };
        // The toggles are laid out 100 apart from y 600 in the dictionary's enumeration order. The
        // Set call below takes them by index as music, sound and notifications.
        GameObject[] toggleObjects = settingsToggles.Select((t, i) => Toggle(t.Key, settings, 0, 600 - 100 * i, t.Value)).ToArray();
        var settingsButtons = new Dictionary<string, Action>
        {
            ["RemoveAds"] = gameUI.OnNoAdsButtonClicked, ["RestorePurchases"] = gameUI.OnRestorePurchasesButtonClicked,
            ["Instagram"] = gameUI.OnInstagramButtonClicked, ["Facebook"] = gameUI.OnFacebookButtonClicked, ["Twitter"] = gameUI.OnTwitterButtonClicked,
            ["Rate"] = gameUI.OnRateButtonClicked, ["Website"] = gameUI.OnWebsiteButtonClicked, ["CloseSettings"] = gameUI.OnCloseSettingsButtonClicked,
        };
        // Keyed by object name, which equals the dictionary key, so each button can be fetched as
        // s["Rate"] and so on.
        Dictionary<string, GameObject> s = settingsButtons.Select((b, i) => Button(b.Key, settings, 0, 300 - 100 * i, b.Value)).ToDictionary(o => o.name);
        Ui("RemoveAdsLabel", s["RemoveAds"], 0, 0, "");
        // Each social button gets a "+50" child, which Look prints inside that button's brackets.
        foreach (string social in new[] { "Instagram", "Facebook", "Twitter" }) Ui("RewardPanel", s[social], 100, 0, "+50");
        settings.SetActive(false);
        // Wires the GameUIManager's inspector fields by name. The instruction arrows and circle
        // are built inactive and without a Text component.
        Set(gameUI, "buttonRed", colorButtons[0], "buttonGreen", colorButtons[1], "buttonBlue", colorButtons[2], "buttonYellow", colorButtons[3],
            "coinCounter", Ui("Coins", gameCanvas, 400, 800, ""), "highscore", Ui("Best", gameCanvas, 0, 880, ""), "scoreAlive", Ui("Score", gameCanvas, 0, 700, ""),
            "coinsToGoObject", Ui("CoinsToGo", panels[3], 0, 0, ""), "claimChallengeRewardButton", claim, "showRewardPanel", showReward,
            "showRewardText", Ui("Reward", showReward, 0, 0, ""), "challengeText", Ui("Challenge", panels[5], 0, 0, ""),
            "timeTillNextChallengeText", Ui("NextChallenge", panels[4], 0, 0, ""),
            "gameInstructionsArrows", Ui("InstructionsArrows", gameCanvas, 0, -500, null, false), "instructionsPillarcircle", Ui("InstructionsPillarCircle", gameCanvas, 0, 0, null, false),
            "deadButtonsPanel", deadButtons, "gameManager", game, "purchaseManager", purchase, "shareScoreManager", share, "gameServiceManager", gameService,
            "actionPanels", panels, "powerUpTimerGameObjects", timers, "settingsPanel", settings,
            "musicToggle", toggleObjects[0], "sfxToggle", toggleObjects[1], "notifyToggle", toggleObjects[2], "removeAdsBigButton", s["RemoveAds"],
            "restorePurchasesButton", s["RestorePurchases"], "igButton", s["Instagram"], "fbButton", s["Facebook"], "twtButton", s["Twitter"], "rateButton", s["Rate"]);

        // The characters canvas
        GameObject charactersCanvas = Canvas("CharactersCanvas", false);
        // BuyCharacter, PlayWithCharacter and CharacterLocked all sit at (0, -500); Press tells
        // them apart by name.
        GameObject buy = Button("BuyCharacter", charactersCanvas, 0, -500, charactersUI.OnUnlockThisCharacterButtonClicked);
        Ui("BuyCharacterLabel", buy, 0, 0, "");
        Set(charactersUI, "unlockedCharactersCounterLabel", Ui("CharactersCounter", charactersCanvas, 0, 800, ""),
            "selectedCharacterNameLabel", Ui("CharacterName", charactersCanvas, 0, 600, ""),
            "nextCharacterButton", Button("Next", charactersCanvas, 400, 0, charactersUI.OnNextCharacterButtonClicked),
            "previousCharacterButton", Button("Previous", charactersCanvas, -400, 0, charactersUI.OnPreviousCharacterButtonClicked),
            "pickCharacterButton", Button("PlayWithCharacter", charactersCanvas, 0, -500, charactersUI.OnPlayWithThisCharacterButtonClicked),
            "unlockCharacterButton", buy, "characterLockedButton", Button("CharacterLocked", charactersCanvas, 0, -500, () => { }),
            "charactersManager", charactersManager, "purchaseManager", purchase);
        Button("BackToGame", charactersCanvas, -400, 850, charactersUI.OnBackToGameButtonClicked);

        // The unlock canvas
        GameObject unlockCanvas = Canvas("UnlockCanvas", false);
        // PlayDuplicate and PlayNew are wired to the same handler.
        Set(unlockUI, "unlockInstructionsArrows", Ui("UnlockArrows", unlockCanvas, 0, -200), "unlockInstructionsText", Ui("UnlockInstructions", unlockCanvas, 0, -300),
            "unlockCharacterButton", Button("Unlock", unlockCanvas, 0, -500, unlockUI.OnUnlockCharacterButtonClicked),
            "charNameLabel", Ui("UnlockedName", unlockCanvas, 0, 600, ""), "backButton", Button("Back", unlockCanvas, -400, 850, unlockUI.OnBackButtonClicked),
            "duplicateUnlockedText", Ui("NewOrDuplicate", unlockCanvas, 0, 500, ""),
            "playDoubleCharButton", Button("PlayDuplicate", unlockCanvas, -250, -500, unlockUI.OnPlayUnlockedCharacterButtonClicked),
            "retryUnlockButton", Button("RetryUnlock", unlockCanvas, 250, -500, unlockUI.OnRetryUnlockCharacterButtonClicked),
            "playNewCharButton", Button("PlayNew", unlockCanvas, 0, -500, unlockUI.OnPlayUnlockedCharacterButtonClicked),
            "parentCanvas", unlockCanvas, "unlockCharacterManager", unlock, "rarityTextPrefabs", rarityTexts);

        // Besides prefabs and materials, GameManager gets a light blue frozen material.
        Set(gameManager, "uiManager", ui, "charactersManager", charactersManager, "gameServiceManagerGameObject", gameService,
            "cubePrefabs", cubes, "coinPrefab", coin, "boatPrefab", boat, "powerUpPrefabs", powerUps,
            "cubeColorMaterials", colorMaterials, "cubeBaseMaterials", baseMaterials, "cubeFrozenMaterial", new Material(new Color(0.7f, 0.9f, 1, 1)));
        Set(game.GetComponent<PowerUpsManager>(), "uiManagerObject", ui);
        // The canvases are given in the order game, characters, unlock. Only the game canvas was
        // created active.
        Set(ui.GetComponent<CanvasManager>(), "canvasses", new[] { gameCanvas, charactersCanvas, unlockCanvas }, "LoadingCirclePrefab", loadingCircle);
        Set(charactersManager.GetComponent<CharactersManager>(), "characterPrefabs", characters, "rarityCirclePrefabs", rarityCircles, "uiManager", ui);
        Set(unlock.GetComponent<UnlockCharacterManager>(), "charactersManager", charactersManager, "uiManager", ui);
        Set(unlock.GetComponent<CharacterUnlocker>(), "gameServiceManager", gameService);
        Set(purchase.GetComponent<PurchaseManager>(), "charactersManager", charactersManager, "unlockCharactersManager", unlock, "uiManager", ui);

        // Unity loads the scene: CharactersControl first, since GameControl.Awake reads it.
        charactersControl.SetActive(true);
        // The remaining roots are activated in creation order, once every Set call has filled
        // their fields.
        foreach (GameObject root in roots) root.SetActive(true);
    }

    /// <summary>
    /// Reads the values of the GSIds fields whose names start with the prefix, through reflection
    /// on a static class.
    /// </summary>
    private static IEnumerable<string> Ids(string prefix) =>
        typeof(GSIds).GetFields().Where(f => f.Name.StartsWith(prefix)).Select(f => (string)f.GetValue(null));

    /// <summary>
    /// Creates the root inactive, so that no Awake runs before Build has set the inspector fields.
    /// </summary>
    private GameObject Root(string name, params Type[] components)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        foreach (Type type in components) root.AddComponent(type);
        roots.Add(root);
        return root;
    }

    private GameObject Prefab(string name, params Material[] materials)
    {
        var prefab = new GameObject(name);
        prefab.transform.SetParent(assets.transform, false);
        // When no materials are given, the prefab gets one white material.
        prefab.AddComponent<MeshRenderer>().sharedMaterials = materials.Length > 0 ? materials : new[] { new Material(new Color(1, 1, 1, 1)) };
        return prefab;
    }

    private GameObject Canvas(string name, bool active)
    {
        var canvas = new GameObject(name, typeof(RectTransform), typeof(Canvas));
        // Centring the canvas makes a child's local (0, 0) the middle of the screen.
        canvas.transform.position = new Vector3(ScreenWidth / 2, ScreenHeight / 2, 0);
        canvas.SetActive(active);
        return canvas;
    }

    /// <summary>
    /// A null text adds no Text component, while "" adds an empty one. Describe then prints the
    /// bare name or the name followed by "".
    /// </summary>
    private static GameObject Ui(string name, GameObject parent, float x, float y, string text = null, bool active = true)
    {
        var ui = new GameObject(name, typeof(RectTransform));
        ui.transform.SetParent(parent.transform, false);
        ui.transform.localPosition = new Vector3(x, y, 0);
        if (text != null) ui.AddComponent<Text>().text = text;
        ui.SetActive(active);
        return ui;
    }

    /// <summary>A panel that slides: its anchored position, and where that puts it.</summary>
    private static GameObject Slid(GameObject panel, float anchoredX, float anchoredY, float x, float y)
    {
        // The cast needs a RectTransform, which every object made by Ui has.
        var rect = (RectTransform)panel.transform;
        rect.anchoredPosition = new Vector2(anchoredX, anchoredY);
        // The anchored position and the local position are set separately. Visible judges only the
        // resulting world position.
        rect.localPosition = new Vector3(x, y, 0);
        return panel;
    }

    private GameObject Button(string name, GameObject parent, float x, float y, Action onClick)
    {
        GameObject button = Ui(name, parent, x, y);
        // The handler may be an empty lambda, as for CharacterLocked; the object is still
        // pressable.
        buttons[button] = onClick;
        return button;
    }

    private GameObject Toggle(string name, GameObject parent, float x, float y, Action<bool> onValueChanged)
    {
        GameObject toggle = Ui(name, parent, x, y);
        toggle.AddComponent<Toggle>();
        toggles[toggle] = onValueChanged;
        return toggle;
    }

    /// <summary>Sets inspector fields, given as name, value, name, value...</summary>
    private static void Set(object target, params object[] fieldsAndValues)
    {
        // Takes the arguments in name and value pairs, so the count must be even.
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            // Private fields are found too. GetField returns null for an unknown name, so a
            // misspelt field fails here with NullReferenceException.
            target.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .SetValue(target, fieldsAndValues[i + 1]);
        }
    }
}
