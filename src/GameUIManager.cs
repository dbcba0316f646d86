/*
 * Runs the in-game HUD and the post-death screen: color buttons, score and coin labels, power-up
 * timers, a column of sliding action panels and a settings panel. Start sets the shared tap cutoff
 * COLOR_BUTTONS_HEIGHT, which boat and power-up tap handlers read, caches the power-up timer
 * labels and registers the ad callbacks that later grant coins or hand off to the unlock screen.
 * Panels slide between x = 0 (visible) and x = -800 (hidden) through coroutines that lerp
 * anchoredPosition in unscaled time, and some methods decide which panel is showing by reading
 * those positions back. Coins, challenges and audio live in singletons; this class reads them,
 * adds reward coins, and refreshes the labels after each change.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameUIManager : MonoBehaviour
{
    private static readonly string TEXT_NEW_HIGHSCORE = "NEW HIGHSCORE!";
    private static readonly string TEXT_NO_HIGHSCORE = "YOUR SCORE";
    private static readonly string TEXT_HIGHSCORE = "BEST ";

    /// <summary>
    /// These are indices into actionPanels, so the inspector array must hold the panels in this
    /// order, with the share-score panel at index 0 (INDEX_PANEL_SHARE_SCORE).
    /// </summary>
    private static readonly int INDEX_PANEL_WATCH_VID = 1;
    private static readonly int INDEX_PANEL_UNLOCK_CHARACTER = 2;
    private static readonly int INDEX_PANEL_COINS_TO_GO = 3;
    private static readonly int INDEX_PANEL_TIME_TILL_NEW_CHALLENGE = 4;
    private static readonly int INDEX_PANEL_CHALLENGE_ACTIVE = 5;
    private static readonly int INDEX_PANEL_CHALLENGE_COMPLETED = 6;

    private static readonly string TEXT_MULTIPLE_COINS_TO_GO = " COINS TILL NEW CHARACTER";
    private static readonly string TEXT_SINGLE_COIN_TO_GO = " COIN TILL NEW CHARACTER";
    private static readonly string TEXT_TIME_TILL_NEW_CHALLENGE_SUFFIX = " MINUTES TILL NEW CHALLENGE";

    /// <summary>
    /// This is a screen-pixel y value, and taps at or below it are ignored by the boat and power-up
    /// OnMouseDown handlers. It stays 0 until Start runs.
    /// </summary>
    public static int COLOR_BUTTONS_HEIGHT;

    [SerializeField] private GameObject buttonRed;
    [SerializeField] private GameObject buttonGreen;
    [SerializeField] private GameObject buttonBlue;
    [SerializeField] private GameObject buttonYellow;

    [SerializeField] private GameObject coinCounter;
    [SerializeField] private GameObject highscore;
    [SerializeField] private GameObject scoreAlive;

    [SerializeField] private GameObject coinsToGoObject;

    [SerializeField] private GameObject claimChallengeRewardButton;
    [SerializeField] private GameObject showRewardPanel;
    [SerializeField] private GameObject showRewardText;
    [SerializeField] private GameObject challengeText;
    [SerializeField] private GameObject timeTillNextChallengeText;

    [SerializeField] private GameObject gameInstructionsArrows;
    [SerializeField] private GameObject instructionsPillarcircle;

    [SerializeField] private GameObject deadButtonsPanel;

    [SerializeField] private GameObject gameManager;
    [SerializeField] private GameObject purchaseManager;
    [SerializeField] private GameObject shareScoreManager;
    [SerializeField] private GameObject gameServiceManager;

    /// <summary>
    /// ShowActionPanels indexes this array up to 5, so it needs at least six entries;
    /// HideActionPanels walks every entry.
    /// </summary>
    [SerializeField] private GameObject[] actionPanels;

    [SerializeField] private GameObject[] powerUpTimerGameObjects;
    /// <summary>
    /// This array runs parallel to powerUpTimerGameObjects, so a power-up index selects the same
    /// slot in both.
    /// </summary>
    private Text[] powerUpTimers;
    /// <summary>
    /// Holds the last value given to SetScoreAlive, which ShareScoreRoutine passes to the share
    /// call.
    /// </summary>
    private int score;

    private static readonly int INDEX_PANEL_SHARE_SCORE = 0;
    public IAdvertisements advertisements;

    /// <summary>
    /// The reward callback arrives later without context, so this records what the pending video
    /// pays: true forwards to the unlock screen and false grants coins.
    /// </summary>
    private bool requestedRetryUnlockAd = false;

    #region Settings Panel Fields
    [SerializeField] private GameObject settingsPanel;
    [SerializeField] private GameObject musicToggle;
    [SerializeField] private GameObject sfxToggle;
    [SerializeField] private GameObject notifyToggle;
    [SerializeField] private GameObject removeAdsBigButton;
    [SerializeField] private GameObject restorePurchasesButton;
    [SerializeField] private GameObject igButton;
    [SerializeField] private GameObject fbButton;
    [SerializeField] private GameObject twtButton;
    [SerializeField] private GameObject rateButton;
    #endregion

    /// <summary>
    /// A running staggered slide-in checks this flag before each panel, and HideActionPanels clears
    /// it to stop the remaining reveals.
    /// </summary>
    private bool shouldShowActionPanels;

    // Use this for initialization
    void Start()
    {
        // Scales the red button's y by 2 and a fixed factor, then truncates; for example, y = 100
        // gives (int)181.4 = 181.
        COLOR_BUTTONS_HEIGHT = (int)(buttonRed.transform.position.y * 2 * 0.907);

        powerUpTimers = new Text[powerUpTimerGameObjects.Length];

        // Every timer starts hidden until SetStatePowerUpCounter activates it by index.
        for (int i = 0; i < powerUpTimerGameObjects.Length; i++)
        {
            powerUpTimers[i] = powerUpTimerGameObjects[i].GetComponent<Text>();
            powerUpTimerGameObjects[i].SetActive(false);
        }

        SetHighscore();
        UpdateCoinCounter();

        // Initialize runs before the callbacks are registered. The showing callbacks hide the
        // loading circle, and GrantRewardForWatchingVideo pays the reward.
        advertisements = new GoogleAdmob();
        advertisements.Initialize();

        advertisements.InitializeInterstitialAdCallbacks(OnInterstitialAdShowing);
        advertisements.InitializeRewardVideoCallbacks(OnRewardVideoShowing, GrantRewardForWatchingVideo);

        InitializeSettingsPanel();
    }

    private void InitializeSettingsPanel()
    {
        musicToggle.GetComponent<Toggle>().isOn = !AudioManager.instance.IsMusicMuted(); // On is !muted
        sfxToggle.GetComponent<Toggle>().isOn = !AudioManager.instance.IsSoundMuted(); // On is !muted
        // A missing key reads as false, so the notification toggle starts on by default.
        notifyToggle.GetComponent<Toggle>().isOn = !GetPlayerPrefBool("notifyMute"); // On is !muted
        UpdateRemoveAdsBigButtonPrice();
        UpdateSocialButtons();
    }

    /// <summary>
    /// Updates the price of the removeAdsBigButton, or hides it when no ads is already active
    /// </summary>
    private void UpdateRemoveAdsBigButtonPrice()
    {
        if (GameControl.gameControl.IsNoAdsActive())
        {
            removeAdsBigButton.SetActive(false);
        }
        else
        {
            // When the lookup returns null the button shows only REMOVE ADS; otherwise the price
            // goes on a second line.
            string price = purchaseManager.GetComponent<PurchaseManager>().GetPriceStringForProduct(175901.ToString());
            price = price != null ? "\n" + price : string.Empty;
            removeAdsBigButton.GetComponentInChildren<Text>().text = "REMOVE ADS" + price;
        }
    }

    /// <summary>
    /// Shows the reward panel on each social button whose reward has not been claimed yet
    /// </summary>
	private void UpdateSocialButtons()
    {
        // Each reward panel stays visible until the matching button handler stores its key as 1.
        igButton.transform.Find("RewardPanel").gameObject.SetActive(!GetPlayerPrefBool("instagram"));
        fbButton.transform.Find("RewardPanel").gameObject.SetActive(!GetPlayerPrefBool("facebook"));
        twtButton.transform.Find("RewardPanel").gameObject.SetActive(!GetPlayerPrefBool("twitter"));
    }

    #region UI object related methods
    public void ShowInstructions()
    {
        gameInstructionsArrows.SetActive(true);
        instructionsPillarcircle.SetActive(true);
    }

    public void HideInstructions()
    {
        gameInstructionsArrows.SetActive(false);
        instructionsPillarcircle.SetActive(false);
    }

    public void ShowPlayingUIElements()
    {
        buttonRed.SetActive(true);
        buttonGreen.SetActive(true);
        buttonBlue.SetActive(true);
        buttonYellow.SetActive(true);
    }

    public void ShowDeadUIElements()
    {
        buttonRed.SetActive(false);
        buttonGreen.SetActive(false);
        buttonBlue.SetActive(false);
        buttonYellow.SetActive(false);

        SetHighscore();
    }

    public void ShowDeadButtonsPanel()
    {
        // Slides the panel from its current position to y = 20 over 0.2 s, and
        // HideDeadButtonsPanel sends it to y = -140.
        MoveUIObject(deadButtonsPanel.GetComponent<RectTransform>(), new Vector2(0, 20), 0.2f);
    }

    public void HideDeadButtonsPanel()
    {
        MoveUIObject(deadButtonsPanel.GetComponent<RectTransform>(), new Vector2(0, -140), 0.2f);
    }

    /// <summary>
    /// Builds the ordered list to reveal: one coin panel, the share panel, the video panel only
    /// when an ad is loaded, and then exactly one challenge panel. The list order is also the
    /// slide-in order.
    /// </summary>
    public void ShowActionPanels(bool withAnim)
    {
        List<GameObject> panels = new List<GameObject>();

        // Below the price the coins-to-go panel shows the remaining count; at or above the price
        // the unlock panel takes its place.
        if (GameControl.gameControl.coins < GameControl.COINS_FOR_CHARACTER)
        {
            SetCoinsToGoText();
            panels.Add(actionPanels[INDEX_PANEL_COINS_TO_GO]);
        }
        else
        {
            panels.Add(actionPanels[INDEX_PANEL_UNLOCK_CHARACTER]);
        }

        panels.Add(actionPanels[INDEX_PANEL_SHARE_SCORE]);

        if (advertisements.IsRewardedAdLoaded())
        {
            panels.Add(actionPanels[INDEX_PANEL_WATCH_VID]);
        }

        // An unclaimed challenge always shows its message panel, with the claim button if it is
        // completed and the reward preview if it is not.
        if (!ChallengeControl.challengeControl.activeChallenge.GetIsRewardClaimed())
        {
            if (ChallengeControl.challengeControl.activeChallenge.IsChallengeCompleted())
            {
                SetProgressForCurrentChallenge();
                SetChallengeCompletedPanel(true);
                panels.Add(actionPanels[INDEX_PANEL_CHALLENGE_ACTIVE]);
            }
            else
            {
                SetProgressForCurrentChallenge();
                SetChallengeCompletedPanel(false);
                panels.Add(actionPanels[INDEX_PANEL_CHALLENGE_ACTIVE]);
            }
        }
        else
        {
            // Once the reward has been claimed, a new challenge is rolled if that is allowed;
            // otherwise the panel shows the minutes until one can be rolled.
            if (gameManager.GetComponent<ChallengeManager>().CanRollNewChallenge())
            {
                gameManager.GetComponent<ChallengeManager>().RollNewChallenge();
                SetProgressForCurrentChallenge();
                SetChallengeCompletedPanel(false);
                panels.Add(actionPanels[INDEX_PANEL_CHALLENGE_ACTIVE]);
            }
            else
            {
                SetMinutesLeftTillNewChallenge();
                panels.Add(actionPanels[INDEX_PANEL_TIME_TILL_NEW_CHALLENGE]);
            }
        }


        // Without animation every panel starts sliding in the same frame, while with animation
        // they start 0.1 s apart.
        if (withAnim)
        {
            StartCoroutine(CoolWayToSlideInActionPanels(panels));
        }
        else
        {
            foreach (GameObject panel in panels)
            {
                ShowActionPanel(panel);
            }
        }
    }

    /// <summary>
    /// Each panel starts sliding 0.1 s of real time after the previous one, so the reveal still
    /// runs when timeScale is 0. If HideActionPanels clears the flag mid-loop, the panels not yet
    /// reached stay hidden.
    /// </summary>
    private IEnumerator CoolWayToSlideInActionPanels(List<GameObject> panels)
    {
        shouldShowActionPanels = true;

        foreach (GameObject panel in panels)
        {
            if (shouldShowActionPanels)
            {
                ShowActionPanel(panel);
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        shouldShowActionPanels = false;
    }

    /// <summary>
    /// Sets the remaining coin value as text on an active CoinsToGo panel
    /// </summary>
	private void SetCoinsToGoText()
    {
        // In both callers coins are below the price here, so the value is at least 1; for example,
        // a price of 100 with 99 coins gives 1 and the singular text.
        int coinsToGo = GameControl.COINS_FOR_CHARACTER - GameControl.gameControl.coins;
        string text = string.Empty;

        if (coinsToGo == 1)
        {
            text = coinsToGo.ToString() + TEXT_SINGLE_COIN_TO_GO;
        }
        else
        {
            text = coinsToGo.ToString() + TEXT_MULTIPLE_COINS_TO_GO;
        }

        coinsToGoObject.GetComponent<Text>().text = text;
    }

    private void SetChallengeCompletedPanel(bool completed)
    {
        // Exactly one of the claim button and the reward preview is active at a time, and the
        // reward amount goes on whichever one is showing.
        claimChallengeRewardButton.SetActive(completed);
        showRewardPanel.SetActive(!completed);

        if (completed)
        {
            claimChallengeRewardButton.GetComponentInChildren<Text>().text = ChallengeControl.challengeControl.activeChallenge.GetReward().ToString();
        }
        else
        {
            showRewardText.GetComponent<Text>().text = ChallengeControl.challengeControl.activeChallenge.GetReward().ToString();
        }
    }

    private void SetProgressForCurrentChallenge()
    {
        challengeText.GetComponent<Text>().text = ChallengeControl.challengeControl.activeChallenge.GetChallengeMessage();
    }

    private void SetMinutesLeftTillNewChallenge()
    {
        int minutesLeft = gameManager.GetComponent<ChallengeManager>().GetMinutesLeftTillNewChallenge();
        timeTillNextChallengeText.GetComponent<Text>().text = minutesLeft.ToString() + TEXT_TIME_TILL_NEW_CHALLENGE_SUFFIX;
    }

    /// <summary>
    /// Slides the visible ActionPanels out of view
    /// </summary>
    public void HideActionPanels()
    {
        // The flag is cleared first so that a staggered reveal still in progress cannot slide in a
        // panel after this hide.
        shouldShowActionPanels = false;
        List<GameObject> panels = new List<GameObject>();

        foreach (GameObject panel in actionPanels)
        {
            // Lerp clamps to its end point, so a fully hidden panel sits at exactly -800 and is
            // skipped here; any panel further right, including one still moving, is slid out.
            if (panel.GetComponent<RectTransform>().anchoredPosition.x > -800f)
            {
                panels.Add(panel);
            }
        }

        foreach (GameObject panel in panels)
        {
            HideActionPanel(panel);
        }
    }

    private void UpdateUIObjectsState(GameObject[] objectsToUpdate, bool isActive)
    {
        foreach (GameObject objectToUpdate in objectsToUpdate)
        {
            objectToUpdate.SetActive(isActive);
        }
    }
    #endregion

    public void OnStartButtonClicked(bool restartWithDelay)
    {
        gameManager.GetComponent<GameManager>().RestartLevel(restartWithDelay);
    }

    /// <summary>
    /// Updates the current score, to be used after dying, for sharing of the score
    /// </summary>
    /// <param name="score"></param>
    public void SetScoreAlive(int score)
    {
        scoreAlive.GetComponent<Text>().text = score.ToString();
        // ShareScoreRoutine reads the stored value after the panels have slid away.
        this.score = score;
    }

    private void CallWithDelay(float delay, Action function)
    {
        StartCoroutine(FunctionWithDelay(delay, function));
    }

    private IEnumerator FunctionWithDelay(float delay, Action function)
    {
        yield return new WaitForSecondsRealtime(delay);
        function();
    }

    /// <summary>
    /// Sets the label showing the highscore
    /// </summary>
    public void SetHighscore()
    {
        highscore.GetComponent<Text>().text = TEXT_HIGHSCORE + GameControl.gameControl.highscore.ToString();
    }

    public void UpdateCoinCounter()
    {
        coinCounter.GetComponent<Text>().text = GameControl.gameControl.coins.ToString();
    }

    public void OnCharactersButtonClicked()
    {
        GetComponent<CameraManager>().ShowCamera(CameraIndex.CHARACTERS_CAMERA);
        GetComponent<CanvasManager>().OpenCharactersCanvas();
    }

    public void OnShareScoreButtonClicked()
    {
        // The share is reported before the permission check, so it is recorded whether permission
        // is granted or denied.
        gameManager.GetComponent<ChallengeManager>().SharedScore();
        StartCoroutine(ShareScoreRoutine());
    }

    private IEnumerator ShareScoreRoutine()
    {
        // Both the grant and the deny callback end the wait, so the share goes ahead either way;
        // WaitWhile checks the flag every frame.
        if(!AndroidPermissionsManager.IsPermissionGranted("android.permission.WRITE_EXTERNAL_STORAGE"))
        {
            bool permissionRequestFinished = false;

            AndroidPermissionsManager.RequestPermission(new string[] { "android.permission.WRITE_EXTERNAL_STORAGE" },
                new AndroidPermissionCallback(
            	(string grantedPermission) => {
            		permissionRequestFinished = true;
            	},
                (string deniedPermission) => {
                    permissionRequestFinished = true;
                }));

            yield return new WaitWhile(() => !permissionRequestFinished);
        }

        HideActionPanels();
        HideDeadButtonsPanel();

        // The wait lets the 0.2 s slides finish. The color buttons are then on during the share
        // call and turned off one second later, before the panels return.
        yield return new WaitForSecondsRealtime(0.5f);
        buttonRed.SetActive(true);
        buttonGreen.SetActive(true);
        buttonBlue.SetActive(true);
        buttonYellow.SetActive(true);

        shareScoreManager.GetComponent<NativeShare>().ShareScore(score.ToString());

        yield return new WaitForSecondsRealtime(1f);
        buttonRed.SetActive(false);
        buttonGreen.SetActive(false);
        buttonBlue.SetActive(false);
        buttonYellow.SetActive(false);

        ShowActionPanels(true);
        ShowDeadButtonsPanel();
    }

    public void OnWatchVidForCoinsButtonClicked()
    {
        ShowRewardedVideoAd(false);
    }

    /// <summary>
    /// This method only refreshes the UI; unlike GrantRewardForWatchingVideo it adds no coins
    /// itself.
    /// </summary>
    public void RewardedAdWatched()
    {
        UpdateCoinCounter();

        GameObject panel = actionPanels[INDEX_PANEL_WATCH_VID];
        HideActionPanel(panel);
        UpdateCoinsToGoActionPanel();

        GetComponent<CanvasManager>().HideLoadingCircle();
    }

    public void UpdateCoinsToGoActionPanel()
    {
        // Finds which coin panel is on screen by checking world x > 0 and swaps it when the coin
        // count has crossed the price. If neither panel is on screen, nothing changes.
        GameObject coinsPanel = actionPanels[INDEX_PANEL_COINS_TO_GO];
        GameObject unlockPanel = actionPanels[INDEX_PANEL_UNLOCK_CHARACTER];

        if (coinsPanel.transform.position.x > 0)
        {
            if (GameControl.gameControl.coins >= GameControl.COINS_FOR_CHARACTER)
            {
                HideActionPanel(coinsPanel);
                ShowActionPanel(unlockPanel);
            }
            else
            {
                SetCoinsToGoText();
            }
        }
        else if (unlockPanel.transform.position.x > 0)
        {
            if (GameControl.gameControl.coins < GameControl.COINS_FOR_CHARACTER)
            {
                HideActionPanel(unlockPanel);
                ShowActionPanel(coinsPanel);
                SetCoinsToGoText();
            }
        }
    }

    public void OnUnlockCharacterButtonClicked()
    {
        GetComponent<CanvasManager>().OpenUnlockCanvas();
        GetComponent<CameraManager>().ShowCamera(CameraIndex.UNLOCK_CHARACTER_CAMERA);
    }

    public void OnShowGPGLeaderbordButtonClicked()
    {
        gameServiceManager.GetComponent<GameServiceManager>().ShowLeaderboards();
    }

    public void OnShowGPGAchievementsButtonClicked()
    {
        gameServiceManager.GetComponent<GameServiceManager>().ShowAchievements();
    }

    public void SetStatePowerUpCounter(int powerUpIndex, bool state)
    {
        powerUpTimerGameObjects[powerUpIndex].SetActive(state);
    }

    /// <summary>
    /// Updates the powerUpCounters with the given time left for that power up
    /// </summary>
    /// <param name="index"></param>
    /// <param name="timeLeft"></param>
    public void UpdatePowerUpCounter(int powerUpIndex, float timeLeft)
    {
        // Mathf.RoundToInt rounds halves to the even number, so 2.5 shows 2 and 3.5 shows 4.
        int intTimeLeft = Mathf.RoundToInt(timeLeft);
        powerUpTimers[powerUpIndex].text = intTimeLeft.ToString();
    }

    /// <summary>
    /// ClaimReward runs first so the counter and the coin panel reflect the reward; after that the
    /// challenge panel slides out and the countdown panel slides in.
    /// </summary>
    public void OnClaimRewardForCompletedChallengeButtonClicked()
    {
        ChallengeControl.challengeControl.activeChallenge.ClaimReward();
        UpdateCoinCounter();
        UpdateCoinsToGoActionPanel();

        GameObject completedChallengePanel = actionPanels[INDEX_PANEL_CHALLENGE_ACTIVE];
        HideActionPanel(completedChallengePanel);

        SetMinutesLeftTillNewChallenge();
        GameObject timeLeftPanel = actionPanels[INDEX_PANEL_TIME_TILL_NEW_CHALLENGE];
        ShowActionPanel(timeLeftPanel);
    }

    private void OnInterstitialAdShowing(object sender, EventArgs args)
    {
        GetComponent<CanvasManager>().HideLoadingCircle();
    }

    public void ShowInterstitialAd()
    {
        GetComponent<CanvasManager>().ShowLoadingCircle();
        advertisements.ShowInterstitial();
    }

    public void ShowRewardedVideoAd(bool rewardIsRetryUnlock)
    {
        // The flag is stored even when no ad is loaded, in which case this call shows nothing.
        requestedRetryUnlockAd = rewardIsRetryUnlock;

        if(advertisements.IsRewardedAdLoaded())
        {
            GetComponent<CanvasManager>().ShowLoadingCircle();
            advertisements.ShowRewardVideo();
        }
    }

    private void GrantRewardForWatchingVideo(object sender, GoogleMobileAds.Api.Reward args)
    {
        if (requestedRetryUnlockAd)
        {
            GetComponent<UnlockCharacterUIManager>().OnRewardedVideoFinished();
        }
        else
        {
            // Adds the coins, removes the watch panel, and may swap the coins-to-go panel for the
            // unlock panel.
            GameControl.gameControl.coins += GameControl.WATCH_AD_REWARD_COINS;
            UpdateCoinCounter();

            GameObject panel = actionPanels[INDEX_PANEL_WATCH_VID];
            HideActionPanel(panel);
            UpdateCoinsToGoActionPanel();
        }
    }

    private void OnRewardVideoShowing(object sender, EventArgs args)
    {
        GetComponent<CanvasManager>().HideLoadingCircle();
    }

    #region Settings Panel Setup
    /// <summary>
    /// Animates the Settings Panel into view
    /// </summary>
    public void OnSettingsButtonClicked()
    {
        UpdateRemoveAdsBigButtonPrice();
        StartCoroutine(MoveInSettingsPanel(true));
    }

    /// <summary>
    /// Animates the settings panel out of view
    /// </summary>
    public void OnCloseSettingsButtonClicked()
    {
        StartCoroutine(MoveInSettingsPanel(false));
    }

    private IEnumerator MoveInSettingsPanel(bool animateIn)
    {
        RectTransform rectTrans = settingsPanel.GetComponent<RectTransform>();
        Vector2 startPos = new Vector2(0, -600);
        Vector2 endPos = new Vector2(0, 0);

        if (animateIn)
        {
            settingsPanel.SetActive(true);
            // The settings panel slides horizontally, coming in from x = 800 and leaving to x =
            // 800. It is deactivated only after the slide out has finished.
            startPos = new Vector2(800, 0);
            endPos = new Vector2(0, 0);
        }
        else
        {
            startPos = new Vector2(0, 0);
            endPos = new Vector2(800, 0);
        }

        float timer = 0f;
        while (timer < 1f)
        {
            // The timer counts fractions of 0.2 s; at 60 fps each frame adds about 0.083, so about
            // 12 frames reach 1, and Lerp clamps any overshoot to endPos.
            timer += Time.unscaledDeltaTime / 0.2f;
            rectTrans.anchoredPosition = Vector2.Lerp(startPos, endPos, timer);
            yield return null;
        }

        if(!animateIn)
        {
            settingsPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the preferences setting for this device based on the key and state given
    /// </summary>
    /// <param name="key"></param>
    /// <param name="state"></param>
    private void SetPlayerPrefBool(string key, bool state)
    {
        PlayerPrefs.SetInt(key,state ? 1 : 0);
    }

    /// <summary>
    /// Retrieves a bool value from PlayerPrefs based on the given key
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private bool GetPlayerPrefBool(string key)
    {
        // Any stored value other than 1 reads as false, and so does a missing key.
        if(PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key) == 1;
        }
        return false;
    }

    /// <summary>
    /// Received when the state of the Music toggle is changed, state is true when On is active
    /// </summary>
    /// <param name="state"></param>
    public void OnMusicToggleClicked(bool state)
    {
        // The toggle reports "on", so muting uses its inverse, and the music is stopped or
        // restarted to match.
        AudioManager.instance.MuteMusic(!state);
        if (!state)
        {
            AudioManager.instance.StopMusic("danger_music");
        }
        else
        {
            AudioManager.instance.PlayMusic("danger_music");
        }
    }

    /// <summary>
    /// Received when the state of the Sound toggle is changed, state is true when On is active
    /// </summary>
    /// <param name="state"></param>
    public void OnSoundToggleClicked(bool state)
    {
        AudioManager.instance.MuteSound(!state);
    }

    /// <summary>
    /// Recieved when the state of the Notify toggle is changed, state is true when On is active
    /// </summary>
    /// <param name="state"></param>
    public void OnNotificationToggleClicked(bool state)
    {
        // The value is stored inverted, so true means notifications are muted, which matches the
        // inverted read in InitializeSettingsPanel.
        SetPlayerPrefBool("notifyMute", !state);
    }

    public void OnNoAdsButtonClicked()
    {
        purchaseManager.GetComponent<PurchaseManager>().PurchaseNoAds();
    }

    public void OnRestorePurchasesButtonClicked()
    {
        purchaseManager.GetComponent<PurchaseManager>().RestorePurchases();
    }

    public void OnInstagramButtonClicked()
    {
        // The link opens on every click, but the 50-coin reward is paid once per device, guarded
        // by the PlayerPrefs flag set after it.
        Application.OpenURL("https://www.instagram.com/examplestudio");
        string key = "instagram";
        if (!GetPlayerPrefBool(key))
        {
            GameControl.gameControl.coins += 50;
            UpdateCoinCounter();
            UpdateCoinsToGoActionPanel();
            SetPlayerPrefBool(key, true);
        }
    }

    public void OnFacebookButtonClicked()
    {
        // The link opens on every click, and the same once-per-device reward pattern applies here
        // under the facebook key.
        Application.OpenURL("https://www.facebook.com/examplestudio");
        string key = "facebook";
        if (!GetPlayerPrefBool(key))
        {
            GameControl.gameControl.coins += 50;
            UpdateCoinCounter();
            UpdateCoinsToGoActionPanel();
            SetPlayerPrefBool(key, true);
        }
    }

    public void OnTwitterButtonClicked()
    {
        // The link opens on every click, and the same once-per-device reward pattern applies here
        // under the twitter key.
        Application.OpenURL("https://twitter.com/examplestudio");
        string key = "twitter";
        if (!GetPlayerPrefBool(key))
        {
            GameControl.gameControl.coins += 50;
            UpdateCoinCounter();
            UpdateCoinsToGoActionPanel();
            SetPlayerPrefBool(key, true);
        }
    }

    public void OnRateButtonClicked()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.TheFloorIsLava");
    }

    public void OnWebsiteButtonClicked()
    {
        Application.OpenURL("http://www.examplestudio.example/pages/privacy-policy/");
    }
    #endregion

    /// <summary>
    /// When focus returns, for example after an opened link, the reward markers and the ad-removal
    /// button are rebuilt from the current state.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            UpdateSocialButtons();
            UpdateRemoveAdsBigButtonPrice();
        }
    }

    private void ShowActionPanel(GameObject panel)
    {
        RectTransform panelTrans = panel.GetComponent<RectTransform>();
        // Keeps the panel's current y and changes only x; x = 0 is the visible column.
        MoveUIObject(panelTrans, new Vector2(0, panelTrans.anchoredPosition.y), 0.2f);
    }

    private void HideActionPanel(GameObject panel)
    {
        RectTransform panelTrans = panel.GetComponent<RectTransform>();
        MoveUIObject(panelTrans, new Vector2(-800, panelTrans.anchoredPosition.y), 0.2f);
    }

    /// <summary>
    /// The slide starts from the current position, so calling this mid-slide continues from
    /// wherever the object is; a slide already running on the same rect keeps writing the position
    /// until it ends.
    /// </summary>
    private void MoveUIObject(RectTransform rect, Vector2 toPos, float duration)
    {
        StartCoroutine(SlideUIObject(rect, rect.anchoredPosition, toPos, duration));
    }

    private IEnumerator SlideUIObject(RectTransform objTrans, Vector2 startPos, Vector2 endPos, float duration)
    {
        float timer = 0f;

        while (timer < 1f)
        {
            // Unscaled time keeps UI slides moving even when Time.timeScale is 0.
            timer += Time.unscaledDeltaTime / duration;
            objTrans.anchoredPosition = Vector2.Lerp(startPos, endPos, timer);
            yield return null;
        }
    }
}
