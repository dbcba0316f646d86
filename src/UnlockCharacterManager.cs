/*
 * Runs the character-unlock scene as a three-state machine. Entering Unlocking charges coins
 * unless the attempt is a retry, rolls a character through CharacterUnlocker, and spawns its
 * clone. Update then grows the clone each frame, switches to Unlocked, and from then on spins it.
 * Every state change ends by telling UnlockCharacterUIManager the state, whether the roll was a
 * duplicate and whether it was a retry. Entering WaitingToUnlock destroys the clone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnlockCharacterManager : MonoBehaviour
{
    private static readonly float X_POSITION_CHARACTER = 55f;
    /// <summary>
    /// These two and START_CHARACTER_SCALE_SIZE have no initializer, so they are 0. The clone is
    /// placed at height and depth 0 and starts at scale 0.
    /// </summary>
    private static readonly float Y_POSITION_CHARACTER;
    private static readonly float Z_POSITION_CHARACTER;
    private static readonly float Y_AXIS_START_ROTATION = -135;
    private static readonly float START_CHARACTER_SCALE_SIZE;
    private static readonly float END_CHARACTER_SCALE_SIZE = 1.2f;
    /// <summary>
    /// Added each frame and not scaled by time. From 0, the x scale reaches 1.2 after about 15 or
    /// 16 frames, so the growth speed depends on frame rate.
    /// </summary>
    private static readonly float SCALE_INCREASE_PER_FRAME = 0.08f;

    [SerializeField]
    private GameObject charactersManager;
    [SerializeField]
    private GameObject uiManager;

    private Character unlockedCharacter;
    private GameObject unlockedCharacterGameObject;
    private UnlockState unlockState;
    private bool unlockedCharacterIsDouble;
    private bool isRetryUnlock;

    void Start()
    {
        SetUnlockState(UnlockState.WaitingToUnlock);
    }

    void Update()
    {
        switch(unlockState)
        {
            case UnlockState.WaitingToUnlock:
                break;
            case UnlockState.Unlocking:
                // Reads the clone created when Unlocking was entered. Only the x component decides
                // when growth stops.
                Vector3 currentCharacterSize = unlockedCharacterGameObject.transform.localScale;
                if (currentCharacterSize.x < END_CHARACTER_SCALE_SIZE)
                {
                    float currentScaleX = currentCharacterSize.x + SCALE_INCREASE_PER_FRAME;
                    float currentScaleY = currentCharacterSize.y + SCALE_INCREASE_PER_FRAME;
                    float currentScaleZ = currentCharacterSize.z + SCALE_INCREASE_PER_FRAME;
                    unlockedCharacterGameObject.transform.localScale = new Vector3(currentScaleX, currentScaleY, currentScaleZ);
                }
                else
                {
                    SetUnlockState(UnlockState.Unlocked);
                }
                break;
            case UnlockState.Unlocked:
                // Turns 50 degrees per second on unscaled time, so the spin is unaffected by the
                // time scale.
                unlockedCharacterGameObject.transform.Rotate(0f, 50f * Time.unscaledDeltaTime, 0f);
                break;
            default:
                throw new Exception("No behaviour set for Enum value '" + unlockState.ToString() + "' of type 'UnlockState'");
        }
    }

    public bool GetIsRetryUnlock()
    {
        return isRetryUnlock;
    }

    public void NotifyRetryUnlock(bool isRetryUnlock)
    {
        this.isRetryUnlock = isRetryUnlock;
    }

    public void SetUnlockState(UnlockState state)
    {
        unlockState = state;
        switch (unlockState)
        {
            case UnlockState.WaitingToUnlock:
                ResetScreen();
                break;
            case UnlockState.Unlocking:
                if (!isRetryUnlock)
                {
                    // A retry, granted after a rewarded video, skips the charge. The coin check
                    // itself happens in the UI button handler.
                    GameControl.gameControl.coins -= GameControl.COINS_FOR_CHARACTER;
                }
                unlockedCharacterIsDouble = UnlockNewCharacter();
                break;
            case UnlockState.Unlocked:
                break;
            default:
                throw new Exception("No behaviour set for Enum value '" + unlockState.ToString() + "' of type 'UnlockState'");
        }
        // On WaitingToUnlock the duplicate flag still holds the last roll's value; the UI does not
        // read it in that state.
        uiManager.GetComponent<UnlockCharacterUIManager>().ActivateUIElementsForUnlockState(
            unlockState,
            unlockedCharacterIsDouble,
            isRetryUnlock);
    }

    public bool UnlockNewCharacter()
    {
        // Copied before unlocking, because UnlockRandomCharacter adds the new id to the live list.
        // Checking that list would always report a duplicate.
        List<int> currentIds = new List<int>(CharactersControl.charactersControl.unlockedCharactersIds);

        unlockedCharacter = GetComponent<CharacterUnlocker>().UnlockRandomCharacter();
        unlockedCharacterGameObject = charactersManager.GetComponent<CharactersManager>().GetCloneOfCharacter(unlockedCharacter, false);
        unlockedCharacterGameObject.transform.localScale = new Vector3(START_CHARACTER_SCALE_SIZE, START_CHARACTER_SCALE_SIZE, START_CHARACTER_SCALE_SIZE);
        
        unlockedCharacterGameObject.transform.position = new Vector3(X_POSITION_CHARACTER, Y_POSITION_CHARACTER, Z_POSITION_CHARACTER);
        unlockedCharacterGameObject.transform.rotation = Quaternion.Euler(0, Y_AXIS_START_ROTATION, 0);

        return currentIds.Contains(unlockedCharacter.id);
    }

    public void ResetScreen()
    {
        if (unlockedCharacterGameObject != null)
        {
            Destroy(unlockedCharacterGameObject);
        }
        unlockedCharacter = null;
    }

    public Character GetUnlockedCharacter()
    {
        return unlockedCharacter;
    }

    /// <summary>
    /// Builds one box around all child meshes. Each mesh is approximated by its mesh size scaled by
    /// local scale and centred on its transform position. There must be at least one MeshFilter,
    /// since filters[0] seeds the min and max.
    /// </summary>
    private Bounds GetRealSize(GameObject parent)
    {
        MeshFilter[] filters = parent.GetComponentsInChildren<MeshFilter>();
        Vector3 min = filters[0].transform.position - Vector3.Scale(filters[0].mesh.bounds.size, filters[0].transform.localScale) / 2;
        Vector3 max = filters[0].transform.position + Vector3.Scale(filters[0].mesh.bounds.size, filters[0].transform.localScale) / 2;
        for (int i = 1; i < filters.Length; ++i)
        {
            max = Vector3.Max(max, filters[i].transform.position + Vector3.Scale(filters[i].mesh.bounds.size, filters[i].transform.localScale) / 2);
            min = Vector3.Min(min, filters[i].transform.position - Vector3.Scale(filters[i].mesh.bounds.size, filters[i].transform.localScale) / 2);
        }

        Vector3 size = max - min;
        return new Bounds(min + size / 2f, size);
    }
}
