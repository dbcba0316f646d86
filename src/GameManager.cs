/*
 * Runs one round of a color-matching jump game: a row of colored cubes ahead of the player, color
 * presses that are queued and used one per jump, score, coins, boats that can carry power-ups, and
 * game over and restart. Start builds the cube row and the character, then waits. The first
 * OnButtonClicked switches to Playing and launches PlayGame, a per-frame coroutine. It switches
 * cubes on through CubeBehaviour on a timer, keeps the player on its cube, turns queued clicks
 * into jump coroutines and spawns boats. Each jump checks the landed cube against the pressed
 * color, then appends a new cube, so the player's cube stays a fixed distance from the end of the
 * list. GameOver freezes everything, and RestartLevel destroys the round's objects and calls Start
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Seconds one jump lasts; also how long boats are told to accelerate after each jump.
    /// </summary>
    public const float JUMP_TIME = 0.1f;
    public const string CUBE_RED_NAME = "CubeRed";
    public const string CUBE_GREEN_NAME = "CubeGreen";
    public const string CUBE_BLUE_NAME = "CubeBlue";
    public const string CUBE_YELLOW_NAME = "CubeYellow";

    /// <summary>
    /// On restart, an interstitial ad is considered only once gameCounter reaches this value;
    /// GameOver adds one to gameCounter.
    /// </summary>
    private const int AD_AFTER_AMOUNT_OF_GAMES = 3;
    private const int AD_AFTER_AMOUNT_OF_CHARS_UNLOCKED = 2;

    [SerializeField]
    private GameObject uiManager;
    [SerializeField]
    private GameObject charactersManager;
    [SerializeField]
    private GameObject gameServiceManagerGameObject;
    private GameServiceManager gameServiceManager;

    [SerializeField]
    private GameObject[] cubePrefabs;
    [SerializeField]
    private GameObject coinPrefab;
    [SerializeField]
    private GameObject boatPrefab;
    [SerializeField]
    private GameObject[] powerUpPrefabs;

    [SerializeField]
    private Material[] cubeColorMaterials;
    [SerializeField]
    private Material[] cubeBaseMaterials;
    [SerializeField]
    private Material cubeFrozenMaterial;

    private GameState gameState;
    private bool gameFrozen;

    private GameObject player;

    /// <summary>
    /// Kept oldest first. The player's cube is taken as count − (18 − 6), the 12th from the end, so
    /// appending at the end and removing from the front never move that index.
    /// </summary>
    private List<GameObject> cubes;
    /// <summary>
    /// Color indexes unlocked this round. The list only grows, up to four entries, as score rises,
    /// and is reset only in Start.
    /// </summary>
    private List<int> usedColorCubesIndexes;

    private float cubeCrumbleCounter;

    /// <summary>
    /// Seconds between crumbles, one step per crumbleTimeIncrement points; see
    /// GetCubeCrumblerSpeed.
    /// </summary>
    private float[] crumbleTimeIterations = new float[] { 0.5f, 0.45f, 0.40f, 0.35f };
    private int crumbleTimeIncrement = 30;

    private int score;

    private Queue<int> clicks; // 0: Red, 1: Green, 2: Blue, 3: Yellow

    private List<GameObject> boats;
    /// <summary>
    /// Seconds since the last boat. boatsSpawnRate starts at 0 after a reset, so the first boat
    /// appears on the first playing frame.
    /// </summary>
    private float boatsCounter;
    private float boatsSpawnRate;

    private List<PowerUp> powerUps;
    private PowerUpsManager powerUpsManager;

    private static readonly bool TEST_MODE = false;

    /// <summary>
    /// Public statics are shared by every instance and readable by other components; PlayGame,
    /// FreezeGame, MoveBoats and PlayerJumpMovement write them.
    /// </summary>
    public static bool BOATS_SHOULD_MOVE = true;
    public static bool BOATS_SHOULD_ACCELERATE = false;
    public static bool PLAYER_IS_JUMPING = false;

    private static readonly float JUMP_DISTANCE_Z = 3.0f;
    private static readonly float JUMP_POWER = 0.4f;
    private static readonly float JUMP_FLAT_DIVIDER = 1.45f; // bigger is weaker
    private static readonly float JUMP_UPWARDS_DIVIDER = 1.1f;
    private static readonly float PLAYER_POSITION_X = 0f;
    private static readonly float PLAYER_POSITION_Z = 18f;
    private static readonly float CHARACTER_ANGLE_Y = 90f;
    private static readonly float CHARACTER_PLAYABLE_SCALE = 1.0f;

    /// <summary>
    /// CreateLevel builds 18 − 6 = 12 cubes. With index 6 and a spacing of 3, the first cube sits
    /// at z 18, which equals PLAYER_POSITION_Z.
    /// </summary>
    private static readonly int AMOUNT_OF_CUBES_IN_LEVEL = 18;
    private static readonly int CUBE_SPAWN_START_INDEX = 6;
    private static readonly float CUBE_SPAWN_POSITION_X = 0.0f;
    private static readonly float CUBE_SPAWN_POSITION_Y = 12;
    private static readonly float PLAYER_HOVER_ABOVE_CUBE = 0.01f; // Should be above the cube

    /// <summary>
    /// Chance that a new cube carries a coin. The high rate applies once score + 10 reaches 75,
    /// that is, at score 65.
    /// </summary>
    private static readonly float COIN_SPAWNRATE_LOW = 0.065f;
    private static readonly float COIN_SPAWNRATE_HIGH = 0.08f;
    private static readonly int USE_HIGH_COIN_RATE_AT_SCORE = 75;

    public static readonly string[] CUBE_COLORS = new string[] { CUBE_RED_NAME, CUBE_GREEN_NAME, CUBE_BLUE_NAME, CUBE_YELLOW_NAME };
    /// <summary>
    /// These thresholds are compared with score + 10: three colors from score 15, four from score
    /// 50, and a forced color change above score 90.
    /// </summary>
    private static readonly int SCORE_PLAY_WITH_THREE_COLORS = 25;
    private static readonly int SCORE_PLAY_WITH_FOUR_COLORS = 60;
    private static readonly int SCORE_PLAY_ALWAYS_DIFFERENT_COLOR_CUBE = 100;

    /// <summary>
    /// Chance that a boat carries a power-up. The weights 20/40/40 line up with the three entries
    /// of powerUps.
    /// </summary>
    private static readonly float BOAT_POWER_UP_CHANCE = 0.3f;
    private static readonly int[] POWER_UP_ODDS = new int[] { 20, 40, 40 };

    /// <summary>
    /// Lanes a boat may spawn in, picked with equal odds.
    /// </summary>
    private static readonly float[] BOAT_SPAWN_X = new float[] { 6f, -12f, -21f, -30f };
    private static readonly float BOAT_SPAWN_Y = 0f;
    private static readonly float BOAT_SPAWN_Z = 120f;
    private static readonly float BOAT_SPAWN_RATE_MIN = 3f;
    private static readonly float BOAT_SPAWN_RATE_MAX = 8f;

    /// <summary>
    /// In the last second of color-blind time, cubes flicker twice instead of following the fade.
    /// </summary>
    private static readonly float TIME_LEFT_FOR_FLICKERING = 1f;
    private static readonly float AMOUNT_OF_FLICKERS = 2f;

    private int gameCounter;

    private float waitingToStartCounter;
    private GameUIManager gameUIManager;

    /// <summary>
    /// Cached here so DestroyObjectsAndRestartGame can use it; other methods look the component up
    /// each time.
    /// </summary>
    private void Awake() {
        gameUIManager = uiManager.GetComponent<GameUIManager>();
    }

    /// <summary>
    /// Unity calls this once, and DestroyObjectsAndRestartGame calls it on every restart, so every
    /// per-round field is reset here. InitializeBoatsAndPowerUps must run before CreateLevel,
    /// because cube creation reads powerUpsManager.freezeCubesActive. CreateLevel must run before
    /// LoadCharacter, which places the player on the first cube.
    /// </summary>
    void Start() {
        if (TEST_MODE) {
            Debug.Log("GAME TEST_MODE IS TRUE, THIS SHOULD NOT BE DEPLOYED");
        }
        score = 0;
        gameServiceManager = gameServiceManagerGameObject.GetComponent<GameServiceManager>();
        clicks = new Queue<int>();
        cubes = new List<GameObject>();
        usedColorCubesIndexes = new List<int>();
        cubeCrumbleCounter = 0f;
        InitializeBoatsAndPowerUps();
        CreateLevel();
        LoadCharacter();
        uiManager.GetComponent<GameUIManager>().ShowPlayingUIElements();
        uiManager.GetComponent<GameUIManager>().SetScoreAlive(score);
        gameState = GameState.WaitingToStart;
        gameFrozen = false;
        waitingToStartCounter = 0f;
        StartCoroutine(ShowInstructionsAfterDelay());
    }

    /// <summary>
    /// Runs one iteration per frame until gameState leaves Playing; while frozen it idles without
    /// ending. Each frame it crumbles cubes unless freeze-cubes is active, snaps the player to its
    /// cube, starts at most one queued jump, spawns boats and updates the color-blind tint.
    /// </summary>
    private IEnumerator PlayGame() {
        BOATS_SHOULD_MOVE = true;
        while (gameState == GameState.Playing) {
            if (!gameFrozen) {
                if (!powerUpsManager.freezeCubesActive) {
                    CrumbleCubes();
                }
                if (!PLAYER_IS_JUMPING) {
                    // The player is snapped only between jumps, so the jump coroutine controls
                    // position while in the air. A cube whose height has reached 0 or less ends
                    // the game.
                    player.transform.position = new Vector3(PLAYER_POSITION_X, GetPlayerYPositionOnCube(GetCurrentCubeWithPlayer()), PLAYER_POSITION_Z);
                    if (player.transform.position.y <= 0) {
                        AudioManager.instance.PlaySound("burn");
                        GameOver();
                        // Stops the coroutine at once, so no queued click is processed after
                        // death.
                        yield break;
                    }
                }
                ProcessClicks();
                SpawnBoats();
                if (powerUpsManager.colorBlindActive) {
                    UpdateColorBlindActiveEffect();
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Shows the instructions only if no button was pressed within 3 seconds of the round starting.
    /// </summary>
    private IEnumerator ShowInstructionsAfterDelay() {
        var timer = 0.0f;
        while (gameState == GameState.WaitingToStart && timer < 3.0f) {
            timer += Time.deltaTime;
            yield return null;
        }
        if (gameState == GameState.WaitingToStart) {
            uiManager.GetComponent<GameUIManager>().ShowInstructions();
        }
    }


    /// <summary>
    /// Treats colorBlindTime as time left. Until the last second, factor = 1 − left/duration,
    /// clamped to 0..1, so a full remaining time gives 0 (black) and cubes brighten as time runs
    /// out. In the last second, FlickerCubesColors takes over.
    /// </summary>
    private void UpdateColorBlindActiveEffect() {
        if (powerUpsManager.colorBlindTime < TIME_LEFT_FOR_FLICKERING) {
            FlickerCubesColors(powerUpsManager.colorBlindTime);
        } else {
            var darkFactor = 1f - powerUpsManager.colorBlindTime / PowerUpsManager.POWER_UP_DURATIONS[PowerUpsManager.INDEX_POWER_UP_COLOR_BLIND];
            if (darkFactor < 0f) {
                darkFactor = 0f;
            } else if (darkFactor > 1f) {
                darkFactor = 1f;
            }
            SetColorDarknessForCubes(darkFactor);
        }
    }

    /// <summary>
    /// Scales RGB toward black by darkFactor (0 is black, 1 is the material color) and keeps the
    /// material's alpha.
    /// </summary>
    private Color CreateColorFromMaterialWithDarkFactor(Material material, float darkFactor) {
        return new Color(
            material.color.r * darkFactor,
            material.color.g * darkFactor,
            material.color.b * darkFactor,
            material.color.a
        );
    }

    /// <summary>
    /// Relies on cube names being set to CUBE_COLORS entries in GetRandomCubeFromPrefabs. The index
    /// also addresses cubePrefabs, cubeColorMaterials and cubeBaseMaterials, so those arrays must
    /// use the same red, green, blue, yellow order.
    /// </summary>
    private int GetColorIndexForCube(GameObject cube) {
        for (int i = 0; i < CUBE_COLORS.Length; i++) {
            if (CUBE_COLORS[i].Equals(cube.name)) {
                return i;
            }
        }
        throw new Exception("Can't find a color index for cube with name: " + cube.name);
    }

    /// <summary>
    /// Each slot is 1 / 2 = 0.5 s, and factor = 1 − (left mod 0.5) / 0.5, so each half second ramps
    /// from near black up to full color. Example: left 0.9 gives 0.4 / 0.5, so 0.2; left 0.6 gives
    /// 0.8; left 0.5 gives 1.
    /// </summary>
    private void FlickerCubesColors(float timeLeft) {
        var timeLeftPerFlicker = TIME_LEFT_FOR_FLICKERING / AMOUNT_OF_FLICKERS;
        var darkFactor = 1f - timeLeft % timeLeftPerFlicker / timeLeftPerFlicker;
        SetColorDarknessForCubes(darkFactor);
    }

    /// <summary>
    /// Yellow cubes keep their color on material slot 1 and the others on slot 0.
    /// SetMaterialBaseForCube writes the base to the opposite slot, so tint and base never
    /// overwrite each other.
    /// </summary>
    private void SetColorDarknessForCubes(float darkFactor) {
        foreach (var cube in cubes) {
            var index = GetColorIndexForCube(cube);
            var darkColor = CreateColorFromMaterialWithDarkFactor(cubeColorMaterials[index], darkFactor);
            if (!cube.name.Equals(CUBE_YELLOW_NAME)) {
                cube.GetComponent<MeshRenderer>().materials[0].color = darkColor;
            } else {
                cube.GetComponent<MeshRenderer>().materials[1].color = darkColor;
            }
        }
    }

    /// <summary>
    /// Freezing paints each cube's base with the frozen color; unfreezing restores each cube's own
    /// base color by its color index.
    /// </summary>
    private void SetCubesFrozenMaterial(bool freeze) {
        foreach (var cube in cubes) {
            Material material;
            if (freeze) {
                material = cubeFrozenMaterial;
            } else {
                var index = GetColorIndexForCube(cube);
                material = cubeBaseMaterials[index];
            }
            SetMaterialBaseForCube(cube, material);
        }
    }

    /// <summary>
    /// Only the color is copied onto the cube's existing material; the material itself is not
    /// replaced.
    /// </summary>
    private void SetMaterialBaseForCube(GameObject cube, Material material) {
        if (!cube.name.Equals(CUBE_YELLOW_NAME)) {
            cube.GetComponent<MeshRenderer>().materials[1].color = material.color;
        } else {
            cube.GetComponent<MeshRenderer>().materials[0].color = material.color;
        }
    }

    public GameState GetGameState() {
        return gameState;
    }

    public bool GetGameFrozen() {
        return gameFrozen;
    }

    /// <summary>
    /// On restart this destroys the previous round's boats. The power-up list is built once and
    /// reused, with ids 0–2 matching the POWER_UP_ODDS positions, so powerUpPrefabs needs at least
    /// three entries.
    /// </summary>
    private void InitializeBoatsAndPowerUps() {
        if (boats != null && boats.Count > 0) {
            foreach (GameObject boat in boats) {
                Destroy(boat);
            }
        }
        boats = new List<GameObject>();
        boatsCounter = 0f;
        boatsSpawnRate = 0f;
        if (powerUps == null) {
            powerUps = new List<PowerUp>();
            powerUps.Add(new PowerUp(0, powerUpPrefabs[0]));
            powerUps.Add(new PowerUp(1, powerUpPrefabs[1]));
            powerUps.Add(new PowerUp(2, powerUpPrefabs[2]));
        }
        powerUpsManager = GetComponent<PowerUpsManager>();
        powerUpsManager.ResetTimers();
    }

    private void SpawnBoats() {
        // Removes at most one destroyed boat per frame, and only from the front; a destroyed boat
        // further back stays listed until it reaches the front.
        if (boats.Count > 0 && boats[0] == null) {
            boats.RemoveAt(0);
        }
        boatsCounter += Time.deltaTime;
        if (boatsCounter >= boatsSpawnRate) {
            GameObject boat = Instantiate(boatPrefab);
            // The integer Random.Range excludes its max, so each of the four lanes can be chosen.
            int xRand = UnityEngine.Random.Range(0, BOAT_SPAWN_X.Length);
            boat.transform.position = new Vector3(BOAT_SPAWN_X[xRand], BOAT_SPAWN_Y, BOAT_SPAWN_Z);
            boat.AddComponent<BoatBehaviour>();
            boat.GetComponent<BoatBehaviour>().SetChallengeManager(GetComponent<ChallengeManager>());
            boat.AddComponent<BoxCollider>();
            boat.GetComponent<BoxCollider>().size = new Vector3(10f, 3f, 10f);
            boat.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
            // Consider power up spawning on boat
            var rand = UnityEngine.Random.value;
            if (rand <= BOAT_POWER_UP_CHANCE) {
                var powerUpIndex = RollRandomPowerUpIndex();
                boat.GetComponent<BoatBehaviour>().SpawnPowerUp(powerUps[powerUpIndex], powerUpsManager);
            }
            boats.Add(boat);
            boatsCounter = 0f;
            // The float Random.Range puts the next boat 3 to 8 seconds later.
            boatsSpawnRate = UnityEngine.Random.Range(BOAT_SPAWN_RATE_MIN, BOAT_SPAWN_RATE_MAX);
        }
    }

    /// <summary>
    /// The weights total 100, so the roll is 0–99 (the integer range excludes its max). The loop
    /// walks the running sums 20, 60 and 100. Example: a roll of 45 is not below 20 but is below
    /// 60, giving index 1.
    /// </summary>
    private int RollRandomPowerUpIndex() {
        int totalWeight = 0;
        foreach (var weight in POWER_UP_ODDS) {
            totalWeight += weight;
        }
        int rand = UnityEngine.Random.Range(0, totalWeight);
        int weightsIndex = 0;
        for (int i = 0; i < POWER_UP_ODDS.Length; i++) {
            weightsIndex += POWER_UP_ODDS[i];
            if (rand < weightsIndex) {
                return i;
            }
        }
        throw new Exception("No Power-up rolled at roll: " + rand);
    }

    /// <summary>
    /// Uses at most one click per frame, and only when the player is not mid-jump, so rapid presses
    /// queue up and play out in order.
    /// </summary>
    private void ProcessClicks() {
        if (!PLAYER_IS_JUMPING && clicks.Count > 0) {
            PlayerJumped(clicks.Dequeue());
        }
    }

    /// <summary>
    /// Needs the cube row to exist, since the height comes from GetCurrentCubeWithPlayer. The X and
    /// Z rotation are copied from this manager's transform.
    /// </summary>
    public void LoadCharacter() {
        player = charactersManager.GetComponent<CharactersManager>().GetCloneOfCharacter(GameControl.gameControl.selectedCharacter, true);
        player.transform.localScale = new Vector3(CHARACTER_PLAYABLE_SCALE, CHARACTER_PLAYABLE_SCALE, CHARACTER_PLAYABLE_SCALE);
        player.transform.position = new Vector3(PLAYER_POSITION_X, GetPlayerYPositionOnCube(GetCurrentCubeWithPlayer()), PLAYER_POSITION_Z);
        player.transform.eulerAngles = new Vector3(transform.eulerAngles.x, CHARACTER_ANGLE_Y, transform.eulerAngles.z);
    }

    private float GetPlayerYPositionOnCube(GameObject cube) {
        return cube.transform.position.y + PLAYER_HOVER_ABOVE_CUBE;
    }

    /// <summary>
    /// Each time the counter passes the current interval, switches on the first cube in list order
    /// whose state is still false, then resets the counter. At most one cube changes per interval.
    /// </summary>
    private void CrumbleCubes() {
        cubeCrumbleCounter += Time.deltaTime;
        if (cubeCrumbleCounter >= GetCubeCrumblerSpeed()) {
            foreach (GameObject cube in cubes) {
                if (!cube.GetComponent<CubeBehaviour>().GetState()) {
                    cube.GetComponent<CubeBehaviour>().SetState(true);
                    break;
                }
            }
            cubeCrumbleCounter = 0f;
        }
    }

    /// <summary>
    /// Integer division score / 30 picks the step, capped at the last one. Example: score 75 gives
    /// 2, so 0.40 s; score 200 gives 6, capped to 3, so 0.35 s.
    /// </summary>
    private float GetCubeCrumblerSpeed() {
        var iteration = score / crumbleTimeIncrement;
        if (iteration >= crumbleTimeIterations.Length) {
            iteration = crumbleTimeIterations.Length - 1;
        }
        return crumbleTimeIterations[iteration];
    }

    /// <summary>
    /// Places one cube at z 18, then 11 more, each 3 further: 12 cubes from z 18 to z 51.
    /// </summary>
    private void CreateLevel() {
        CreateNewCube(CubeSpawnPosition.AtPlayerPosition);
        for (var i = 0; i < AMOUNT_OF_CUBES_IN_LEVEL - CUBE_SPAWN_START_INDEX - 1; i++) {
            CreateNewCube(CubeSpawnPosition.AfterLast);
        }
    }

    /// <summary>
    /// AtPlayerPosition starts the row and AfterLast extends it; AtSpawn, used after each jump,
    /// places the cube at z (18 − 1) × 3 = 51. Both AfterLast and AtSpawn read the last cube, so
    /// the list must not be empty.
    /// </summary>
    private void CreateNewCube(CubeSpawnPosition spawnPosition) {
        GameObject cube = GetRandomCubeFromPrefabs();

        switch (spawnPosition) {
            case CubeSpawnPosition.AtSpawn:
                // If the last cube is already below spawn height, the new cube starts at that
                // height plus CUBE_DESCENDING_SPEED² × deltaTime, capped at spawn height, instead
                // of at full height.
                var lastYPos = cubes[cubes.Count - 1].transform.position.y;
                var newYPos = CUBE_SPAWN_POSITION_Y;
                if (lastYPos < CUBE_SPAWN_POSITION_Y) {
                    newYPos = lastYPos + CubeBehaviour.CUBE_DESCENDING_SPEED * (Time.deltaTime * CubeBehaviour.CUBE_DESCENDING_SPEED);
                    if (newYPos > CUBE_SPAWN_POSITION_Y) {
                        newYPos = CUBE_SPAWN_POSITION_Y;
                    }
                }
                cube.transform.position = new Vector3(CUBE_SPAWN_POSITION_X, newYPos, (AMOUNT_OF_CUBES_IN_LEVEL - 1) * JUMP_DISTANCE_Z);
                break;
            case CubeSpawnPosition.AfterLast:
                cube.transform.position = new Vector3(CUBE_SPAWN_POSITION_X, CUBE_SPAWN_POSITION_Y, cubes[cubes.Count - 1].transform.position.z + JUMP_DISTANCE_Z);
                break;
            case CubeSpawnPosition.AtPlayerPosition:
                cube.transform.position = new Vector3(CUBE_SPAWN_POSITION_X, CUBE_SPAWN_POSITION_Y, CUBE_SPAWN_START_INDEX * JUMP_DISTANCE_Z);
                break;
            default:
                throw new Exception("No spawning behaviour set for Enum value '" + spawnPosition.ToString() + "' of type 'CubeSpawnPosition'");
        }

        cube.AddComponent<CubeBehaviour>();
        var rand = UnityEngine.Random.value;
        // Below score 65 only the second clause applies, a 6.5% chance; from score 65 the first
        // clause raises it to 8%.
        if ((GetCubesFormattedScore() >= USE_HIGH_COIN_RATE_AT_SCORE && rand <= COIN_SPAWNRATE_HIGH) || rand <= COIN_SPAWNRATE_LOW) {
            // The z check keeps coins off the starting cube at z 18, where the player stands.
            if (cube.transform.position.z > PLAYER_POSITION_Z) {
                cube.GetComponent<CubeBehaviour>().CreateCoin(coinPrefab);
            }
        }
        // The cube is added only after positioning, because AfterLast and AtSpawn read the
        // previous last cube.
        cubes.Add(cube);
    }

    private GameObject GetRandomCubeFromPrefabs() {
        var index = GetNextCubeColorIndex();
        GameObject cube = Instantiate(cubePrefabs[index]);
        cube.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        cube.name = CUBE_COLORS[index];
        // Freeze is applied here too, so cubes spawned during freeze-cubes match the others.
        if (powerUpsManager.freezeCubesActive) {
            SetMaterialBaseForCube(cube, cubeFrozenMaterial);
        }

        return cube;
    }

    /// <summary>
    /// Near the four-color unlock (score 41–49) and above score 90, the new cube must differ in
    /// color from the last one; otherwise any unlocked color may appear.
    /// </summary>
    private int GetNextCubeColorIndex() {
        if (cubes.Count > 0 && ShouldCreateOtherColorCube()) {
            var lastCubeColor = cubes[cubes.Count - 1].name;
            return GetRandomCubePrefabIndexWithoutColorString(lastCubeColor);
        }
        var usedColorCubesIndexes = GetUsedColorCubesIndexes();
        return usedColorCubesIndexes[UnityEngine.Random.Range(0, usedColorCubesIndexes.Count)];
    }

    /// <summary>
    /// Re-rolls until the color differs. This can succeed because at least two colors are always
    /// unlocked.
    /// </summary>
    private int GetRandomCubePrefabIndexWithoutColorString(string color) {
        var usedColorCubesIndexes = GetUsedColorCubesIndexes();
        int index = usedColorCubesIndexes[UnityEngine.Random.Range(0, usedColorCubesIndexes.Count)];
        while (CUBE_COLORS[index].Equals(color)) {
            index = usedColorCubesIndexes[UnityEngine.Random.Range(0, usedColorCubesIndexes.Count)];
        }
        return index;
    }

    /// <summary>
    /// Adds random distinct color indexes until the count for the current score is reached. The
    /// count never exceeds the four CUBE_COLORS, so the loop ends. The order colors unlock in is
    /// random each round.
    /// </summary>
    private List<int> GetUsedColorCubesIndexes() {
        var amountOfColorCubesThatShouldBeUsed = GetAmountOfColorCubesThatShouldBeUsed();
        while (usedColorCubesIndexes.Count < amountOfColorCubesThatShouldBeUsed) { // adding a color
            int randomColorIndex = UnityEngine.Random.Range(0, CUBE_COLORS.Length);
            if (!usedColorCubesIndexes.Contains(randomColorIndex)) {
                usedColorCubesIndexes.Add(randomColorIndex);
            }
        }
        return usedColorCubesIndexes;
    }

    /// <summary>
    /// Example: score 20 gives 30, so 3 colors; score 55 gives 65, so 4 colors.
    /// </summary>
    private int GetAmountOfColorCubesThatShouldBeUsed() {
        int amount = 2;
        if (GetCubesFormattedScore() >= SCORE_PLAY_WITH_THREE_COLORS) {
            amount += 1;
        }
        if (GetCubesFormattedScore() >= SCORE_PLAY_WITH_FOUR_COLORS) {
            amount += 1;
        }

        return amount;
    }

    /// <summary>
    /// Both comparisons are strict: score + 10 from 51 to 59 means score 41–49, and above 100 means
    /// score 91 and up.
    /// </summary>
    private bool ShouldCreateOtherColorCube() {
        if ((GetCubesFormattedScore() > SCORE_PLAY_WITH_FOUR_COLORS - 10 && GetCubesFormattedScore() < SCORE_PLAY_WITH_FOUR_COLORS)
            || GetCubesFormattedScore() > SCORE_PLAY_ALWAYS_DIFFERENT_COLOR_CUBE) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// All difficulty thresholds read this shifted value; the raw score is what is shown and saved.
    /// </summary>
    private int GetCubesFormattedScore() {
        return score + 10;
    }

    /// <summary>
    /// Runs for each dequeued click. The oldest cube is removed when its z is below 0, at most one
    /// per jump. Removing from the front leaves the player's index valid, since that index is
    /// counted from the end.
    /// </summary>
    public void PlayerJumped(int colorId) {
        ExecutePlayerJump(colorId);
        AudioManager.instance.PlaySound("jump");
        MoveBoats();
        GameObject cube = cubes[0];
        if (cube.transform.position.z < 0) {
            DestroyOldestCube();
        }
    }

    private void ExecutePlayerJump(int onColorId) {
        StartCoroutine(PlayerJumpMovement(onColorId));
    }

    private int GetIndexOfCubeWithPlayer() {
        // Gives count − 12, the cube the player stood on before this jump's new cube is appended.
        // Example: 12 cubes after CreateLevel gives index 0.
        return cubes.Count - AMOUNT_OF_CUBES_IN_LEVEL + CUBE_SPAWN_START_INDEX;
    }

    /// <summary>
    /// PLAYER_IS_JUMPING is raised only at end of frame. The player rises by the jump power each
    /// frame for JUMP_TIME / divider seconds: about 0.069 s on flat ground. If the current cube is
    /// below spawn height, the rise lasts about 0.091 s at power 0.6.
    /// </summary>
    private IEnumerator PlayerJumpMovement(int colorId) {
        yield return new WaitForEndOfFrame();
        PLAYER_IS_JUMPING = true;

        int index = GetIndexOfCubeWithPlayer();
        var currentCubeY = cubes[index].transform.position.y;
        var nextCubeY = cubes[index+1].transform.position.y;
        float currentJumpDividerValue = JUMP_FLAT_DIVIDER;
        float currentJumpPower = JUMP_POWER;
        if (currentCubeY < CUBE_SPAWN_POSITION_Y) {
            currentJumpDividerValue = JUMP_UPWARDS_DIVIDER;
            currentJumpPower = JUMP_POWER * 1.5f;
        }
        float timeStamp = 0f;
        // jump (for given amount of time)
        while (timeStamp < JUMP_TIME) {
            timeStamp += Time.deltaTime;
            if (timeStamp < JUMP_TIME / currentJumpDividerValue) {
                player.transform.Translate(0, currentJumpPower, 0);
            } else if (player.transform.position.y - nextCubeY > 1) { // cap the downwards jump to not go through floor on jump end
                player.transform.Translate(0, -currentJumpPower, 0);
            }
            yield return null;
        }
        // Order matters here. CheckCubeOnWhichIsJumped reads count − 12 + 1 before CreateNewCube
        // appends a cube. After the append, GetCurrentCubeWithPlayer (count − 12) is that same
        // landed cube, and the player is snapped onto it.
        CheckCubeOnWhichIsJumped(colorId);
        CreateNewCube(CubeSpawnPosition.AtSpawn);
        player.transform.position = new Vector3(PLAYER_POSITION_X, GetPlayerYPositionOnCube(GetCurrentCubeWithPlayer()), PLAYER_POSITION_Z);
        PLAYER_IS_JUMPING = false;
    }

    /// <summary>
    /// The coin is collected before the color check, so a wrong jump still earns it. A matching
    /// color, an active color-blind power-up or TEST_MODE all count as correct.
    /// </summary>
    private void CheckCubeOnWhichIsJumped(int colorId) {
        GameObject currentCube = cubes[GetIndexOfCubeWithPlayer() + 1];
        PickUpCoin(currentCube);
        if (currentCube.name.Equals(CUBE_COLORS[colorId]) || powerUpsManager.colorBlindActive || TEST_MODE) {
            score++;
            uiManager.GetComponent<GameUIManager>().SetScoreAlive(score);
            GetComponent<ChallengeManager>().JumpedPillar(currentCube.name);
        } else {
            GameOver();
        }
    }

    /// <summary>
    /// Each jump sets the static acceleration flag for JUMP_TIME seconds.
    /// </summary>
    private void MoveBoats() {
        BOATS_SHOULD_ACCELERATE = true;
        StartCoroutine(StopAcceleratingBoats());
    }

    private IEnumerator StopAcceleratingBoats() {
        yield return new WaitForSeconds(JUMP_TIME);
        BOATS_SHOULD_ACCELERATE = false;
    }

    private void DestroyOldestCube() {
        if (cubes.Count > 0) {
            Destroy(cubes[0]);
            cubes.RemoveAt(0);
        }
    }

    private GameObject GetCurrentCubeWithPlayer() {
        // Uses the same offset as GetIndexOfCubeWithPlayer but returns the cube itself.
        return cubes[cubes.Count - (AMOUNT_OF_CUBES_IN_LEVEL - CUBE_SPAWN_START_INDEX)];
    }

    /// <summary>
    /// The first press both starts the round and is queued, so it is also the first jump. Presses
    /// while frozen, including after death, are dropped. colorId follows the CUBE_COLORS order.
    /// </summary>
    public void OnButtonClicked(int colorId) {
        if (!gameFrozen) {
            if (gameState == GameState.WaitingToStart) {
                gameState = GameState.Playing;
                StartCoroutine(PlayGame());
                powerUpsManager.SetShouldCountdownState(true);
                uiManager.GetComponent<GameUIManager>().HideInstructions();
            }
            clicks.Enqueue(colorId);
        }
    }

    /// <summary>
    /// Adds 2 coins while doubleCoinsActive is set, otherwise 1, straight to GameControl's shared
    /// total.
    /// </summary>
    private void PickUpCoin(GameObject currentCube) {
        if (currentCube.GetComponent<CubeBehaviour>().HasCoin()) {
            if (powerUpsManager.doubleCoinsActive) {
                GameControl.gameControl.coins += 2;
            } else {
                GameControl.gameControl.coins += 1;
            }
            uiManager.GetComponent<GameUIManager>().UpdateCoinCounter();
            currentCube.GetComponent<CubeBehaviour>().DestroyCoin();
            GetComponent<ChallengeManager>().PickedUpCoin();
        }
    }

    /// <summary>
    /// Setting Dead ends PlayGame's loop at its next check and lets RestartLevel go ahead.
    /// FreezeGame(true) stops cubes, boats and power-up timers.
    /// </summary>
    private void GameOver() {
        gameState = GameState.Dead;
        AudioManager.instance.PlaySound("game_over");
        gameCounter += 1;
        FreezeGame(true);
        new GameObjectBlackout().BlackOutGameObject(player);
        GetComponent<ChallengeManager>().ScoreAchieved(score);
        if (score > GameControl.gameControl.highscore) {
            GameControl.gameControl.highscore = score;
        }
        StartCoroutine(ShowDeathUIElementsWithDelay());
        gameServiceManager.RegisterScore(score);
        // Each achievement gets GetPercentageOfAchievement for its target, using this round's
        // score.
        gameServiceManager.IncrementAchievement(GSIds.achievement_100_jumps, gameServiceManager.GetPercentageOfAchievement(100d, score));
        gameServiceManager.IncrementAchievement(GSIds.achievement_1000_jumps, gameServiceManager.GetPercentageOfAchievement(1000d, score));
        gameServiceManager.IncrementAchievement(GSIds.achievement_10000_jumps, gameServiceManager.GetPercentageOfAchievement(10000d, score));
    }

    private IEnumerator ShowDeathUIElementsWithDelay() {
        // Realtime waits space the death UI out in steps of 0.2, 0.25 and 0.3 seconds.
        yield return new WaitForSecondsRealtime(0.2f);
        uiManager.GetComponent<GameUIManager>().ShowDeadUIElements();
        yield return new WaitForSecondsRealtime(0.25f);
        uiManager.GetComponent<GameUIManager>().ShowActionPanels(true);
        yield return new WaitForSecondsRealtime(0.3f);
        uiManager.GetComponent<GameUIManager>().ShowDeadButtonsPanel();
    }

    /// <summary>
    /// Unfreezing switches on only cubes below spawn height; cubes still at full height wait for
    /// CrumbleCubes.
    /// </summary>
    public void FreezeGame(bool freeze) {
        foreach (GameObject cube in cubes) {
            if (freeze) {
                cube.GetComponent<CubeBehaviour>().SetState(false);
            } else {
                if (cube.transform.position.y < CUBE_SPAWN_POSITION_Y) {
                    cube.GetComponent<CubeBehaviour>().SetState(true);
                }
            }
        }
        BOATS_SHOULD_MOVE = !freeze;
        powerUpsManager.SetShouldCountdownState(!freeze);
        gameFrozen = freeze;
    }

    /*
     * This needs to be public to be accessible by a button on the UI.
     */
    public void RestartLevel(bool withDelay) {
        // Does nothing unless the player is dead.
        if (gameState == GameState.Dead) {
            uiManager.GetComponent<GameUIManager>().HideActionPanels();
            uiManager.GetComponent<GameUIManager>().HideDeadButtonsPanel();
            if (withDelay) {
                StartCoroutine(RestartLevelWithDelay());
            } else {
                DestroyObjectsAndRestartGame();
            }
        }
    }

    private IEnumerator RestartLevelWithDelay() {
        yield return new WaitForSecondsRealtime(0.5f);
        DestroyObjectsAndRestartGame();
    }

    /// <summary>
    /// Start builds new lists, so the old cubes and player are destroyed here first; old boats are
    /// destroyed inside Start. An ad is shown only if ads aren't disabled, at least three games
    /// have ended and one is loaded. Only showing it resets gameCounter.
    /// </summary>
    private void DestroyObjectsAndRestartGame() {
        foreach (GameObject cube in cubes) {
            Destroy(cube);
        }
        Destroy(player);
        Start();

        if (!GameControl.gameControl.IsNoAdsActive() && gameCounter >= AD_AFTER_AMOUNT_OF_GAMES && gameUIManager.advertisements.IsInterstitialAdLoaded()) {
            gameUIManager.ShowInterstitialAd();
            gameCounter = 0;
        }
    }

    /// <summary>
    /// The double-coins effect comes from PickUpCoin reading doubleCoinsActive.
    /// </summary>
    public void StartDoubleCoinsPowerUp() {
    }

    public void EndDoubleCoinsPowerUp() {
    }

    /// <summary>
    /// Switches every cube's state off and applies the frozen tint; PlayGame also skips
    /// CrumbleCubes while freezeCubesActive is set.
    /// </summary>
    public void StartFreezeCubesPowerUp() {
        foreach (var cube in cubes) {
            cube.GetComponent<CubeBehaviour>().SetState(false);
        }
        SetCubesFrozenMaterial(true);
    }

    /// <summary>
    /// Switches on only cubes already below spawn height, as in FreezeGame(false), then restores
    /// the base colors.
    /// </summary>
    public void EndFreezeCubesPowerUp() {
        foreach (var cube in cubes) {
            if (cube.transform.position.y < CUBE_SPAWN_POSITION_Y) {
                cube.GetComponent<CubeBehaviour>().SetState(true);
            }
        }
        SetCubesFrozenMaterial(false);
    }

    /// <summary>
    /// The color-blind tint is applied each frame by UpdateColorBlindActiveEffect while the
    /// power-up is active.
    /// </summary>
    public void StartColorBlindPowerUp() {
    }

    public void EndColorBlindPowerUp() {
        // A factor of 1 restores every cube's full material color after the fade or flicker.
        SetColorDarknessForCubes(1f);
    }

}
