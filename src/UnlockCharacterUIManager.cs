/*
 * Shows the controls and labels for each unlock state, and turns button presses into state changes
 * on UnlockCharacterManager or into a return to the game. UnlockCharacterManager calls
 * ActivateUIElementsForUnlockState after every state change. The Unlocked branch reads the rolled
 * character back from that manager for its name and rarity label. In the retry flow, the retry
 * button shows a rewarded video. Its completion marks the next unlock as a retry and resets to
 * WaitingToUnlock, so the next unlock press skips the coin check.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockCharacterUIManager : MonoBehaviour
{
    private static readonly string TEXT_NEW_CHARACTER_UNLOCKED = "NEW!";
    private static readonly string TEXT_DUPLICATE_CHARACTER_UNLOCKED = "DUPLICATE";

    [SerializeField]
    private GameObject unlockInstructionsArrows;
    [SerializeField]
    private GameObject unlockInstructionsText;
    [SerializeField]
    private GameObject unlockCharacterButton;
    [SerializeField]
    private GameObject charNameLabel;
    [SerializeField]
    private GameObject backButton;
    [SerializeField]
    private GameObject duplicateUnlockedText;
    [SerializeField]
    private GameObject playDoubleCharButton;
    [SerializeField]
    private GameObject retryUnlockButton;
    [SerializeField]
    private GameObject playNewCharButton;
    [SerializeField]
    private GameObject parentCanvas;
    [SerializeField]
    private GameObject unlockCharacterManager;
    [SerializeField]
    private GameObject[] rarityTextPrefabs;
    /// <summary>
    /// Spawned for each unlock from rarityTextPrefabs and destroyed when the screen returns to
    /// WaitingToUnlock.
    /// </summary>
    private GameObject rarityTextLabel;

    void Start()
    {
    }

    public void ActivateUIElementsForUnlockState(UnlockState state, bool doubleUnlocked, bool isRetryUnlock)
    {
        if (state == UnlockState.WaitingToUnlock && rarityTextLabel != null)
        {
            Destroy(rarityTextLabel);
        }
        switch (state)
        {
            case UnlockState.WaitingToUnlock:
                playNewCharButton.SetActive(false);
                playDoubleCharButton.SetActive(false);
                retryUnlockButton.SetActive(false);
                charNameLabel.SetActive(false);
                duplicateUnlockedText.SetActive(false);
                backButton.SetActive(false);

                unlockCharacterButton.SetActive(true);

                // The instructions appear only when exactly one character is unlocked.
                unlockInstructionsArrows.SetActive(CharactersControl.charactersControl.unlockedCharactersIds.Count == 1);
                unlockInstructionsText.SetActive(CharactersControl.charactersControl.unlockedCharactersIds.Count == 1);
                break;
            case UnlockState.Unlocking:
                unlockCharacterButton.SetActive(false);

                unlockInstructionsArrows.SetActive(false);
                unlockInstructionsText.SetActive(false);
                break;
            case UnlockState.Unlocked:
                // These two conditions negate each other, so if the ad check gives the same answer
                // each time, one play button shows. The duplicate variant, with a retry option,
                // shows only for a first-try duplicate while a rewarded ad is loaded.
                playNewCharButton.SetActive(isRetryUnlock || !doubleUnlocked || !GetComponent<GameUIManager>().advertisements.IsRewardedAdLoaded());
                playDoubleCharButton.SetActive(!isRetryUnlock && doubleUnlocked && GetComponent<GameUIManager>().advertisements.IsRewardedAdLoaded());
                retryUnlockButton.SetActive(!isRetryUnlock && doubleUnlocked && GetComponent<GameUIManager>().advertisements.IsRewardedAdLoaded());
                charNameLabel.SetActive(true);
                // Shown on every unlock; its text says whether the character is new or a
                // duplicate.
                duplicateUnlockedText.SetActive(true);
                backButton.SetActive(true);

                ShowNameForUnlockedCharacter();
                ShowDoubleUnlockedState(doubleUnlocked);
                ShowRarityTextForUnlockedCharacter();
                break;
        }
    }

    private void ShowDoubleUnlockedState(bool doubleUnlocked)
    {
        string text = TEXT_NEW_CHARACTER_UNLOCKED;
        if (doubleUnlocked)
        {
            text = TEXT_DUPLICATE_CHARACTER_UNLOCKED;
        }
        duplicateUnlockedText.GetComponent<Text>().text = text;
    }

    private void SetUIElementsActive(GameObject[] elements, bool active)
    {
        foreach (GameObject element in elements)
        {
            element.SetActive(active);
        }
    }

    private void ShowNameForUnlockedCharacter()
    {
        Character unlockedCharacter = unlockCharacterManager.GetComponent<UnlockCharacterManager>().GetUnlockedCharacter();
        charNameLabel.GetComponent<Text>().text = unlockedCharacter.name;
    }

    private void ShowRarityTextForUnlockedCharacter()
    {
        Character unlockedCharacter = unlockCharacterManager.GetComponent<UnlockCharacterManager>().GetUnlockedCharacter();
        int rarityIndex = CharactersControl.charactersControl.GetRarityIndexForCharacter(unlockedCharacter);
        // Index 0 gets no label; index n uses prefab n-1, so index 2 uses rarityTextPrefabs[1].
        if (rarityIndex > 0)
        {
            rarityTextLabel = Instantiate(rarityTextPrefabs[rarityIndex - 1]);
            // Passing false keeps the prefab's local layout when it is attached to the canvas,
            // instead of its world position.
            rarityTextLabel.transform.SetParent(parentCanvas.transform, false);
        }
    }

    public void OnUnlockCharacterButtonClicked()
    {
        bool isRetryUnlock = unlockCharacterManager.GetComponent<UnlockCharacterManager>().GetIsRetryUnlock();
        // Retries are free. Otherwise, with too few coins, the press just returns to the game
        // without unlocking.
        if (!isRetryUnlock && GameControl.gameControl.coins < GameControl.COINS_FOR_CHARACTER)
        {
            GoBackToGame(false);
        }
        else
        {
            unlockCharacterManager.GetComponent<UnlockCharacterManager>().SetUnlockState(UnlockState.Unlocking);
        }
    }

    public void OnPlayUnlockedCharacterButtonClicked()
    {
        GoBackToGame(true);
    }

    public void OnRetryUnlockCharacterButtonClicked()
    {
        GetComponent<GameUIManager>().ShowRewardedVideoAd(true);
    }

    /// <summary>
    /// Marks the next unlock as a retry before resetting, so the following unlock press skips both
    /// the coin check and the charge.
    /// </summary>
    public void OnRewardedVideoFinished()
    {
        unlockCharacterManager.GetComponent<UnlockCharacterManager>().NotifyRetryUnlock(true);
        unlockCharacterManager.GetComponent<UnlockCharacterManager>().SetUnlockState(UnlockState.WaitingToUnlock);
    }

    public void OnBackButtonClicked()
    {
        GoBackToGame(false);
    }

    private void GoBackToGame(bool restartGame)
    {
        // Playing the rolled character selects it and later restarts the game. Leaving without
        // playing refreshes the coins-to-go panel instead.
        if (restartGame)
        {
            GameControl.gameControl.selectedCharacter = unlockCharacterManager.GetComponent<UnlockCharacterManager>().GetUnlockedCharacter();
        }
        else
        {
            GetComponent<GameUIManager>().UpdateCoinsToGoActionPanel();
        }
        GetComponent<GameUIManager>().UpdateCoinCounter();
        GetComponent<CanvasManager>().CloseUnlockCanvas();
        GetComponent<CameraManager>().ShowCamera(CameraIndex.GAME_CAMERA);
        if (restartGame)
        {
            GetComponent<GameUIManager>().OnStartButtonClicked(false);
        }
        // The state is reset while the retry flag may still be set. The WaitingToUnlock UI does
        // not read it, and the flag is cleared right after.
        unlockCharacterManager.GetComponent<UnlockCharacterManager>().SetUnlockState(UnlockState.WaitingToUnlock);
        unlockCharacterManager.GetComponent<UnlockCharacterManager>().NotifyRetryUnlock(false);
    }
}
